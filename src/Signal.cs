/*
 * Serializable reference to a method on a GameObject, called by name through SendMessage with
 * RequireReceiver, optionally with one argument whose type must match argType.
 */
using System;
using UnityEngine;

[Serializable]
public class Signal
{

	public GameObject target;
	public string method;
	public string argType;


	public Signal() {}

	public Signal(Type argType)
	{
		this.argType = argType.FullName;
	}

	public void Invoke()
	{
		if (this.target != null && !string.IsNullOrEmpty(this.method))
		{
			this.target.SendMessage(this.method, SendMessageOptions.RequireReceiver);
		}
	}

	public void Invoke(object value)
	{
		if (this.argType != null)
		{
			if (this.target != null && !string.IsNullOrEmpty(this.method))
			{
				// Types must match exactly by full name, so argType "System.Int32" accepts 3 but
				// logs an error for 3f.
				if (this.argType.Equals(value.GetType().FullName))
				{
					this.target.SendMessage(this.method, value, SendMessageOptions.RequireReceiver);
				}
				else 
				{
					Debug.LogError("Incorrect parameter type, expected [" + this.argType + "], got [" + value.GetType().FullName + "].");
				}
			}
		}
		else 
		{
			this.Invoke();
		}
	}
}
