// Stand-in for Unity's UnityEngine API: Transform (hierarchy, local and world position/rotation/scale)
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition = Vector3.zero;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Vector3 position
		{
			get { return (object)m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// Multiplies local scales down the parent chain, ignoring rotation, which Unity's
		/// lossyScale folds in for rotated parents.
		/// </summary>
		internal Vector3 lossyScale
		{
			get { return (object)m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
			return (object)m_parent == null ? v : m_parent.TransformPoint(v);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = (object)m_parent == null ? p : m_parent.InverseTransformPoint(p);
			v = Quaternion.Inverse(m_localRotation) * (v - m_localPosition);
			return Vector3.Scale(v, Reciprocal(m_localScale));
		}

		static Vector3 Reciprocal(Vector3 s)
		{
			return new Vector3(s.x == 0f ? 0f : 1f / s.x, s.y == 0f ? 0f : 1f / s.y, s.z == 0f ? 0f : 1f / s.z);
		}

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				if (ReferenceEquals(m_parent, value)) return;
				for (Transform t = value; (object)t != null; t = t.m_parent)
					if (ReferenceEquals(t, this)) { Debug.LogError("Cannot parent a transform to itself or a child of it"); return; }
				// Unity keeps the world position, rotation and scale when the parent changes.
				Vector3 worldPos = position;
				Quaternion worldRot = rotation;
				Vector3 worldScale = lossyScale;
				SetParentRaw(value);
				if ((object)value == null)
				{
					m_localPosition = worldPos; m_localRotation = worldRot; m_localScale = worldScale;
				}
				else
				{
					m_localPosition = value.InverseTransformPoint(worldPos);
					m_localRotation = Quaternion.Inverse(value.rotation) * worldRot;
					m_localScale = Vector3.Scale(worldScale, Reciprocal(value.lossyScale));
				}
				Engine.SyncHierarchy(m_gameObject);
			}
		}

		internal void SetParentRaw(Transform value)
		{
			if ((object)m_parent != null) m_parent.m_children.Remove(this);
			m_parent = value;
			if ((object)value != null) value.m_children.Add(this);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.m_parent != null) t = t.m_parent;
				return t;
			}
		}

		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

		// Child (or "a/b" path below this transform) by name, inactive ones included.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.m_children)
					if (c.m_gameObject.m_name == part) { next = c; break; }
				if ((object)next == null) return null;
				t = next;
			}
			return t;
		}

		// Depth first, this object first; active objects only unless includeInactive.
		internal Component FindInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !m_gameObject.activeInHierarchy) return null;
			Component c = m_gameObject.GetComponent(type);
			if ((object)c != null) return c;
			foreach (Transform child in m_children)
			{
				c = child.FindInChildren(type, includeInactive);
				if ((object)c != null) return c;
			}
			return null;
		}
	}
}
