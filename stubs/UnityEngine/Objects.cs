// Stand-in for the Unity engine's object model: Object with its fake null, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, and the plain components and assets that the game touches.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal virtual bool alive { get { return !destroyed; } }

		/// <summary>A destroyed object compares equal to null, as in Unity.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || !a.alive;
			bool bNull = ReferenceEquals(b, null) || !b.alive;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && o.alive; }

		public override bool Equals(object o) { return o is Object other ? this == other : (o == null && !alive); }

		public override int GetHashCode() { return base.GetHashCode(); }

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

		/// <summary>Takes effect at the end of the frame, with the children of a GameObject.</summary>
		public static void Destroy(Object obj) { if (obj) Engine.QueueDestroy(obj); }

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj is Component c ? c.gameObject : obj as GameObject;
			if (go) go.transform.root.gameObject.keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c) && c.alive) found.Add(c);
				}
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original) { return Engine.Instantiate(original); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool keep;
		internal bool prefab;
		readonly Transform ownTransform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = new Transform();
			ownTransform.owner = this;
			components.Add(ownTransform);
			Engine.Register(this);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = ownTransform.parent;
				return active && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		public Animation animation { get { return GetComponent<Animation>(); } }

		/// <summary>Activation runs Awake on components that have not had it; deactivation stops coroutines.</summary>
		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Engine.ActiveChanged(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.owner = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T found && c.alive) return found;
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && c.alive) return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (c is T t && c.alive) found.Add(t);
			}
			return found.ToArray();
		}

		/// <summary>Active objects only, as in Unity; prefabs are never found.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				// The name is compared whole in this stub, so a name with slashes never matches a
				// child; Unity's Find reads slashes as a path through the hierarchy.
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, value, true, options); }
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public Animation animation { get { return owner.animation; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		internal override bool alive { get { return !destroyed && owner != null && !owner.destroyed; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }

		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, 0f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvokes(this); }
		public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 euler;

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;

		/// <summary>Read back in [0,360) on each axis, as Unity does through its rotation.</summary>
		public Vector3 localEulerAngles
		{
			get { return new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z)); }
			set { euler = value; }
		}

		static float Wrap(float angle)
		{
			float a = angle % 360f;
			return a < 0f ? a + 360f : a;
		}

		public Transform parent
		{
			get { return parentTransform; }
			// Reparenting keeps localPosition and localScale unchanged in this stub, so the world
			// position moves with the new parent; Unity's parent setter keeps the world position
			// and changes the local values instead.
			set
			{
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
			}
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		/// <summary>The world position through the parents' positions and scales (no rotation).</summary>
		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition); }
		}

		internal Vector3 lossyScale
		{
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		/// <summary>A direct child by name, inactive ones included.</summary>
		public Transform FindChild(string childName)
		{
			foreach (Transform child in children)
			{
				if (child.alive && child.name == childName) return child;
			}
			return null;
		}

		public IEnumerator GetEnumerator()
		{
			return children.FindAll(c => c.alive).GetEnumerator();
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
	}

	/// <summary>Clips are art and are missing: the component only records what it was asked to play.</summary>
	public class Animation : Behaviour
	{
		public string clip;

		/// <summary>
		/// This always returns true and records the name, even one that no clip has; Unity returns
		/// false when the component has no animation of that name.
		/// </summary>
		public bool Play(string animation)
		{
			clip = animation;
			return true;
		}

		/// <summary>
		/// This stub's Stop does nothing, and clip keeps the last name played; Unity's Stop ends
		/// every animation that this component is playing.
		/// </summary>
		public void Stop()
		{
		}
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
	}

	/// <summary>A blank, named placeholder: the art is missing.</summary>
	public class Texture : Object
	{
	}

	/// <summary>A named placeholder: the sound files are missing.</summary>
	public class AudioClip : Object
	{
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; private set; }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal double resumeTime;
		internal int resumeFrame;
		internal bool done;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
