// Stand-in for the Unity engine (UnityEngine): input, time, screen, logging, random numbers, cameras,
// colliders and the character controller (the ground is the plane y = 0), animator and particles.
// Nothing is drawn; Input, Time, Screen and Random are plain state that the Host sets or reads.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { BackQuote }

	public static class Input
	{
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static HashSet<string> buttons = new HashSet<string>();
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static bool mouseDown;

		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
		public static bool GetButton(string name) { return buttons.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
	}

	public static class Screen
	{
		public static bool lockCursor;
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get { return fixedDeltaTime; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Write(message.ToString()); }
		public static void LogError(object message) { Host.Write("Error: " + message); }
	}

	public static class Random
	{
		internal static System.Random generator = new System.Random(0);

		/// <summary>0 to 1, both included.</summary>
		public static float value { get { return generator.Next(1000001) / 1000000f; } }

		/// <summary>min included, max excluded.</summary>
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
	}

	public class Camera : Behaviour
	{
		/// <summary>The first live camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return Host.Live<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
		}
	}

	public struct RaycastHit
	{
		public float distance;
	}

	public static class Physics
	{
		/// <summary>The level has no solid geometry but the ground, so a cast finds nothing.</summary>
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public class ParticleSystem : Component
	{
		/// <summary>Nothing is drawn here.</summary>
		public void Play() { }
	}

	public class Animator : Behaviour
	{
		Dictionary<string, object> _parameters = new Dictionary<string, object>();

		public void SetFloat(string name, float value) { _parameters[name] = value; }
		public void SetBool(string name, bool value) { _parameters[name] = value; }
		public float GetFloat(string name) { object v; return _parameters.TryGetValue(name, out v) ? (float)v : 0; }
		public bool GetBool(string name) { object v; return _parameters.TryGetValue(name, out v) && (bool)v; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	/// <summary>An axis-aligned box of the given size around its object.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal bool Contains(Vector3 p)
		{
			var d = p - transform.position;
			return Mathf.Abs(d.x) <= size.x / 2 && Mathf.Abs(d.y) <= size.y / 2 && Mathf.Abs(d.z) <= size.z / 2;
		}
	}

	public class CharacterController : Collider
	{
		HashSet<BoxCollider> _inside = new HashSet<BoxCollider>();

		public bool isGrounded { get; private set; }

		/// <summary>Moves, stops on the ground, then tells the triggers it entered or left.</summary>
		public void Move(Vector3 motion)
		{
			var p = transform.position + motion;
			isGrounded = p.y <= 0;
			if (isGrounded) p.y = 0;
			transform.position = p;

			var before = _inside;
			_inside = new HashSet<BoxCollider>(Host.Live<BoxCollider>().Where(b => b.isTrigger && b.enabled && b.Contains(p)));
			foreach (var b in _inside.Except(before).ToList())
				b.gameObject.SendMessage("OnTriggerEnter", this, SendMessageOptions.DontRequireReceiver);
			foreach (var b in before.Except(_inside).Where(b => b.gameObject.activeInHierarchy && b.enabled).ToList())
				b.gameObject.SendMessage("OnTriggerExit", this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
