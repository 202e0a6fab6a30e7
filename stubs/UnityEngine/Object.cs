// Stand-in for the Unity engine (UnityEngine): objects, components, transforms and behaviours, with
// the engine's life cycle (Awake on live objects, Instantiate's copy, Destroy, SendMessage).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public string name;

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original)
		{
			return Clone(original, null, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, position, rotation);
		}

		static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			var go = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var copy = go.Copy(null, map);
			(copy.transform.localPosition, copy.transform.localRotation) =
				position.HasValue ? (position.Value, rotation) : (go.transform.position, go.transform.rotation);
			foreach (var pair in map.ToList())
			{
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			}
			copy.Wake();
			return map[original];
		}

		/// <summary>Public fields, as the serializer has them: objects inside the copy are mapped to
		/// their copies, lists and [Serializable] values are copied, delegates are not.</summary>
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (var f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
					f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			Object copy;
			if (v is Object o)
				return map.TryGetValue(o, out copy) ? copy : o;
			if (v == null || !Serialized(v.GetType()))
				return v;
			var c = Activator.CreateInstance(v.GetType());
			if (v is IList list)
				foreach (var e in list) ((IList)c).Add(CopyValue(e, map));
			else
				CopyFields(v, c, map);
			return c;
		}

		/// <summary>The values that Unity's serializer keeps by value: lists and [Serializable] classes.</summary>
		internal static bool Serialized(Type t)
		{
			return !t.IsArray && (typeof(IList).IsAssignableFrom(t)
				|| t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t != typeof(string));
		}

		/// <summary>
		/// Destruction here is immediate: the object or component is marked dead and removed at
		/// once, and OnDestroy is not called. Unity instead waits until the end of the current
		/// frame and calls OnDestroy.
		/// </summary>
		public static void Destroy(Object o)
		{
			if (Dead(o)) return;
			var go = o as GameObject;
			if (go != null)
			{
				go.transform.parent = null;
				go.Kill();
			}
			else
			{
				var c = (Component)o;
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		bool _active = true;

		public string tag = "Untagged";

		public GameObject() : this("GameObject") { }

		public GameObject(string name)
		{
			this.name = name;
			Add(new Transform());
			Host.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public bool activeSelf { get { return _active; } }

		public bool activeInHierarchy
		{
			get { return !destroyed && _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public Camera camera { get { return GetComponent<Camera>(); } }

		public void SetActive(bool value)
		{
			_active = value;
			if (value) Wake();
		}

		public T GetComponent<T>() where T : class
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = Add(new T());
			FillSerialized(c);
			Wake();
			return c;
		}

		T Add<T>(T c) where T : Component
		{
			c.gameObject = this;
			// The component's name is copied from its object when the component is added, so
			// renaming the object later leaves it unchanged. In Unity a component's name is always
			// its object's name.
			c.name = name;
			components.Add(c);
			var b = c as Behaviour;
			if (b != null) Host.behaviours.Add(b);
			return c;
		}

		/// <summary>Unity's serializer never leaves a List or [Serializable] field null.</summary>
		static void FillSerialized(object c)
		{
			foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (Serialized(f.FieldType) && f.GetValue(c) == null && !f.IsInitOnly)
				{
					var v = Activator.CreateInstance(f.FieldType);
					FillSerialized(v);
					f.SetValue(c, v);
				}
			}
		}

		/// <summary>Awake for each component of a live object that has not had it yet.</summary>
		internal void Wake()
		{
			if (!activeInHierarchy) return;
			foreach (var b in components.OfType<Behaviour>().ToList())
			{
				if (!b.awoken && !b.destroyed)
				{
					b.awoken = true;
					Host.Call(b, "Awake");
				}
			}
			foreach (var child in transform.children.ToList()) child.gameObject.Wake();
		}

		internal GameObject Copy(Transform parent, Dictionary<Object, Object> map)
		{
			// The copy keeps the original's name, unlike Unity, whose Instantiate adds "(Clone)"
			// to the copy's name.
			var go = new GameObject(name) { tag = tag, _active = _active };
			map[this] = go;
			map[transform] = go.transform;
			go.transform.parent = parent;
			go.transform.localPosition = transform.localPosition;
			go.transform.localRotation = transform.localRotation;
			go.transform.localScale = transform.localScale;
			foreach (var c in components.Skip(1))
			{
				var nc = go.Add((Component)Activator.CreateInstance(c.GetType(), true));
				map[c] = nc;
			}
			foreach (var child in transform.children) child.gameObject.Copy(go.transform, map);
			return go;
		}

		internal void Kill()
		{
			destroyed = true;
			foreach (var c in components) c.destroyed = true;
			foreach (var child in transform.children) child.gameObject.Kill();
			Host.objects.Remove(this);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Send(methodName, new object[0], options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Send(methodName, new[] { value }, options);
		}

		/// <summary>
		/// Messages reach components of inactive objects too. Unity sends no message to an inactive
		/// object.
		/// </summary>
		void Send(string methodName, object[] args, SendMessageOptions options)
		{
			bool received = false;
			foreach (var c in components.ToList())
			{
				var m = Host.Method(c.GetType(), methodName, args.Length);
				if (m != null)
				{
					received = true;
					m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public bool CompareTag(string tag) { return gameObject.tag == tag; }
	}

	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>Setting it keeps the world position and rotation.</summary>
		public Transform parent
		{
			get { return _parent; }
			set
			{
				var (p, r) = (position, rotation);
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null) value.children.Add(this);
				(position, rotation) = (p, r);
			}
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var s = lossyScale;
			return Vector3.Scale(new Vector3(1 / s.x, 1 / s.y, 1 / s.z), Quaternion.Inverse(rotation) * (p - position));
		}

		Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

		public void LookAt(Vector3 worldPosition)
		{
			rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public class Behaviour : Component
	{
		internal bool awoken, started;

		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Host.Start(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine((IEnumerator)Host.Method(GetType(), methodName, 0).Invoke(this, null));
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return StartCoroutine((IEnumerator)Host.Method(GetType(), methodName, 1).Invoke(this, new[] { value }));
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal Func<bool> ready;
		internal Coroutine waiter;
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The type argument is ignored, so AddComponent adds nothing extra. Unity adds the
		/// required component when it is missing.
		/// </summary>
		public RequireComponent(Type type) { }
	}
}
