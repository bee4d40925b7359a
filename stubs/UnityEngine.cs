// Stand-in for the Unity engine (UnityEngine), which is not here: the members that the game's scripts
// call, and the player loop (Engine) that the host drives. A scene of GameObjects with components,
// transforms whose children follow them, coroutines on the engine's clock, touches, and rays that hit
// box colliders. Nothing is drawn or heard: controls and audio sources keep their state for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Component part = (Component)original;
			GameObject copy = part.gameObject.Clone(null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach(GameObject g in copy.Tree().Where(g => g.active))
			{
				g.Wake();
			}
			return copy.components[part.gameObject.components.IndexOf(part)];
		}
		
		/// <summary>
		/// Takes the object and its children out of the scene at once, ending their coroutines.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject gone = (GameObject)obj;
			gone.transform.parent = null;
			foreach(GameObject g in gone.Tree())
			{
				Engine.scene.Remove(g);
				Engine.Stop(g);
			}
		}
		
		/// <summary>
		/// The components of type T on the active objects of the scene; prefabs are not in it.
		/// </summary>
		public static T[] FindObjectsOfType<T>()
		{
			return Engine.scene.Where(g => g.active).SelectMany(g => g.components.OfType<T>()).ToArray();
		}
	}
	
	public class GameObject : Object
	{
		public bool active = true;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			Engine.scene.Add(this);
		}
		
		public T AddComponent<T>() where T : Component, new()
		{
			T part = new T();
			part.gameObject = this;
			components.Add(part);
			return part;
		}
		
		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}
		
		internal IEnumerable<GameObject> Tree()
		{
			return new[] { this }.Concat(transform.children.ToArray().SelectMany(c => c.gameObject.Tree()));
		}
		
		internal GameObject Clone(Transform parent)
		{
			GameObject copy = new GameObject(name);
			copy.active = active;
			copy.transform.position = transform.position;
			copy.transform.rotation = transform.rotation;
			copy.transform.parent = parent;
			foreach(Component part in components)
			{
				copy.components.Add(part.CopyTo(copy));
			}
			foreach(Transform child in transform.children)
			{
				child.gameObject.Clone(copy.transform);
			}
			return copy;
		}
		
		/// <summary>
		/// Awake the first time, then OnEnable, then Start the first time, as an object becomes active.
		/// </summary>
		internal void Wake()
		{
			foreach(MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
			{
				if(!b.awake)
				{
					b.awake = true;
					b.Call("Awake", null);
				}
				b.Call("OnEnable", null);
				if(!b.started)
				{
					b.started = true;
					b.Call("Start", null);
				}
			}
		}
		
		/// <summary>
		/// Sets this object and its children; those that change get OnEnable or OnDisable, and the
		/// coroutines of those that stop end.
		/// </summary>
		public void SetActiveRecursively(bool state)
		{
			List<GameObject> changed = Tree().Where(g => g.active != state).ToList();
			foreach(GameObject g in changed)
			{
				g.active = state;
				if(!state)
				{
					Engine.Stop(g);
				}
			}
			foreach(GameObject g in changed)
			{
				if(state)
				{
					g.Wake();
				}
				else
				{
					foreach(MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => b.awake).ToArray())
					{
						b.Call("OnDisable", null);
					}
				}
			}
		}
		
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach(Component part in components.ToArray())
			{
				received |= part.Call(methodName, value);
			}
			if(!received && options == SendMessageOptions.RequireReceiver)
			{
				Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
			}
		}
	}
	
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		
		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
		
		public void SendMessage(string methodName, SendMessageOptions options)
		{
			gameObject.SendMessage(methodName, null, options);
		}
		
		internal Component CopyTo(GameObject owner)
		{
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}
		
		/// <summary>
		/// Calls the method of that name, private ones too, with the value where it takes one.
		/// </summary>
		internal bool Call(string methodName, object value)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(method == null)
			{
				return false;
			}
			method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
			return true;
		}
	}
	
	public class MonoBehaviour : Component
	{
		internal bool awake, started;
		
		/// <summary>
		/// Runs the routine at once up to its first yield; the engine's frames run the rest.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(routine, this);
			c.Step();
			if(!c.done)
			{
				Engine.routines.Add(c);
			}
			return c;
		}
	}
	
	public class Transform : Component
	{
		private Vector3 world;
		private Transform up;
		internal readonly List<Transform> children = new List<Transform>();
		public Quaternion rotation;
		
		/// <summary>
		/// In world space; the children move with it.
		/// </summary>
		public Vector3 position
		{
			get { return world; }
			set
			{
				Vector3 move = value - world;
				world = value;
				foreach(Transform child in children)
				{
					child.position += move;
				}
			}
		}
		
		/// <summary>
		/// Setting the parent keeps the world position.
		/// </summary>
		public Transform parent
		{
			get { return up; }
			set
			{
				if(up != null)
				{
					up.children.Remove(this);
				}
				up = value;
				if(up != null)
				{
					up.children.Add(this);
				}
			}
		}
		
		public void Translate(float x, float y, float z)
		{
			position += new Vector3(x, y, z);
		}
	}
	
	/// <summary>
	/// The player loop that Unity runs: the host builds the scene, loads it, then runs frames.
	/// </summary>
	public static class Engine
	{
		internal static double time;
		internal static int frame;
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		
		/// <summary>
		/// Empties the scene and sets the clock back, before a new scene is built.
		/// </summary>
		public static void Clear()
		{
			scene.Clear();
			routines.Clear();
			Input.touches.Clear();
			time = 0;
			frame = 0;
		}
		
		/// <summary>
		/// Makes the object, with its children, an asset outside the scene, as a prefab is.
		/// </summary>
		public static void Prefab(GameObject asset)
		{
			foreach(GameObject g in asset.Tree())
			{
				scene.Remove(g);
			}
		}
		
		public static void Load()
		{
			foreach(GameObject g in scene.Where(g => g.active).ToArray())
			{
				g.Wake();
			}
		}
		
		/// <summary>
		/// One frame: Update of the active behaviours, then the coroutines that are due.
		/// </summary>
		public static void Frame(float seconds)
		{
			frame ++;
			time += seconds;
			foreach(MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
			{
				b.Call("Update", null);
			}
			bool moved = true;
			while(moved)
			{
				moved = false;
				foreach(Coroutine c in routines.ToArray())
				{
					if(c.Due())
					{
						c.Step();
						moved = true;
					}
				}
				routines.RemoveAll(c => c.done);
			}
		}
		
		internal static void Stop(GameObject g)
		{
			foreach(Coroutine c in routines.Where(c => c.owner.gameObject == g))
			{
				c.done = true;
			}
		}
	}
	
	public class WaitForSeconds
	{
		internal readonly float seconds;
		
		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
	
	public class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal bool done;
		private readonly IEnumerator routine;
		private object wait;
		private double wakeAt;
		private int frame;
		
		internal Coroutine(IEnumerator routine, MonoBehaviour owner)
		{
			this.routine = routine;
			this.owner = owner;
		}
		
		internal void Step()
		{
			if(!routine.MoveNext())
			{
				done = true;
				return;
			}
			wait = routine.Current;
			frame = Engine.frame;
			wakeAt = Engine.time + (wait is WaitForSeconds w ? w.seconds : 0);
		}
		
		/// <summary>
		/// After a nested coroutine, as soon as it ends; else in a later frame, once the wait is over.
		/// </summary>
		internal bool Due()
		{
			if(done)
			{
				return false;
			}
			if(wait is Coroutine inner)
			{
				return inner.done;
			}
			return frame < Engine.frame && Engine.time + 0.0001 >= wakeAt;
		}
	}
	
	public struct Vector2
	{
		public float x, y;
		
		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
		
		public static implicit operator Vector3(Vector2 v)
		{
			return new Vector3(v.x, v.y, 0);
		}
	}
	
	public struct Vector3
	{
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3(0, 0, 0);
		
		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
		
		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}
		
		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}
		
		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}
	}
	
	public struct Quaternion
	{
	}
	
	public struct Color
	{
		public float r, g, b, a;
		public static readonly Color white = new Color(1, 1, 1, 1);
		public static readonly Color green = new Color(0, 1, 0, 1);
		public static readonly Color yellow = new Color(1, 0.92f, 0.016f, 1);
		public static readonly Color blue = new Color(0, 0, 1, 1);
		
		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}
	
	public static class Random
	{
		private static readonly System.Random source = new System.Random();
		
		/// <summary>
		/// From min up to max, max left out.
		/// </summary>
		public static int Range(int min, int max)
		{
			return source.Next(min, max);
		}
	}
	
	public class AudioClip : Object
	{
		public float length;
	}
	
	public class AudioSource : Component
	{
		public AudioClip clip;
		public readonly List<AudioClip> played = new List<AudioClip>();
		
		public void Play()
		{
			played.Add(clip);
		}
	}
	
	public class TextAsset : Object
	{
		public string text;
	}
	
	public static class Resources
	{
		/// <summary>
		/// Text assets only: Resources/path.txt beside the program, or null where there is none.
		/// </summary>
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
		}
	}
	
	public class Collider : Component
	{
	}
	
	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1, 1, 1);
		public Vector3 center;
	}
	
	/// <summary>
	/// The stand-in camera looks along z, so a ray is its starting point.
	/// </summary>
	public struct Ray
	{
		public Vector3 origin;
	}
	
	public struct RaycastHit
	{
		public Collider collider;
	}
	
	public static class Physics
	{
		/// <summary>
		/// The nearest box collider of an active scene object under the ray.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float nearest = float.MaxValue;
			foreach(BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
			{
				Vector3 c = box.transform.position + box.center;
				float distance = c.z - box.size.z / 2 - ray.origin.z;
				if(Math.Abs(ray.origin.x - c.x) <= box.size.x / 2 && Math.Abs(ray.origin.y - c.y) <= box.size.y / 2 && distance < nearest)
				{
					nearest = distance;
					hit.collider = box;
				}
			}
			return hit.collider != null;
		}
	}
	
	public class Camera : Component
	{
		public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(); } }
		
		/// <summary>
		/// A screen point is the same world x and y.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray { origin = new Vector3(position.x, position.y, transform.position.z) };
		}
	}
	
	public enum TouchPhase
	{
		Began
	}
	
	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}
	
	public static class Input
	{
		/// <summary>
		/// The touches of this frame, which the host sets.
		/// </summary>
		public static readonly List<Touch> touches = new List<Touch>();
		
		public static int touchCount { get { return touches.Count; } }
		
		public static Touch GetTouch(int index)
		{
			return touches[index];
		}
	}
	
	public enum SendMessageOptions
	{
		RequireReceiver, DontRequireReceiver
	}
	
	public enum RuntimePlatform
	{
		LinuxPlayer, IPhonePlayer
	}
	
	public static class Application
	{
		/// <summary>
		/// The engine starts as the desktop player; the host sets the device it stands for.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
	}
}
