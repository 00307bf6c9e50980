// Stand-in for the Unity engine (not the real engine): the built-in components the scripts use.
// No rendering, no sound and no physics forces: each keeps the state that the scripts set and read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezePosition = 14,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	/// <summary>A body of mass 1 without gravity: the engine moves it by its velocity each frame unless it is kinematic.</summary>
	public sealed class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			velocity += mode == ForceMode.Force || mode == ForceMode.Acceleration ? force * Time.deltaTime : force;
		}

		/// <summary>Pushes away from the position, fading to nothing at the radius.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 away = transform.position - explosionPosition;
			float distance = away.magnitude;
			if (distance > explosionRadius) return;
			// A radius of zero gives no push here, whereas Unity then applies the full force at
			// any distance.
			AddForce(away.normalized * explosionForce * (1 - distance / explosionRadius));
		}
	}

	/// <summary>A collider of its own shape: a sphere or a box.</summary>
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					if (t.GetComponent<Rigidbody>() != null) return t.GetComponent<Rigidbody>();
				}
				return null;
			}
		}

		internal abstract Vector3 ClosestPoint(Vector3 point);

		internal bool Overlaps(Collider other)
		{
			SphereCollider sphere = this as SphereCollider ?? other as SphereCollider;
			if (sphere != null)
			{
				Collider rest = sphere == this ? other : this;
				return Vector3.Distance(rest.ClosestPoint(sphere.transform.position), sphere.transform.position) < sphere.worldRadius;
			}
			BoxCollider a = (BoxCollider)this, b = (BoxCollider)other;
			Vector3 d = a.transform.position - b.transform.position, reach = a.halfSize + b.halfSize;
			return Math.Abs(d.x) < reach.x && Math.Abs(d.y) < reach.y && Math.Abs(d.z) < reach.z;
		}
	}

	public sealed class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal float worldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
		}

		internal override Vector3 ClosestPoint(Vector3 point)
		{
			Vector3 d = point - transform.position;
			return transform.position + d.normalized * Math.Min(worldRadius, d.magnitude);
		}
	}

	/// <summary>A box along the world axes.</summary>
	public sealed class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal Vector3 halfSize
		{
			get { Vector3 s = Vector3.Scale(transform.lossyScale, size) / 2; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); }
		}

		internal override Vector3 ClosestPoint(Vector3 point)
		{
			Vector3 c = transform.position, h = halfSize;
			return new Vector3(Mathf.Clamp(point.x, c.x - h.x, c.x + h.x), Mathf.Clamp(point.y, c.y - h.y, c.y + h.y), Mathf.Clamp(point.z, c.z - h.z, c.z + h.z));
		}
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public sealed class Collision
	{
		public readonly GameObject gameObject;
		public readonly ContactPoint[] contacts;

		internal Collision(GameObject other, Vector3 point)
		{
			gameObject = other;
			contacts = new[] { new ContactPoint { point = point } };
		}
	}

	public static class Physics
	{
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Host.scene.Where(g => g.live && g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>())
				.Where(c => c.enabled && !c.destroyed && Vector3.Distance(c.ClosestPoint(position), position) < radius).ToArray();
		}
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public sealed class AnimationCurve
	{
		readonly List<Vector2> keys = new List<Vector2>();

		public int AddKey(float time, float value)
		{
			keys.Add(new Vector2(time, value));
			return keys.Count - 1;
		}

		internal float lastTime { get { return keys.Count == 0 ? 0 : keys.Max(k => k.x); } }
	}

	/// <summary>A clip is a length and its events; the host gives the length, curves lengthen it.</summary>
	public sealed class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		public float length { get; set; }
		public WrapMode wrapMode;

		public void AddEvent(AnimationEvent evt) { events.Add(evt); }

		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			// Only the clip's length changes here. In Unity, the curve also drives the named
			// property while the clip plays.
			length = Math.Max(length, curve.lastTime);
		}
	}

	/// <summary>Plays clips by name: a clip that does not loop plays for its length, and its events
	/// are sent as messages to the object as the playing clip passes their time.</summary>
	public sealed class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		string current;
		float time;
		bool playing;
		public bool animatePhysics;
		public AnimationClip clip;

		public void AddClip(AnimationClip newClip, string newName)
		{
			newClip.name = newName;
			clips[newName] = newClip;
			if (clip == null) clip = newClip;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationClip found;
			return clips.TryGetValue(name, out found) ? found : null;
		}

		public bool Play() { return clip != null && Play(clip.name); }

		/// <summary>A clip already playing goes on from where it is, as in Unity.</summary>
		public bool Play(string animation)
		{
			if (!clips.ContainsKey(animation)) return false;
			if (!playing || current != animation) time = 0;
			current = animation;
			playing = true;
			return true;
		}

		/// <summary>
		/// This switches at once, with no blend. Unity fades the clip in over 0.3 seconds by
		/// default while it fades the others out.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void Stop() { playing = false; }
		public bool IsPlaying(string name) { return playing && current == name; }
		public bool isPlaying { get { return playing; } }

		internal void Advance(float deltaTime)
		{
			if (!playing) return;
			AnimationClip c = clips[current];
			float before = time;
			time += deltaTime;
			bool loop = c.wrapMode == WrapMode.Loop;
			for (float start = 0; start <= time && c.length > 0; start += c.length)
			{
				foreach (AnimationEvent e in c.events.Where(e => start + e.time > before && start + e.time <= time).ToList())
				{
					Host.SendMessage(gameObject, e.functionName);
				}
				if (!loop) break;
			}
			if (!loop && time >= c.length && current == c.name) playing = false;
		}
	}

	public sealed class AudioClip : Object { }

	/// <summary>Keeps its clip and state; each Play is kept in Host.Played.</summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			playing = true;
			Host.Played.Add(clip);
		}

		public void Pause() { playing = false; }
		public void Stop() { playing = false; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1)
		{
			// This only records the clip. Unity makes a temporary object with an AudioSource at
			// the position, plays the clip and destroys the object when the clip ends.
			Host.Played.Add(clip);
		}
	}

	public sealed class Camera : Behaviour
	{
		/// <summary>The camera on the object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				GameObject g = GameObject.FindGameObjectWithTag("MainCamera");
				return g == null ? null : g.GetComponent<Camera>();
			}
		}
	}

	public sealed class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}

	public sealed class Material : Object
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 o; return offsets.TryGetValue(propertyName, out o) ? o : Vector2.zero; }
	}

	public class Renderer : Component
	{
		[NonSerialized] Material own;
		/// <summary>Whether a camera sees it; the host sets it.</summary>
		public bool isVisible = true;
		public Material material { get { return own ?? (own = new Material()); } set { own = value; } }
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// Here nothing is copied and Apply uploads nothing. Unity's ReadPixels copies that screen
		/// rectangle into the texture, and Apply sends the changes to the graphics card.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}

	public sealed class Font : Object { }

	public sealed class GUIStyle
	{
		public Font font;
	}

	public sealed class GUISkin : Object
	{
		readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s;
			// An unknown name makes and keeps a new empty style here. Unity logs a warning and
			// returns its error style.
			if (!styles.TryGetValue(styleName, out s)) styles[styleName] = s = new GUIStyle();
			return s;
		}
	}

	public sealed class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	/// <summary>Keeps what is drawn in Host.Drawn; a button is pressed in the frame the host clicks inside it.</summary>
	public static class GUI
	{
		public static void DrawTexture(Rect position, Texture image) { Host.Drawn.Add(new Drawn { rect = position, texture = image }); }
		public static void Label(Rect position, string text, GUIStyle style) { Host.Drawn.Add(new Drawn { rect = position, text = text }); }

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Label(position, text, style);
			return Host.click.HasValue && position.Contains(Host.click.Value);
		}

		public static bool Button(Rect position, string text) { return Button(position, text, null); }
	}
}
