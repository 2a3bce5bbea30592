// Stand-in for Unity 4's engine (UnityEngine), which can't be had here: the objects, components and scene.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;
		static List<Object> doomed = new List<Object>();

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be cloned here; Unity also takes a component and clones its
			// GameObject.
			GameObject clone = ((GameObject)original).Clone(null);
			clone.transform.position = position;
			clone.Awaken();
			return clone;
		}

		public static void Destroy(Object obj) { doomed.Add(obj); }

		public static T[] FindObjectsOfType<T>() where T : Component
		{
			return GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}

		/// <summary>
		/// A destroyed component is only flagged here and stays in its GameObject's list, so
		/// GetComponent can still return it, unlike Unity, which removes it.
		/// </summary>
		internal virtual void DestroyNow() { destroyed = true; }

		internal static void DestroyDoomed()
		{
			foreach (Object o in doomed.ToArray()) o.DestroyNow();
			doomed.Clear();
		}
	}

	public sealed class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public bool activeSelf { get; private set; }
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		public bool activeInHierarchy { get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

		public void SetActive(bool value)
		{
			activeSelf = value;
			Awaken();
		}

		public static GameObject FindWithTag(string tag) { return scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }

		internal void Awaken()
		{
			if (!activeInHierarchy) return;
			foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray())
				if (!m.awoken) { m.awoken = true; m.Send("Awake"); }
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Awaken();
		}

		internal void Send(string message, object argument)
		{
			if (activeInHierarchy)
				foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray()) m.Send(message, argument);
		}

		internal GameObject Clone(Transform parent)
		{
			GameObject clone = new GameObject(name) { tag = tag, activeSelf = activeSelf };
			clone.transform.parent = parent;
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localScale = transform.localScale;
			clone.transform.eulerAngles = transform.eulerAngles;
			foreach (Component c in components.Skip(1)) clone.components.Add(c.Copy(clone));
			foreach (Transform child in transform.children) child.gameObject.Clone(clone.transform);
			return clone;
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			base.DestroyNow();
			foreach (Component c in components) c.destroyed = true;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
			transform.parent = null;
			scene.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public new string name { get { return gameObject.name; } }
		public string tag { get { return gameObject.tag; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		// a [Serializable] plain-class field is copied for the clone, not shared
		internal Component Copy(GameObject owner)
		{
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance);
			foreach (FieldInfo f in GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
				if (f.FieldType.IsClass && f.FieldType.IsSerializable && f.FieldType.Assembly != typeof(object).Assembly
					&& !typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(this) != null)
					f.SetValue(copy, clone.Invoke(f.GetValue(this), null));
			return copy;
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;

		internal void Send(string message, params object[] arguments)
		{
			// Only public methods are found here, while Unity also calls private Start, Update and
			// message methods.
			MethodInfo method = GetType().GetMethod(message);
			if (method != null) method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition, eulerAngles, localScale = new Vector3(1, 1, 1);
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			// Parent rotation and scale are ignored here: world position is the parent's plus the
			// local offset, unlike Unity.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = world;
			}
		}

		/// <summary>
		/// Looks only at direct children by exact name; Unity also takes a path such as a/b.
		/// </summary>
		public Transform Find(string name) { return children.FirstOrDefault(t => t.name == name); }
		public void Rotate(Vector3 angles) { eulerAngles = eulerAngles + angles; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
		/// <summary>
		/// The same object as material here, while Unity's material gives a per-renderer copy.
		/// </summary>
		public Material sharedMaterial { get { return material; } }
	}

	public class Collider : Component { public bool isTrigger; }
	public class Light : Component { public float intensity = 1, range = 10; }
	public class GUIText : Component { public string text; }
	public class Material : Object { }
	public class Font : Object { }
	public class Texture2D : Object { }

	public class Camera : Component
	{
		public static Camera main { get { GameObject g = GameObject.FindWithTag("MainCamera"); return g == null ? null : g.GetComponent<Camera>(); } }

		// looks straight down on x/z, seeing 12 units from the bottom of the screen to the top
		public Vector3 WorldToScreenPoint(Vector3 point)
		{
			Vector3 eye = transform.position;
			float pixels = Screen.height / 12f;
			return new Vector3(Screen.width / 2 + (point.x - eye.x) * pixels, Screen.height / 2 + (point.z - eye.z) * pixels, eye.y - point.y);
		}
	}
}
