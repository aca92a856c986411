// Stands in for Unity's scene objects and its frame loop: only what the game's scripts and play/
// call. Positions are kept in world space; a parent carries its children when it moves.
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

		public virtual string name { get; set; }

		/// <summary>
		/// Like null, a destroyed object is false.
		/// </summary>
		public static implicit operator bool(Object o)
		{
			return o != null && !o.destroyed;
		}

		public static Object Instantiate(Object original)
		{
			GameObject source = (GameObject)original, copy = new GameObject(source.name);
			copy.transform.position = source.transform.position;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
			{
				Component k = (Component)c.MemberwiseClone();
				k.gameObject = copy;
				if (k is Renderer r) r.material = new Material { color = r.material.color };
				if (k is MonoBehaviour m) m.started = false;
				copy.components.Add(k);
			}
			return copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = (GameObject)Instantiate(original);
			copy.transform.position = position;
			return copy;
		}

		/// <summary>
		/// Takes effect at the end of the frame, with the object's children.
		/// </summary>
		public static void Destroy(Object obj)
		{
			Host.doomed.Add((GameObject)obj);
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();

		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Host.scene.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component, IEnumerable
	{
		Vector3 at;
		Transform up;
		List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			get { return at; }
			set
			{
				Vector3 by = value - at;
				at = value;
				foreach (Transform child in children) child.position += by;
			}
		}

		/// <summary>
		/// Setting it keeps the world position.
		/// </summary>
		public Transform parent
		{
			get { return up; }
			set
			{
				up?.children.Remove(this);
				up = value;
				value?.children.Add(this);
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		/// <summary>
		/// Calls the script's own method of that name, if it has one, as Unity sends its messages.
		/// </summary>
		internal void Send(string message)
		{
			GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
		}
	}

	public class Material
	{
		public Color color;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public struct Bounds
	{
		public Vector3 center;
	}

	/// <summary>
	/// A unit box at its object.
	/// </summary>
	public class Collider : Component
	{
		public Bounds bounds { get { return new Bounds { center = transform.position }; } }
	}

	/// <summary>
	/// The stand-in's speaker: Play prints the sound's object name.
	/// </summary>
	public class AudioSource : Component
	{
		public void Play()
		{
			Console.WriteLine("Sound: " + name);
		}
	}

	/// <summary>
	/// Orthographic, looking along +z at its position.
	/// </summary>
	public class Camera : Component
	{
		public bool orthographic;
		public float orthographicSize = 5;

		public static Camera main { get { return Host.scene.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c); } }

		float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return transform.position + new Vector3((p.x - Screen.width / 2f) * UnitsPerPixel, (p.y - Screen.height / 2f) * UnitsPerPixel, p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 d = p - transform.position;
			return new Vector3(d.x / UnitsPerPixel + Screen.width / 2f, d.y / UnitsPerPixel + Screen.height / 2f, d.z);
		}
	}

	/// <summary>
	/// Not Unity's: the host's side of the scene and the frame.
	/// </summary>
	public static class Host
	{
		public static List<GameObject> scene = new List<GameObject>();
		internal static List<GameObject> doomed = new List<GameObject>();

		/// <summary>
		/// Destroys the whole scene at once and starts the clock and the mouse afresh.
		/// </summary>
		public static void NewScene()
		{
			foreach (GameObject g in scene.ToArray()) Kill(g);
			doomed.Clear();
			Input.mouseHeld = false;
			Input.EndFrame();
			Time.time = 0;
		}

		/// <summary>
		/// Start, OnMouseDown on the front-most collider under a pressed mouse, Update, OnGUI, then
		/// the frame's destroys; the clock moves on by 1/60 s.
		/// </summary>
		public static void Frame()
		{
			for (int i = 0; i < scene.Count; i++)
			{
				foreach (MonoBehaviour m in Behaviours(scene[i]).Where(m => !m.started))
				{
					m.started = true;
					m.Send("Start");
				}
			}
			if (Input.GetMouseButtonDown(0))
			{
				Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				GameObject hit = scene.Where(g => g.activeSelf && g.GetComponent<Collider>() && Mathf.Abs(g.transform.position.x - p.x) <= .5f && Mathf.Abs(g.transform.position.y - p.y) <= .5f)
					.OrderBy(g => g.transform.position.z).FirstOrDefault();
				if (hit) foreach (MonoBehaviour m in Behaviours(hit)) m.Send("OnMouseDown");
			}
			SendToStarted("Update");
			GUILayout.drawn.Clear();
			SendToStarted("OnGUI");
			foreach (GameObject g in doomed) Kill(g);
			doomed.Clear();
			GUILayout.click = null;
			Input.EndFrame();
			Time.time += 1 / 60f;
		}

		static void SendToStarted(string message)
		{
			foreach (MonoBehaviour m in scene.ToArray().SelectMany(Behaviours).Where(m => m.started)) m.Send(message);
		}

		static MonoBehaviour[] Behaviours(GameObject g)
		{
			return g.activeSelf ? g.components.OfType<MonoBehaviour>().ToArray() : new MonoBehaviour[0];
		}

		static void Kill(GameObject g)
		{
			foreach (Transform child in g.transform) Kill(child.gameObject);
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
			g.transform.parent = null;
			scene.Remove(g);
		}
	}
}
