// Stand-in for Unity's UnityEngine API: Component and Behaviour (component access, shortcuts, enabled)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return (object)m_gameObject == null ? null : m_gameObject.m_transform; } }

		internal override string GetName() { return (object)m_gameObject == null ? m_name : m_gameObject.m_name; }
		internal override void SetName(string value) { if ((object)m_gameObject != null) m_gameObject.m_name = value; else m_name = value; }

		public string tag
		{
			get { return m_gameObject.tag; }
			set { m_gameObject.tag = value; }
		}

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }

		public Component GetComponentInChildren(Type t) { return transform.FindInChildren(t, false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			foreach (GameObject go in Engine.Subtree(m_gameObject))
			{
				if (!includeInactive && !go.activeInHierarchy) continue;
				foreach (Component c in go.m_components)
					if (!c.m_destroyed && c is T) list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, value, options); }

		// Engine hooks for built-in components (no game logic): run when the component wakes / after it was cloned.
		internal virtual void EngineAwake() { }
		internal virtual void AfterClone() { }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			// Setting this on a destroyed component only stores the flag in this stub. Unity
			// throws a MissingReferenceException.
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (!m_destroyed && (object)m_gameObject != null) Engine.SyncComponent(this);
			}
		}
	}
}
