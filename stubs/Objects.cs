// A plain stand-in for the Unity engine, not its code: objects, components, the hierarchy,
// coroutines and the frame loop, as the game's scripts and their host (the example, the tests) use them.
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
		internal bool destroyed;

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		// A destroyed object compares equal to null and reads as false, as in Unity.
		public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return GameObject.Copy((GameObject)original, position, rotation);
		}

		/// <summary>Destroys a GameObject with its children; their coroutines end.</summary>
		public static void Destroy(Object obj)
		{
			GameObject g = (GameObject)obj;
			g.transform.parent = null;
			g.Kill();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
	}

	public sealed class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public Transform transform { get; private set; }
		public bool activeSelf { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			transform = Add(new Transform());
			all.Add(this);
		}

		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>Finds an active object by name.</summary>
		public static GameObject Find(string name) { return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }

		/// <summary>The first activation calls Awake on the components, then on active children.</summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
			Wake();
		}

		void Wake()
		{
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) {
				if (activeInHierarchy && !b.awoken) {
					b.awoken = true;
					b.Call("Awake");
				}
			}
			foreach (Transform t in transform) {
				if (activeInHierarchy && t.gameObject.activeSelf) t.gameObject.Wake();
			}
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = Add(new T());
			Wake();
			return c;
		}

		T Add<T>(T c) where T : Component
		{
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour b) MonoBehaviour.all.Add(b);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		/// <summary>Calls the method of that name, public or not, on each component that has it.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (Component c in components.ToList()) {
				MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m != null) {
					received = true;
					m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
				}
			}
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal void Kill()
		{
			destroyed = true;
			all.Remove(this);
			foreach (Component c in components) c.destroyed = true;
			foreach (Transform t in transform) t.gameObject.Kill();
		}

		/// <summary>
		/// Copies the object with its children and components field by field; a field or array element
		/// that referred to an object inside the original refers to its copy. The copy is active.
		/// </summary>
		internal static GameObject Copy(GameObject original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = original.Clone(null, map);
			copy.name = original.name + "(Clone)";
			object Remap(object v) { return v is Object r && map.ContainsKey(r) ? map[r] : v; }
			foreach (Object o in map.Values) {
				for (Type t = o.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object v = f.GetValue(o);
						if (v is Array a && a.Rank == 1 && typeof(Object).IsAssignableFrom(a.GetType().GetElementType())) {
							Array b = (Array)a.Clone();
							for (int i = 0; i < b.Length; i++) {
								b.SetValue(Remap(b.GetValue(i)), i);
							}
							f.SetValue(o, b);
						} else {
							f.SetValue(o, Remap(v));
						}
					}
				}
			}
			copy.transform.localPosition = position;
			copy.transform.rotation = rotation;
			copy.SetActive(true);
			return copy;
		}

		GameObject Clone(Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(name);
			copy.activeSelf = false;
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			copy.transform.eulerAngles = transform.eulerAngles;
			map[this] = copy;
			map[transform] = copy.transform;
			foreach (Component c in components.Where(c => !(c is Transform))) {
				Component k = (Component)c.ShallowCopy();
				if (k is MonoBehaviour b) b.awoken = false;
				map[c] = copy.Add(k);
			}
			foreach (Transform t in transform) t.gameObject.Clone(copy.transform, map);
			copy.activeSelf = activeSelf;
			return copy;
		}
	}

	public class Transform : Component, IEnumerable
	{
		List<Transform> children = new List<Transform>();
		Transform _parent;
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 eulerAngles { get; set; }

		public Transform parent
		{
			get { return _parent; }
			set {
				if (!ReferenceEquals(_parent, null)) _parent.children.Remove(this);
				_parent = value;
				if (!ReferenceEquals(value, null)) value.children.Add(this);
			}
		}

		/// <summary>The parent's position plus localPosition.</summary>
		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Quaternion rotation
		{
			get { return Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z); }
			set { eulerAngles = value.eulerAngles; }
		}

		public void Rotate(Vector3 eulers) { eulerAngles = eulerAngles + eulers; }

		/// <summary>Follows a path such as "a/b/c" through the children, inactive ones included.</summary>
		public Transform FindChild(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/')) {
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public class MonoBehaviour : Component
	{
		internal static List<MonoBehaviour> all = new List<MonoBehaviour>();
		internal bool awoken;

		internal void Call(string method)
		{
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m != null) m.Invoke(this, null);
		}

		/// <summary>Runs to the first yield now, then goes on after the Updates of later frames.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			var r = new Routine { owner = this, body = routine };
			Routine.all.Add(r);
			r.Step();
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	class Routine
	{
		internal static List<Routine> all = new List<Routine>();
		internal MonoBehaviour owner;
		internal IEnumerator body;
		float until;
		int frame;

		internal void Step()
		{
			if (!body.MoveNext()) {
				all.Remove(this);
				return;
			}
			frame = Time.frameCount;
			until = Time.time + (body.Current is WaitForSeconds w ? w.seconds : 0);
		}

		internal static void RunDue()
		{
			foreach (Routine r in all.ToList()) {
				if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) {
					all.Remove(r);
				} else if (r.frame < Time.frameCount && Time.time >= r.until) {
					r.Step();
				}
			}
		}
	}

	/// <summary>The host's part, which Unity's player plays: frames, key presses, a clean slate.</summary>
	public static class Host
	{
		static List<KeyCode> next = new List<KeyCode>();

		/// <summary>The key reads true from Input.GetKeyDown in the next frame only.</summary>
		public static void Press(KeyCode key) { next.Add(key); }

		/// <summary>
		/// One frame of the given length: Update on every active behaviour (also while Time.timeScale
		/// is 0), then the coroutines that are due.
		/// </summary>
		public static void Frame(float seconds)
		{
			Time.frameCount++;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.down = next;
			next = new List<KeyCode>();
			MonoBehaviour.all.RemoveAll(b => b.destroyed);
			foreach (MonoBehaviour b in MonoBehaviour.all.ToList()) {
				if (!b.destroyed && b.awoken && b.gameObject.activeInHierarchy) b.Call("Update");
			}
			Routine.RunDue();
			Input.down.Clear();
			PlayerPrefs.Save();
		}

		/// <summary>Every object destroyed and the clock, assets and saved-data cache reset, as at a new start.</summary>
		public static void Reset()
		{
			foreach (GameObject g in GameObject.all.ToList()) Object.Destroy(g);
			MonoBehaviour.all.Clear();
			Routine.all.Clear();
			Resources.assets.Clear();
			PlayerPrefs.Save();
			PlayerPrefs.prefs = null;
			Time.time = 0;
			Time.timeScale = 1;
			next.Clear();
		}

		/// <summary>The live objects, in the order they were made.</summary>
		public static IEnumerable<GameObject> Objects { get { return GameObject.all.ToList(); } }
	}
}
