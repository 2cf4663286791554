// Stand-in for the Unity engine, not Unity itself: objects, components and their hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		// Copies the whole hierarchy; fields that point inside the original point at the copy.
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			foreach (var g in GameObject.all.Where(g => g.transform.IsChildOf(original.transform)).ToList())
			{
				var copy = new GameObject(g == original ? g.name + "(Clone)" : g.name) { tag = g.tag, activeSelf = g.activeSelf };
				copy.components.Clear();
				map[g] = copy;
				foreach (var c in g.components)
				{
					var cc = c.Copy();
					cc.gameObject = copy;
					copy.components.Add(cc);
					map[c] = cc;
				}
			}
			foreach (var c in map.Values.OfType<Component>())
				for (var t = c.GetType(); t != null; t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						var v = f.GetValue(c);
						if (v is Object o && map.TryGetValue(o, out var n))
							f.SetValue(c, n);
						else if (v is Object[] a)
						{
							a = (Object[])a.Clone();
							for (int i = 0; i < a.Length; i++)
								if (a[i] != null && map.TryGetValue(a[i], out n))
									a[i] = n;
							f.SetValue(c, a);
						}
					}
			var root = (GameObject)map[original];
			root.transform.p = null;
			root.transform.position = position;
			root.transform.rotation = rotation;
			return root;
		}

		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object =>
			GameObject.all.Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();

		/// <summary>
		/// Only components are removed, and at once. A GameObject passed in stays in the scene,
		/// unlike Unity, which destroys it after the current update.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is Component c)
				c.gameObject.components.Remove(c);
		}
	}

	public class GameObject : Object
	{
		// The loaded scene's objects, in the order they were made.
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		/// <summary>
		/// Any string is accepted, unlike Unity, which throws for a tag not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public bool activeSelf { get; internal set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			all.Add(this);
			AddComponent<Transform>();
		}

		public Transform transform => (Transform)components[0];
		public bool activeInHierarchy => activeSelf && (transform.p == null || transform.p.gameObject.activeInHierarchy);

		/// <summary>
		/// Only the flag changes, and no OnEnable or OnDisable is called, unlike Unity.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			// Awake and OnEnable are not called here, unlike Unity, which calls them when a
			// component is added to an active object.
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

		// Only objects active in the hierarchy are found.
		public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

		// Calls the method of that name, private or not, on each component.
		public void SendMessage(string methodName, object value)
		{
			foreach (var c in components.ToList())
				Engine.Call(c, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		internal Component Copy() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public static void print(object message) => Console.WriteLine(message);

		public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	// Positions are kept local to the parent, so a child moves and turns with it.
	public class Transform : Component
	{
		internal Transform p;
		internal Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;

		public Vector3 position
		{
			get => p == null ? localPosition : p.position + p.rotation * localPosition;
			set => localPosition = p == null ? value : Quaternion.Inverse(p.rotation) * (value - p.position);
		}

		public Quaternion rotation
		{
			get => p == null ? localRotation : p.rotation * localRotation;
			set => localRotation = p == null ? value : Quaternion.Inverse(p.rotation) * value;
		}

		// Setting the parent keeps the world position and rotation.
		public Transform parent
		{
			get => p;
			set
			{
				var pos = position;
				var rot = rotation;
				p = value;
				position = pos;
				rotation = rot;
			}
		}

		internal bool IsChildOf(Transform t) => this == t || p != null && p.IsChildOf(t);
	}
}
