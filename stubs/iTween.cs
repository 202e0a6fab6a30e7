// Stand-in for iTween: MoveBy only, linear, in the object's own axes.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear }

	Vector3 _amount;
	float _time, _elapsed;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	static float Number(Hashtable h, string key)
	{
		return h.ContainsKey(key) ? Convert.ToSingle(h[key]) : 0;
	}

	/// <summary>Moves target by the hash's x, y and z along its own axes over "time" seconds.</summary>
	public static void MoveBy(GameObject target, Hashtable args)
	{
		var tween = target.AddComponent<iTween>();
		tween._amount = new Vector3(Number(args, "x"), Number(args, "y"), Number(args, "z"));
		tween._time = Number(args, "time");
	}

	void Update()
	{
		float step = Mathf.Clamp(Time.deltaTime, 0, _time - _elapsed);
		_elapsed += step;
		transform.position = transform.position + transform.rotation * (_amount * (_time > 0 ? step / _time : 1));
		if (_elapsed >= _time) Destroy(this);
	}
}
