// Stand-in for the Unity engine's player loop (not part of Unity's API): the host registers levels,
// loads one, presses keys and runs frames; each frame runs the scripts as the engine would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		public static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		public static int frame;
		public static bool quit;
		internal static string next;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> doomed = new List<Object>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public int due;
		}

		/// <summary>Destroys the objects of the level that runs, builds the named one and wakes its scripts.</summary>
		public static void Load(string name)
		{
			foreach (GameObject gameObject in objects)
			{
				gameObject.destroyed = true;
				gameObject.components.ForEach(component => component.destroyed = true);
			}
			objects.Clear();
			routines.Clear();
			touching.Clear();
			Debug.Log("Loaded level " + name);
			levels[name]();
			// Awake reaches only enabled scripts, and only after the whole level is built. Unity
			// also calls Awake on disabled scripts, as each object loads.
			foreach (MonoBehaviour script in Live<MonoBehaviour>())
			{
				Call(script, "Awake");
			}
		}

		/// <summary>Runs one frame: Start, trigger checks, Update, coroutines, OnGUI, then destruction and level loads.</summary>
		public static void Frame()
		{
			frame += 1;
			foreach (MonoBehaviour script in Live<MonoBehaviour>().Where(script => !script.started))
			{
				script.started = true;
				Call(script, "Start");
			}
			foreach (Collider trigger in Live<Collider>().Where(collider => collider.isTrigger))
			{
				foreach (Collider other in Live<Collider>().Where(other => other != trigger))
				{
					if (Vector3.Distance(trigger.transform.position, other.transform.position) >= trigger.radius + other.radius)
					{
						touching.Remove((trigger, other));
					}
					else if (touching.Add((trigger, other)))
					{
						// Only the trigger's own scripts are sent OnTriggerEnter, with the other
						// collider. Unity also sends it to the other object.
						trigger.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(script => Call(script, "OnTriggerEnter", other));
					}
				}
			}
			foreach (MonoBehaviour script in Live<MonoBehaviour>())
			{
				Call(script, "Update");
			}
			foreach (Routine routine in routines.ToList())
			{
				if (!routine.owner)
				{
					routines.Remove(routine);
				}
				else if (routine.due <= frame)
				{
					Advance(routine);
				}
			}
			GUI.drawn.Clear();
			foreach (MonoBehaviour script in Live<MonoBehaviour>())
			{
				Call(script, "OnGUI");
			}
			foreach (Object doomedObject in doomed)
			{
				doomedObject.destroyed = true;
				(doomedObject as Component)?.gameObject.components.Remove((Component)doomedObject);
			}
			doomed.Clear();
			pressed.Clear();
			if (next != null)
			{
				string level = next;
				next = null;
				Load(level);
			}
		}

		internal static IEnumerable<T> Live<T>() where T : Behaviour
		{
			return objects.SelectMany(gameObject => gameObject.components).OfType<T>().Where(component => component.enabled).ToList();
		}

		internal static void Call(Component target, string method, params object[] args)
		{
			MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (info != null && target)
			{
				info.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
		}

		internal static void Run(MonoBehaviour owner, IEnumerator steps)
		{
			Routine routine = new Routine { owner = owner, steps = steps };
			routines.Add(routine);
			Advance(routine);
		}

		static void Advance(Routine routine)
		{
			if (!routine.steps.MoveNext())
			{
				routines.Remove(routine);
				return;
			}
			WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
			routine.due = frame + (wait == null ? 1 : Math.Max(1, (int)Math.Ceiling(wait.seconds / Time.deltaTime - 0.001f)));
		}
	}
}
