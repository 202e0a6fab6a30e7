// Stand-in for the Unity engine: the host side that the engine's player would be. It is no Unity
// member: the example and the tests call it to set the frame's input, run frames and read the log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Behaviour> behaviours = new List<Behaviour>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static int frame;

		/// <summary>Every line that Debug wrote.</summary>
		public static List<string> Log = new List<string>();

		/// <summary>Also print each Debug line as it comes.</summary>
		public static bool Echo;

		internal static void Write(string line)
		{
			Log.Add(line);
			if (Echo) Console.WriteLine(line);
		}

		/// <summary>Components of type T on live objects, in the order the objects were made.</summary>
		public static List<T> Live<T>() where T : class
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();
		}

		/// <summary>Destroys every object and clears input, time, the log and the coroutines.</summary>
		public static void Reset(int seed = 0)
		{
			foreach (var go in objects.ToList()) Object.Destroy(go);
			behaviours.Clear();
			coroutines.Clear();
			Log.Clear();
			Input.axes.Clear();
			Input.buttons.Clear();
			Input.keysDown.Clear();
			Input.mouseDown = false;
			Screen.lockCursor = false;
			frame = 0;
			Time.time = 0;
			Random.generator = new System.Random(seed);
		}

		public static void SetAxis(string name, float value) { Input.axes[name] = value; }

		public static void SetButton(string name, bool down)
		{
			if (down) Input.buttons.Add(name);
			else Input.buttons.Remove(name);
		}

		/// <summary>The key counts as pressed during the next frame only.</summary>
		public static void PressKey(KeyCode key) { Input.keysDown.Add(key); }

		/// <summary>The left mouse button counts as pressed during the next frame only.</summary>
		public static void Click() { Input.mouseDown = true; }

		/// <summary>One frame: Start, one fixed step of 0.02 s, Update, coroutines, LateUpdate.</summary>
		public static void Frame()
		{
			frame++;
			Time.time = frame * Time.fixedDeltaTime;
			for (int i = 0; i < behaviours.Count; i++)
			{
				var b = behaviours[i];
				if (!b.started && Runs(b))
				{
					b.started = true;
					Call(b, "Start");
				}
			}
			Update("FixedUpdate");
			Update("Update");
			foreach (var c in coroutines.ToList())
			{
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
				else if (!c.done && c.ready()) Step(c);
			}
			Update("LateUpdate");
			behaviours.RemoveAll(b => b.destroyed);
			Input.keysDown.Clear();
			Input.mouseDown = false;
		}

		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / Time.fixedDeltaTime); i++) Frame();
		}

		static bool Runs(Behaviour b)
		{
			return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
		}

		static void Update(string name)
		{
			foreach (var b in behaviours.ToList())
			{
				if (b.started && Runs(b)) Call(b, name);
			}
		}

		internal static void Call(Behaviour b, string name)
		{
			var m = Method(b.GetType(), name, 0);
			if (m != null) m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		/// <summary>A method of any access with that many parameters, looked up through the base types.</summary>
		internal static MethodInfo Method(Type type, string name, int parameters)
		{
			MethodInfo m;
			if (methods.TryGetValue((type, name, parameters), out m)) return m;
			const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
			for (var t = type; m == null && t != null; t = t.BaseType)
				m = t.GetMethods(all).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
			return methods[(type, name, parameters)] = m;
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		/// <summary>Runs to the next yield and sets what it waits for.</summary>
		static void Step(Coroutine c)
		{
			if (!c.routine.MoveNext())
			{
				c.done = true;
				coroutines.Remove(c);
				// The coroutine that yielded this one goes on in the same frame, as in Unity.
				if (c.waiter != null) Step(c.waiter);
				return;
			}
			int f = frame;
			var wait = c.routine.Current as WaitForSeconds;
			var inner = c.routine.Current as Coroutine;
			if (wait != null)
			{
				float until = Time.time + wait.seconds - 0.001f;
				c.ready = () => Time.time >= until;
			}
			else if (inner != null)
			{
				inner.waiter = c;
				c.ready = () => inner.done;
			}
			else c.ready = () => frame > f;
		}
	}
}
