using UnityEngine;

public static class TransformExtensions
{
	/// <summary>
	/// Puts t under parent with local position and rotation zeroed and scale one.
	/// </summary>
	public static void ParentAndZero(this Transform t, Transform parent)
	{
		t.parent = parent;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
	}
}
