// Stand-in for the Unity engine: the object hierarchy (objects, components, transforms) and the
// cloning that Instantiate does. Headless: nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {

	public class Object {
		[NonSerialized] internal bool destroyed;
		[NonSerialized] private string objectName;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		// A destroyed object equals null, as in Unity.
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		/// <summary>
		/// In this stub Equals is bare reference identity, so a destroyed object is not
		/// Equals(null), unlike Unity, whose Equals applies the same null rule as ==.
		/// </summary>
		public override bool Equals(object other) {
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode() {
			return RuntimeHelpers.GetHashCode(this);
		}

		// Clones a GameObject with its hierarchy; references into the original point at the clones.
		public static Object Instantiate(Object original) {
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree((GameObject)original, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map);
			clone.name = original.name + "(Clone)";
			Player.Wake(clone);
			return clone;
		}

		private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			var clone = new GameObject(source.name, source.transform.GetType());
			clone.active = source.activeSelf;
			if (parent != null)
				clone.transform.parent = parent;
			map[source] = clone;
			map[source.transform] = clone.transform;
			foreach (Component component in source.components.Skip(1))
				map[component] = clone.AddComponent(component.GetType());
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, clone.transform, map);
			return clone;
		}

		private static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
			for (Type type = from.GetType(); type != typeof(Object) && type != typeof(object); type = type.BaseType)
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!field.IsDefined(typeof(NonSerializedAttribute), false))
						field.SetValue(to, Remap(field.GetValue(from), map));
		}

		private static object Remap(object value, Dictionary<Object, Object> map) {
			Object clone;
			if (value is Object original)
				return map.TryGetValue(original, out clone) ? clone : value;
			if (value is Delegate call)
				return call.Target is Object target && map.TryGetValue(target, out clone) ? Delegate.CreateDelegate(call.GetType(), clone, call.Method) : value;
			if (value is Array array) {
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IDictionary)
				return Activator.CreateInstance(value.GetType(), value);
			if (value is IList list) {
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(Remap(item, map));
				return copy;
			}
			if (value != null && !value.GetType().IsValueType && value.GetType().Assembly == typeof(Object).Assembly) {
				object copy = RuntimeHelpers.GetUninitializedObject(value.GetType());
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}

		// Deferred to the end of the frame; a GameObject takes its children with it.
		public static void Destroy(Object obj) {
			Player.destroyQueue.Add(obj);
		}

		public static T FindObjectOfType<T>() where T : Object {
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type) {
			return Player.Active().FirstOrDefault(type.IsInstanceOfType);
		}

		/// <summary>
		/// Any object's root is kept here, unlike Unity, which keeps only root objects and warns
		/// for a child.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) {
			Transform root = target is Component component ? component.transform : ((GameObject)target).transform;
			while (root.parent != null)
				root = root.parent;
			Player.kept.Add(root.gameObject);
		}
	}

	public sealed class GameObject : Object {
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool active = true;

		public GameObject(string name, params Type[] components) {
			this.name = name;
			Type transformType = components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform);
			AddComponent(transformType);
			foreach (Type type in components)
				if (type != transformType)
					AddComponent(type);
			Player.roots.Add(this);
		}

		public Transform transform {
			get { return (Transform)components[0]; }
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// No OnEnable or OnDisable is sent in this stub, unlike Unity; turning an object on only
		/// runs Awake for scripts not yet woken.
		/// </summary>
		public void SetActive(bool value) {
			if (active == value)
				return;
			active = value;
			if (value)
				Player.Wake(this);
		}

		public Component AddComponent(Type type) {
			var component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T>() {
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		// Self first, then depth first; inactive objects are skipped.
		public T[] GetComponentsInChildren<T>() {
			var found = new List<T>();
			if (activeInHierarchy)
				Collect(this, found);
			return found.ToArray();
		}

		private static void Collect<T>(GameObject gameObject, List<T> found) {
			found.AddRange(gameObject.components.OfType<T>());
			foreach (Transform child in gameObject.transform.children)
				if (child.gameObject.activeSelf)
					Collect(child.gameObject, found);
		}

		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				T component = t.gameObject.GetComponent<T>();
				if (component != null)
					return component;
			}
			return default(T);
		}

		// Calls the named method on every MonoBehaviour of this object that has one.
		public void SendMessage(string methodName) {
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
				Player.Call(behaviour, methodName);
		}
	}

	public class Component : Object {
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject {
			get { return owner; }
			internal set { owner = value; }
		}

		public Transform transform {
			get { return owner.transform; }
		}

		public override string name {
			get { return owner.name; }
			set { owner.name = value; }
		}

		public T GetComponent<T>() {
			return owner.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() {
			return owner.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() {
			return owner.GetComponentsInChildren<T>();
		}

		public T GetComponentInParent<T>() {
			return owner.GetComponentInParent<T>();
		}
	}

	public class Behaviour : Component {
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool awoken, started;

		public void StartCoroutine(IEnumerator routine) {
			Player.StartCoroutine(this, routine);
		}

		public void StartCoroutine(string methodName) {
			StartCoroutine((IEnumerator)Player.Call(this, methodName));
		}
	}

	public class Transform : Component {
		[NonSerialized] private Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return parentTransform; }
			set {
				if ((object)parentTransform != null)
					parentTransform.children.Remove(this);
				else
					Player.roots.Remove(gameObject);
				parentTransform = value;
				if ((object)value != null)
					value.children.Add(this);
				else
					Player.roots.Add(gameObject);
			}
		}
	}

	public class RectTransform : Transform {
		public Vector2 offsetMin, offsetMax;
	}

	public class Canvas : Behaviour {
	}
}
