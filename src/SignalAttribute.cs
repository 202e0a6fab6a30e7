/*
 * Marker attribute for methods, storing an optional name when one is given.
 */
using System;

public class SignalAttribute : Attribute
{

	public string name;

	public SignalAttribute() {}

	public SignalAttribute(string name)
	{
		this.name = name;
	}
}
