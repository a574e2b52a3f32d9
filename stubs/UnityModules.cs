// Stand-in for Unity's rendering, physics, animation, navigation and event modules (UnityEngine,
// UnityEngine.AI, UnityEngine.Events). Plain: nothing is drawn, bodies have no gravity or contacts,
// colliders overlap as boxes, and an agent walks straight to its destination.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Shader : Object {
		static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		/// <summary>
		/// Any name gives a shader, made and cached on first request; Unity returns null when no
		/// shader has the name.
		/// </summary>
		public static Shader Find(string name) {
			if(!shaders.ContainsKey(name)) {
				shaders[name] = new Shader { name = name };
			}
			return shaders[name];
		}
	}

	public class Material : Object {
		public Shader shader;
		public Color color;
		Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) {
			shader = source.shader;
			color = source.color;
			properties = new Dictionary<string, object>(source.properties);
		}

		public void SetFloat(string name, float value) { properties[name] = value; }
		public float GetFloat(string name) { return properties.ContainsKey(name) ? (float)properties[name] : 0; }
		public void SetColor(string name, Color value) { properties[name] = value; }
		public void SetTexture(string name, Texture value) { properties[name] = value; }
	}

	public class Texture : Object { }

	public class RenderTexture : Texture {
		public Material drawnWith;
	}

	public class Sprite : Object { }

	public static class Graphics {
		/// <summary>
		/// Draws nothing: it only records the material on dest and ignores source, whereas Unity
		/// renders source into dest.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat = null) { dest.drawnWith = mat; }
	}

	public class Renderer : Component {
		public Material sharedMaterial;
		Material instance;
		public bool isVisible { get; internal set; }
		// The first use makes this renderer's own copy of the shared material.
		public Material material {
			get {
				if(instance == null) {
					instance = new Material(sharedMaterial);
				}
				return instance;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Projector : Behaviour {
		public Material material;
	}

	// Looks down at about 45 degrees toward +z: the screen centre shows the ground at the camera's x
	// and its z plus its height, and the screen height spans 1.6 times its height.
	public class Camera : Behaviour {
		/// <summary>
		/// Takes the first enabled camera, whatever its tag; Unity picks the enabled camera tagged
		/// MainCamera.
		/// </summary>
		public static Camera main { get { return Engine.Live<Camera>().FirstOrDefault(c => c.enabled); } }
		/// <summary>
		/// Ignores the transform's rotation and any field of view; Unity projects through the
		/// camera's real view.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 c = transform.position;
			float k = Screen.height / (1.6f * c.y);
			return new Vector3(Screen.width / 2 + (position.x - c.x) * k, Screen.height / 2 + (position.z - c.z - c.y) * k, c.y - position.y);
		}
	}

	public enum TextAnchor { UpperLeft }

	public class GUIStyleState {
		public Color textColor;
	}

	public class GUIStyle {
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI {
		// The texts labelled in the last frame, for the host to read.
		public static List<string> labels = new List<string>();
		public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }
	}

	public class Animator : Behaviour {
		Dictionary<string, float> parameters = new Dictionary<string, float>();
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { return (int)GetFloat(name); }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return parameters.ContainsKey(name) ? parameters[name] : 0; }
	}

	public struct LayerMask {
		static Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };
		/// <summary>
		/// A name not yet known is given the next number and kept; Unity returns -1 for an
		/// undefined layer.
		/// </summary>
		public static int NameToLayer(string layerName) {
			if(!layers.ContainsKey(layerName)) {
				layers[layerName] = layers.Count;
			}
			return layers[layerName];
		}
		public static int GetMask(params string[] layerNames) { return layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n)); }
	}

	public class Collider : Component {
		public bool isTrigger;
		public bool enabled = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position + Vector3.Scale(s, center), Vector3.Scale(s, size));
			}
		}
	}

	public class SphereCollider : Collider {
		public float radius = 0.5f;
		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				float d = 2 * radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z));
				return new Bounds(transform.position, new Vector3(d, d, d));
			}
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public float drag, angularDrag = 0.05f;
		/// <summary>
		/// Mass and force mode are ignored, so the force acts as on a body of mass 1; Unity divides
		/// by mass.
		/// </summary>
		public void AddForce(Vector3 force) { velocity = velocity + force * Time.deltaTime; }
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public static class Physics {
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> Colliders() { return Engine.Live<Collider>().Where(c => c.enabled).ToList(); }

		// Every collider whose world box, widened by the radius, the ray meets.
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask) {
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach(Collider c in Colliders().Where(c => (layerMask >> c.gameObject.layer & 1) != 0)) {
				Bounds b = c.bounds;
				float near = 0, far = maxDistance;
				for(int i = 0; i < 3; i++) {
					float t1 = (b.min[i] - radius - origin[i]) / direction[i], t2 = (b.max[i] + radius - origin[i]) / direction[i];
					near = Mathf.Max(near, Mathf.Min(t1, t2));
					far = Mathf.Min(far, Mathf.Max(t1, t2));
				}
				if(near <= far) {
					hits.Add(new RaycastHit { collider = c });
				}
			}
			return hits.ToArray();
		}

		// Moves the bodies, then sends the trigger messages of the pairs that overlap; colliders under one root never pair.
		internal static void Step(float deltaTime) {
			foreach(Rigidbody rb in Engine.Live<Rigidbody>()) {
				rb.transform.position = rb.transform.position + rb.velocity * deltaTime;
				rb.velocity = rb.velocity * Mathf.Clamp01(1 - rb.drag * deltaTime);
			}
			List<Collider> cols = Colliders();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for(int i = 0; i < cols.Count; i++) {
				for(int j = i + 1; j < cols.Count; j++) {
					Collider a = cols[i], b = cols[j];
					if((a.isTrigger || b.isTrigger) && a.transform.root != b.transform.root && a.bounds.Intersects(b.bounds)) {
						now.Add((a, b));
					}
				}
			}
			foreach((Collider, Collider) p in touching.Where(p => !now.Contains(p))) {
				Pair(p, "OnTriggerExit");
			}
			foreach((Collider, Collider) p in now) {
				Pair(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			}
			touching = now;
		}

		static void Pair((Collider a, Collider b) p, string message) {
			if(p.a != null && p.b != null) {
				Engine.Send(p.a.gameObject, message, p.b);
				Engine.Send(p.b.gameObject, message, p.a);
			}
		}
	}
}

namespace UnityEngine.AI {
	// Walks straight toward its destination at its speed unless stopped.
	public class NavMeshAgent : Behaviour {
		public Vector3 destination, velocity;
		public float speed = 3.5f;
		public bool isStopped, pathPending, autoBraking = true;
		public float remainingDistance { get { return Vector3.Distance(transform.position, destination); } }

		void Update() {
			Vector3 from = transform.position;
			if(!isStopped) {
				transform.position = Vector3.MoveTowards(from, destination, speed * Time.deltaTime);
			}
			velocity = (transform.position - from) / Time.deltaTime;
		}
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { listeners.ToList().ForEach(l => l()); }
	}
}
