// Stand-in for the Unity engine, not Unity itself: the frame loop, time, input, scenes, physics bodies,
// sound and UI that src/ uses; contacts come from the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		public const float step = 0.02f;
		static List<(IEnumerator routine, float at)> routines = new List<(IEnumerator, float)>();
		static float now;

		// Runs one frame; the host's events (contacts, clicks) come after the physics step.
		// Returns the name of the scene loaded at its end, or null.
		public static string Frame(Action events)
		{
			Time.deltaTime = step * Time.timeScale;
			now += Time.deltaTime;
			var waiting = routines.ToList();
			Each(null);
			if (Time.timeScale > 0)
			{
				Each("FixedUpdate");
				foreach (var body in Object.FindObjectsOfType<Rigidbody>(false))
					if (!body.isKinematic)
						body.transform.position += body.velocity * Time.deltaTime;
			}
			events?.Invoke();
			Each("Update");
			foreach (var r in waiting)
				if (r.at <= now && routines.Remove(r))
					Resume(r.routine);
			Input.down.Clear();
			var loaded = SceneManager.pending;
			if (loaded != null)
			{
				SceneManager.pending = null;
				SceneManager.sceneName = loaded;
				GameObject.all.Clear();
				routines.Clear();
			}
			return loaded;
		}

		// Each behaviour active in the hierarchy gets Start once, before its first update.
		static void Each(string method)
		{
			foreach (var b in Object.FindObjectsOfType<MonoBehaviour>(false))
			{
				if (!b.gameObject.activeInHierarchy)
					continue;
				if (!b.started)
				{
					b.started = true;
					Call(b, "Start", null);
				}
				if (method != null)
					Call(b, method, null);
			}
		}

		// An exception in a script is written out and the frame goes on.
		internal static void Call(object target, string method, object value)
		{
			var m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				m?.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine(e.InnerException);
			}
		}

		// Runs a coroutine up to its next yield; it goes on once its wait in game time is over.
		internal static void Resume(IEnumerator routine)
		{
			try
			{
				if (routine.MoveNext())
					routines.Add((routine, now + (routine.Current is WaitForSeconds w ? w.seconds : 0)));
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
	}

	public static class Input
	{
		internal static HashSet<string> down = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		// The host's pads.
		public static string[] joysticks = new string[0];

		public static bool GetKeyDown(string name) => down.Contains(name);
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
		public static string[] GetJoystickNames() => joysticks;

		// The host's keyboard: a key goes down for one frame, an axis is held until changed.
		public static void Press(string name) => down.Add(name);
		public static void Hold(string axisName, float value) => axes[axisName] = value;
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
	}

	public static class Application
	{
		// Read by the host.
		public static bool quitRequested;

		public static void Quit() => quitRequested = true;
	}

	public enum ForceMode { Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity;

		// With a mass of 1 an impulse and a velocity change both add to the velocity.
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (!isKinematic)
				velocity += force;
		}
	}

	public class Collider : Component { }

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
	}

	public class ConfigurableJoint : Component { }

	public class Collision
	{
		public GameObject gameObject;

		public Collision(GameObject other) => gameObject = other;
	}

	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		// The speakers: the clip's name goes to the console.
		public void PlayOneShot(AudioClip clip, float volumeScale) => Console.WriteLine("sound " + clip.name);
	}
}

namespace UnityEngine.SceneManagement
{
	// Scenes are not written: loading one clears the objects at the end of the frame and keeps its name.
	public static class SceneManager
	{
		public static string sceneName;
		internal static string pending;

		public static void LoadScene(string sceneName) => pending = sceneName;
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}

	public class Slider : Component
	{
		float v;
		public float maxValue = 1;

		public float value { get => v; set => v = Math.Clamp(value, 0, maxValue); }
	}
}
