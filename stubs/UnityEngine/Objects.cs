// Stand-in for Unity's scene objects: Object, GameObject, Component, Transform, Behaviour and
// MonoBehaviour. Components are looked up by type, Start and Update are run by Player.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static void Destroy(Object obj) { Player.Destroy(obj); }
	}

	public class GameObject : Object
	{
		/// <summary>
		/// Tags default to null here, where Unity reports "Untagged".
		/// </summary>
		public string tag;
		bool active = true;
		internal bool destroyed;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Player.scene.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) { active = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour) { Player.behaviours.Add((MonoBehaviour)(object)component); }
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components) { if (c is T) { return c as T; } }
			return null;
		}

		public T GetComponentInChildren<T>() where T : class
		{
			// Searches inactive objects too, unlike Unity's GetComponentInChildren, which by
			// default skips inactive ones.
			T found = GetComponent<T>();
			foreach (Transform child in transform.children)
			{
				if (found != null) { break; }
				found = child.gameObject.GetComponentInChildren<T>();
			}
			return found;
		}

		public static GameObject FindWithTag(string tag)
		{
			return Player.scene.Find(o => o.tag == tag && o.activeInHierarchy && !o.destroyed);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		/// <summary>
		/// A plain stored value that ignores the parent, whereas Unity's position is in world space
		/// and is worked out through the hierarchy.
		/// </summary>
		public Vector3 position { get; set; }

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null) { parentTransform.children.Remove(this); }
				parentTransform = value;
				if (value != null) { value.children.Add(this); }
			}
		}
	}

	public class Behaviour : Component { }

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float resumeTime;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
			Coroutine coroutine = new Coroutine { owner = this, routine = (IEnumerator)method.Invoke(this, args) };
			// As in Unity, the coroutine runs at once up to its first yield.
			if (Player.Step(coroutine)) { Player.coroutines.Add(coroutine); }
			return coroutine;
		}
	}
}
