// Stand-in for the Unity engine (not the real engine): the frame loop and the calls the host
// (a test or the example) makes to drive it, with Time, Screen, Input, Application and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	/// <summary>What OnGUI drew in the last frame: a texture or a text, in its rect.</summary>
	public sealed class Drawn
	{
		public Rect rect;
		public Texture texture;
		public string text;
	}

	/// <summary>The host's side of the engine: runs frames and keeps what the scripts asked of it.</summary>
	public static class Host
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<Tuple<Collider, Collider>, bool> contacts = new Dictionary<Tuple<Collider, Collider>, bool>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static bool sceneChange;
		static Vector2? nextClick;
		static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
		static int nextTouches;
		internal static Vector2? click;

		/// <summary>The last level the scripts asked to load.</summary>
		public static string LoadedLevel { get; internal set; }
		/// <summary>The last address the scripts opened.</summary>
		public static string OpenedURL { get; internal set; }
		/// <summary>Every clip played, through an AudioSource or at a point.</summary>
		public static readonly List<AudioClip> Played = new List<AudioClip>();
		/// <summary>What OnGUI drew in the last frame.</summary>
		public static readonly List<Drawn> Drawn = new List<Drawn>();
		/// <summary>What Debug.Log was given.</summary>
		public static readonly List<string> Log = new List<string>();

		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
		public static void SetPersistentDataPath(string path) { Application.persistentPath = Path.GetFullPath(path); }
		/// <summary>The key counts as pressed down in the next frame only.</summary>
		public static void PressKey(KeyCode key) { nextKeys.Add(key); }
		/// <summary>One finger touches the screen in the next frame only.</summary>
		public static void Touch() { nextTouches = 1; }
		/// <summary>A click at a point in GUI coordinates, in the next frame only.</summary>
		public static void Click(Vector2 point) { nextClick = point; }

		/// <summary>An object that is not live: its scripts never run until it is instantiated.</summary>
		public static GameObject Prefab(string name)
		{
			GameObject g = new GameObject(name);
			g.prefab = true;
			return g;
		}

		/// <summary>Clears the scene and every setting the engine keeps, for a new run.</summary>
		public static void Reset()
		{
			foreach (GameObject g in scene) Kill(g);
			scene.Clear();
			invokes.Clear();
			routines.Clear();
			destroyQueue.Clear();
			contacts.Clear();
			Played.Clear();
			Drawn.Clear();
			Log.Clear();
			nextKeys.Clear();
			Input.keys.Clear();
			nextTouches = Input.touchCount = 0;
			nextClick = click = null;
			sceneChange = false;
			LoadedLevel = OpenedURL = null;
			Time.time = Time.timeSinceLevelLoad = Time.deltaTime = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			SetScreen(1280, 720);
		}

		/// <summary>Runs frames of the given length until the given time has passed.</summary>
		public static void Run(float seconds, float step = 0.02f)
		{
			for (float t = 0; t < seconds - 1e-4f; t += step) Frame(step);
		}

		/// <summary>Advances the engine by one frame of the given length.</summary>
		public static void Frame(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Time.frameCount++;
			Input.keys.Clear();
			Input.keys.UnionWith(nextKeys);
			nextKeys.Clear();
			Input.touchCount = nextTouches;
			nextTouches = 0;
			click = nextClick;
			nextClick = null;

			foreach (MonoBehaviour b in Behaviours().Where(b => !b.started && b.enabled).ToList())
			{
				b.started = true;
				Send(b, "Start");
			}
			SendToRunning("Update");
			RunInvokes();
			RunRoutines(false);
			foreach (GameObject g in Active())
			{
				Rigidbody body = g.GetComponent<Rigidbody>();
				if (body != null && !body.isKinematic) g.transform.position += body.velocity * Time.deltaTime;
				Animation anim = g.GetComponent<Animation>();
				if (anim != null) anim.Advance(Time.deltaTime);
			}
			Contacts();
			SendToRunning("LateUpdate");
			Drawn.Clear();
			SendToRunning("OnGUI");
			RunRoutines(true);
			click = null;
			Destroys();
			if (sceneChange)
			{
				sceneChange = false;
				foreach (GameObject g in scene.Where(g => g.live && g.transform.parent == null && !g.keep).ToList()) QueueDestroy(g);
				Destroys();
				Time.timeSinceLevelLoad = 0;
			}
		}

		internal static void LoadLevel(string name)
		{
			LoadedLevel = name;
			sceneChange = true;
		}

		// Started, enabled behaviours on live, active objects get the per-frame messages.
		static void SendToRunning(string message)
		{
			foreach (MonoBehaviour b in Behaviours().Where(b => b.started && b.enabled).ToList()) Send(b, message);
		}

		static List<GameObject> Active() { return scene.Where(g => g.live && g.activeInHierarchy).ToList(); }

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => !b.destroyed);
		}

		internal static MethodInfo Method(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo found;
			if (!methods.TryGetValue(key, out found))
			{
				for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= args)
						.OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
				}
				methods[key] = found;
			}
			return found;
		}

		/// <summary>Calls the named message on the behaviour, if its script has it.</summary>
		internal static void Send(MonoBehaviour b, string message, object arg = null)
		{
			MethodInfo m = Method(b.GetType(), message, arg == null ? 0 : 1);
			if (m == null) return;
			try
			{
				m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		/// <summary>Sends the message to every script on the object, if the object is live and active.</summary>
		internal static void SendMessage(GameObject g, string message, object arg = null)
		{
			if (!g.live || !g.activeInHierarchy) return;
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => !b.destroyed).ToList()) Send(b, message, arg);
		}

		internal static void Awake(MonoBehaviour b)
		{
			b.awoken = true;
			Send(b, "Awake");
		}

		internal static void AwakeTree(GameObject g)
		{
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) Awake(b);
			foreach (Transform child in g.transform.Children.ToList()) AwakeTree(child.gameObject);
		}

		internal sealed class Invocation
		{
			public MonoBehaviour behaviour;
			public string method;
			public float due, rate;
		}

		internal static void AddInvoke(MonoBehaviour b, string method, float time, float rate)
		{
			invokes.Add(new Invocation { behaviour = b, method = method, due = Time.time + time, rate = rate });
		}

		internal static void CancelInvokes(MonoBehaviour b, string method)
		{
			invokes.RemoveAll(i => i.behaviour == b && (method == null || i.method == method));
		}

		// Each due invoke runs once a frame, earliest first; a repeating one is due again after its rate.
		static void RunInvokes()
		{
			foreach (Invocation i in invokes.Where(i => i.due <= Time.time + 1e-5f).OrderBy(i => i.due).ToList())
			{
				if (!invokes.Contains(i)) continue;
				if (i.behaviour.destroyed) { invokes.Remove(i); continue; }
				if (i.rate > 0) i.due += i.rate;
				else invokes.Remove(i);
				Send(i.behaviour, i.method);
			}
		}

		sealed class Routine
		{
			public MonoBehaviour behaviour;
			public IEnumerator steps;
			public float wakeAt;
			public bool endOfFrame;
			public int frame;
		}

		internal static Coroutine StartRoutine(MonoBehaviour b, IEnumerator steps)
		{
			Step(new Routine { behaviour = b, steps = steps });
			return new Coroutine();
		}

		static void Step(Routine r)
		{
			routines.Remove(r);
			if (!r.steps.MoveNext()) return;
			WaitForSeconds wait = r.steps.Current as WaitForSeconds;
			r.wakeAt = Time.time + (wait == null ? 0 : wait.seconds);
			r.endOfFrame = r.steps.Current is WaitForEndOfFrame;
			r.frame = Time.frameCount;
			routines.Add(r);
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (Routine r in routines.ToList())
			{
				if (r.behaviour.destroyed || !r.behaviour.gameObject.activeInHierarchy) routines.Remove(r);
				else if (r.endOfFrame == endOfFrame && (endOfFrame || (r.frame < Time.frameCount && r.wakeAt <= Time.time + 1e-5f))) Step(r);
			}
		}

		// Colliders that overlap send OnTriggerEnter/Exit (where one is a trigger) or OnCollisionEnter
		// to the scripts on both objects. A collider switched off or gone leaves the contact unsaid.
		static void Contacts()
		{
			List<Collider> all = Active().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToList();
			foreach (var pair in contacts.Keys.Where(k => !all.Contains(k.Item1) || !all.Contains(k.Item2)).ToList()) contacts.Remove(pair);
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					Rigidbody body = a.attachedRigidbody;
					if (a.gameObject == b.gameObject || (body != null && body == b.attachedRigidbody)) continue;
					var key = Tuple.Create(a, b);
					bool touching = a.Overlaps(b), known = contacts.ContainsKey(key);
					bool trigger = a.isTrigger || b.isTrigger;
					if (touching && !known)
					{
						contacts[key] = trigger;
						if (trigger)
						{
							SendMessage(a.gameObject, "OnTriggerEnter", b);
							SendMessage(b.gameObject, "OnTriggerEnter", a);
						}
						else
						{
							Vector3 point = (a.transform.position + b.transform.position) / 2;
							SendMessage(a.gameObject, "OnCollisionEnter", new Collision(b.gameObject, point));
							SendMessage(b.gameObject, "OnCollisionEnter", new Collision(a.gameObject, point));
						}
					}
					else if (!touching && known)
					{
						contacts.Remove(key);
						if (trigger)
						{
							SendMessage(a.gameObject, "OnTriggerExit", b);
							SendMessage(b.gameObject, "OnTriggerExit", a);
						}
					}
				}
			}
		}

		internal static void QueueDestroy(Object obj)
		{
			if (obj != null && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		static void Destroys()
		{
			while (destroyQueue.Count > 0)
			{
				Object obj = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (obj.destroyed) continue;
				GameObject g = obj as GameObject;
				if (g != null)
				{
					foreach (Transform child in g.transform.Children.ToList()) { destroyQueue.Insert(0, child.gameObject); }
					if (g.transform.Children.Any()) { destroyQueue.Add(g); continue; }
					foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => b.awoken && !b.destroyed).ToList()) Send(b, "OnDestroy");
					g.transform.SetParent(null, false);
					Kill(g);
					scene.Remove(g);
				}
				else
				{
					Component c = (Component)obj;
					if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Send((MonoBehaviour)c, "OnDestroy");
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
			}
		}

		static void Kill(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
		}

		/// <summary>Copies the object, its children and components with their field values; references
		/// into the copied tree point at the copies.</summary>
		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original, null, map);
			copy.name = original.name + "(Clone)";
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
			{
				for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
				{
					bool engine = t.Assembly == typeof(Object).Assembly && t != typeof(MonoBehaviour);
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsDefined(typeof(NonSerializedAttribute), false) || !(engine || f.IsPublic)) continue;
						if (!engine && !(f.FieldType.IsValueType || f.FieldType == typeof(string) || f.FieldType.IsArray || typeof(Object).IsAssignableFrom(f.FieldType))) continue;
						f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
					}
				}
			}
			return copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name) { tag = source.tag, active = source.active };
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.SetParent(parent, false);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localEulerAngles = source.transform.localEulerAngles;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
			{
				Component made = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(made);
				map[c] = made;
			}
			foreach (Transform child in source.transform.Children) CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			Object mapped;
			if (o != null && map.TryGetValue(o, out mapped)) return mapped;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is ICollection) return Activator.CreateInstance(value.GetType(), value);
			return value;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1;
	}

	public static class Screen
	{
		public static int width { get; internal set; }
		public static int height { get; internal set; }
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static int touchCount { get; internal set; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
	}

	public static class Application
	{
		internal static string persistentPath;

		/// <summary>The folder the host gave; created if missing.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (persistentPath == null) throw new InvalidOperationException("The host gave no persistentDataPath.");
				Directory.CreateDirectory(persistentPath);
				return persistentPath;
			}
		}

		/// <summary>The level loads at the end of the frame: every object not kept is destroyed.</summary>
		public static void LoadLevel(string name) { Host.LoadLevel(name); }
		public static void OpenURL(string url) { Host.OpenedURL = url; }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Log.Add(message == null ? "Null" : message.ToString()); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction { }
}
