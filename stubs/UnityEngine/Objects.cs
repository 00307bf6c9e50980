// Stand-in for the Unity engine (not the real engine): objects, game objects, components,
// behaviours and transforms, with Unity's rules for null, destroy and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public int GetInstanceID() { return id; }

		// A destroyed object compares equal to null and converts to false, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		/// <summary>
		/// A destroyed object is not Equal to null here, unlike Unity, whose Equals treats it as
		/// null just as == does.
		/// </summary>
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return id; }
		/// <summary>
		/// Gives the bare name, unlike Unity, which adds the type in parentheses after it.
		/// </summary>
		public override string ToString() { return name; }

		/// <summary>Destroyed at the end of the frame, with OnDestroy.</summary>
		public static void Destroy(Object obj) { Host.QueueDestroy(obj); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Host.Clone(ToGameObject(original));
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Host.AwakeTree(copy);
			return copy;
		}

		public static Object Instantiate(Object original)
		{
			GameObject copy = Host.Clone(ToGameObject(original));
			Host.AwakeTree(copy);
			return copy;
		}

		static GameObject ToGameObject(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			// A component passed as the original throws InvalidCastException here, unlike Unity,
			// which copies its game object and returns the copied component.
			return (GameObject)original;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.keep = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		readonly Transform tr;
		internal bool prefab, keep;

		public string tag { get; set; }
		public bool active { get; set; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }
		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }

		/// <summary>Live: in the scene, neither a prefab nor under one, and not destroyed.</summary>
		internal bool live { get { return !destroyed && !tr.root.gameObject.prefab; } }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			tag = "Untagged";
			active = true;
			tr = new Transform();
			Attach(tr);
			Host.scene.Add(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className)
		{
			Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className) ?? a.GetType("UnityEngine." + className))
				.FirstOrDefault(x => x != null && typeof(Component).IsAssignableFrom(x));
			return t == null ? null : AddComponent(t);
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			// Awake runs even when the object is inactive, and OnEnable is never sent; Unity waits
			// for the object to be active before Awake and sends OnEnable.
			if (live && c is MonoBehaviour) Host.Awake((MonoBehaviour)c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T GetComponentInChildren<T>() where T : Component
		{
			// Inactive objects are searched too here, unlike Unity, which by default skips them.
			T found = GetComponent<T>();
			for (int i = 0; found == null && i < tr.childCount; i++) found = tr.GetChild(i).gameObject.GetComponentInChildren<T>();
			return found;
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		static IEnumerable<GameObject> Findable()
		{
			return Host.scene.Where(g => g.live && g.activeInHierarchy);
		}

		public static GameObject Find(string name) { return Findable().FirstOrDefault(g => g.name == name); }
		/// <summary>
		/// A tag that no object has gives null here, and so does one that is not defined, unlike
		/// Unity, which throws for an undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return Findable().FirstOrDefault(g => g.tag == tag); }
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		public override string name { get { return go == null ? base.name : go.name; } set { if (go == null) base.name = value; else go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }

		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Collider collider { get { return go.collider; } }
		public Renderer renderer { get { return go.renderer; } }
		public Animation animation { get { return go.animation; } }
		public AudioSource audio { get { return go.audio; } }
		public GUITexture guiTexture { get { return go.guiTexture; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting enabled sends neither OnEnable nor OnDisable here, unlike Unity.
		/// </summary>
		internal bool isEnabled = true;
		/// <summary>A disabled behaviour gets no Update; messages, invokes and coroutines still run.</summary>
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time, -1); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Host.CancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { Host.CancelInvokes(this, methodName); }
		public bool IsInvoking(string methodName) { return Host.invokes.Any(i => i.behaviour == this && i.method == methodName); }

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine((IEnumerator)Host.Method(GetType(), methodName, 0).Invoke(this, null));
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartRoutine(this, routine); }
	}

	public sealed class Transform : Component
	{
		Vector3 localPos, localEuler, scale = Vector3.one;
		Transform parentTr;
		readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 localEulerAngles { get { return localEuler; } set { localEuler = Mathf.Repeat360(value); } }
		public Quaternion localRotation { get { return Quaternion.Euler(localEuler); } set { localEuler = value.eulerAngles; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }

		public Vector3 position
		{
			get { return parentTr == null ? localPos : parentTr.TransformPoint(localPos); }
			set { localPos = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTr == null ? localRotation : parentTr.rotation * localRotation; }
			set { localRotation = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return parentTr == null ? localEuler : rotation.eulerAngles; }
			set { if (parentTr == null) localEulerAngles = value; else rotation = Quaternion.Euler(value); }
		}

		/// <summary>Setting the parent keeps the world position and rotation, as in Unity.</summary>
		public Transform parent
		{
			get { return parentTr; }
			set
			{
				// Only position and rotation are kept; the local scale stays as it was, whereas
				// Unity also changes it to keep the world scale.
				Vector3 p = position;
				Quaternion r = rotation;
				SetParent(value, false);
				position = p;
				rotation = r;
			}
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (worldPositionStays) { parent = newParent; return; }
			if (parentTr != null) parentTr.children.Remove(this);
			parentTr = newParent;
			if (newParent != null) newParent.children.Add(this);
		}

		public Transform root { get { return parentTr == null ? this : parentTr.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = localRotation * Vector3.Scale(scale, p) + localPos;
			return parentTr == null ? q : parentTr.TransformPoint(q);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = Quaternion.Inverse(localRotation) * ((parentTr == null ? p : parentTr.InverseTransformPoint(p)) - localPos);
			return new Vector3(Divide(q.x, scale.x), Divide(q.y, scale.y), Divide(q.z, scale.z));
		}

		static float Divide(float a, float b) { return b == 0 ? 0 : a / b; }

		internal Vector3 lossyScale { get { return parentTr == null ? scale : Vector3.Scale(parentTr.lossyScale, scale); } }
		internal IEnumerable<Transform> Children { get { return children; } }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
