// Stand-in for the Unity 4 engine API (UnityEngine): the members that the game's scripts call, on plain
// sphere physics, with no rendering or sound output; what plays, loads or quits is printed as one line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool(Object exists)
		{
			return exists != null && !exists.destroyed;
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			Engine.doomed.Add(obj);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.Find(gameObject => gameObject.name == name);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			// No Awake is called when a component is added here; Unity calls Awake at once on a
			// script added to an active object.
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public Component GetComponent(Type type)
		{
			return components.Find(type.IsInstanceOfType);
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		/// <summary>Calls the named method of every script on this object and on its parents.</summary>
		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			for (Transform holder = transform; holder != null; holder = holder.parent)
			{
				holder.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(script => Engine.Call(script, methodName));
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public string tag { get { return gameObject.tag; } }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}

		public Component GetComponent(string type)
		{
			return gameObject.components.Find(component => component.GetType().Name == type);
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			gameObject.SendMessageUpwards(methodName, options);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Run(this, routine);
		}
	}

	/// <summary>A child's world position and angles are its parent's plus its local ones.</summary>
	public class Transform : Component, IEnumerable
	{
		readonly List<Transform> children = new List<Transform>();
		Transform holder;
		public Vector3 localPosition;
		public Vector3 localEulerAngles;

		public Transform parent
		{
			get { return holder; }
			set
			{
				holder?.children.Remove(this);
				holder = value;
				value?.children.Add(this);
			}
		}

		public Vector3 position
		{
			// The parent's rotation is not applied to the local position, unlike Unity, which
			// turns and scales it by the parent.
			get { return holder != null ? holder.position + localPosition : localPosition; }
			set { localPosition = holder != null ? value - holder.position : value; }
		}

		public Vector3 eulerAngles
		{
			get { return holder != null ? holder.eulerAngles + localEulerAngles : localEulerAngles; }
			set { localEulerAngles = holder != null ? value - holder.eulerAngles : value; }
		}

		public Transform Find(string name)
		{
			Transform found = this;
			foreach (string part in name.Split('/'))
			{
				found = found?.children.Find(child => child.name == part);
			}
			return found;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			// Only adds to the local Euler angles, unlike Unity, which turns the object about its
			// own current axes.
			localEulerAngles += new Vector3(xAngle, yAngle, zAngle);
		}

		/// <summary>Turns a direction by the world angles: about z, then x, then y.</summary>
		public Vector3 TransformDirection(Vector3 direction)
		{
			Vector3 angles = eulerAngles * (MathF.PI / 180);
			float cx = MathF.Cos(angles.x), sx = MathF.Sin(angles.x), cy = MathF.Cos(angles.y), sy = MathF.Sin(angles.y);
			float cz = MathF.Cos(angles.z), sz = MathF.Sin(angles.z);
			Vector3 turned = new Vector3(direction.x * cz - direction.y * sz, direction.x * sz + direction.y * cz, direction.z);
			turned = new Vector3(turned.x, turned.y * cx - turned.z * sx, turned.y * sx + turned.z * cx);
			return new Vector3(turned.x * cy + turned.z * sy, turned.y, turned.z * cy - turned.x * sy);
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		/// <summary>The enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get { return Engine.Live<Camera>().FirstOrDefault(camera => camera.tag == "MainCamera"); }
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float scale = MathF.Tan(fieldOfView * MathF.PI / 360) / (Screen.height / 2f);
			Vector3 local = new Vector3((position.x - Screen.width / 2f) * scale, (position.y - Screen.height / 2f) * scale, 1);
			return new Ray(transform.position, transform.TransformDirection(local));
		}
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class Material
	{
		public Color color = new Color(1, 1, 1, 1);
		public Vector2 mainTextureOffset;
		public Texture mainTexture;

		public void SetTexture(string propertyName, Texture texture)
		{
			// Only _MainTex is stored and any other property name is ignored, while Unity's
			// Material sets the named property.
			if (propertyName == "_MainTex")
			{
				mainTexture = texture;
			}
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;

		public void Play()
		{
			Debug.Log("Playing " + clip.name);
		}
	}

	public class Collider : Behaviour
	{
		public float radius = 0.5f;
		public bool isTrigger;
	}

	public class CharacterController : Collider
	{
		public bool isGrounded;
		public Vector3 velocity;

		public void Move(Vector3 motion)
		{
			// No collider stops the move, and isGrounded is always true afterwards. Unity's
			// CharacterController collides, and is grounded only when it touches something below.
			transform.position += motion;
			velocity = motion * (1 / Time.deltaTime);
			isGrounded = true;
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity;

		/// <summary>Adds velocity away from the explosion, lifted by upwardsModifier and falling off to none at the radius.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			Vector3 away = transform.position - explosionPosition;
			if (!isKinematic && away.magnitude <= explosionRadius)
			{
				// The push goes straight into velocity with no mass, whereas Unity applies it as a
				// force.
				velocity += (away + new Vector3(0, upwardsModifier, 0)).normalized * (explosionForce * (1 - away.magnitude / explosionRadius));
			}
		}
	}

	public static class Physics
	{
		/// <summary>The nearest enabled collider that the ray enters; one that it starts inside is passed by.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float nearest = float.MaxValue;
			foreach (Collider collider in Engine.Live<Collider>())
			{
				Vector3 offset = ray.origin - collider.transform.position;
				float half = Vector3.Dot(offset, ray.direction), outside = Vector3.Dot(offset, offset) - collider.radius * collider.radius;
				float distance = outside > 0 && half * half >= outside ? -half - MathF.Sqrt(half * half - outside) : -1;
				if (distance >= 0 && distance < nearest)
				{
					nearest = distance;
					hitInfo.transform = collider.transform;
				}
			}
			return hitInfo.transform != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Engine.Live<Collider>().Where(collider => Vector3.Distance(collider.transform.position, position) <= radius + collider.radius).ToArray();
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Transform transform;
	}

	public static class Input
	{
		public static bool GetKey(KeyCode key)
		{
			// True only in the frame in which the host pressed the key, since Engine.Frame clears
			// the set, so GetKey and GetKeyDown agree. In Unity, GetKey stays true while a key is
			// held.
			return Engine.pressed.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return Engine.pressed.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return Engine.pressed.Contains(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return Engine.pressed.Contains(KeyCode.Mouse0 + button);
		}

		/// <summary>Clears the input for the rest of the frame.</summary>
		public static void ResetInputAxes()
		{
			Engine.pressed.Clear();
		}
	}

	public enum KeyCode
	{
		Return, Escape, Y, R, F11, Mouse0, Mouse1
	}

	public static class GUI
	{
		/// <summary>What the last OnGUI pass drew, in order: a label's text, a texture as [its name].</summary>
		public static readonly List<string> drawn = new List<string>();
		public static GUISkin skin;

		public static void Label(Rect position, string text, GUIStyle style)
		{
			if (style.normal.background)
			{
				drawn.Add("[" + style.normal.background.name + "]");
			}
			if (text != string.Empty)
			{
				drawn.Add(text);
			}
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill)
		{
			drawn.Add("[" + image.name + "]");
		}
	}

	public class GUISkin : Object
	{
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();

		/// <summary>The skin's style of that name; the placeholder skin's styles are plain.</summary>
		public static implicit operator GUIStyle(string str)
		{
			return new GUIStyle();
		}
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public enum ScaleMode
	{
		StretchToFill
	}

	public enum SendMessageOptions
	{
		DontRequireReceiver
	}

	public sealed class ExecuteInEditMode : Attribute
	{
	}

	public struct Rect
	{
		/// <summary>
		/// The arguments are dropped, so every Rect here is empty, unlike Unity's, which keeps its
		/// position and size.
		/// </summary>
		public Rect(float x, float y, float width, float height)
		{
		}
	}

	public static class Screen
	{
		public static bool lockCursor;
		public static bool showCursor = true;
		public static bool fullScreen;
		/// <summary>
		/// Fixed at 800 by 600, whereas Unity reports the actual screen or window size.
		/// </summary>
		public static int width { get { return 800; } }
		public static int height { get { return 600; } }
	}

	public static class Application
	{
		/// <summary>Loads a level that the host registered, at the end of the frame.</summary>
		public static void LoadLevel(string name)
		{
			if (Engine.levels.ContainsKey(name))
			{
				Engine.next = name;
			}
			else
			{
				Debug.LogError("Level '" + name + "' is not registered and cannot be loaded");
			}
		}

		public static void Quit()
		{
			Debug.Log("Quit");
			Engine.quit = true;
		}
	}

	public static class Time
	{
		/// <summary>
		/// Every frame lasts exactly 1/30 s and time counts frames; Unity measures deltaTime, which
		/// varies.
		/// </summary>
		public static float deltaTime { get { return 1f / 30; } }
		public static float time { get { return Engine.frame * deltaTime; } }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	public static class RenderSettings
	{
		public static Color ambientLight;
	}

	public static class Random
	{
		static readonly System.Random numbers = new System.Random();

		public static int Range(int min, int max)
		{
			return numbers.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			return min + (float)numbers.NextDouble() * (max - min);
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 point;
				do
				{
					point = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				}
				while (point.magnitude > 1);
				return point;
			}
		}
	}

	public static class Mathf
	{
		public static float InverseLerp(float a, float b, float value)
		{
			return a != b ? Math.Clamp((value - a) / (b - a), 0, 1) : 0;
		}

		public static float PingPong(float t, float length)
		{
			float repeated = t % (length * 2);
			return length - Math.Abs(repeated - length);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color blue { get { return new Color(0, 0, 1, 1); } }

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Math.Clamp(t, 0, 1);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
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
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude { get { return MathF.Sqrt(Dot(this, this)); } }
		public Vector3 normalized { get { return magnitude > 0 ? this * (1 / magnitude) : this; } }

		public static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			return (a - b).magnitude;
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
}
