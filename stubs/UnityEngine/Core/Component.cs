// Stands in for the Unity engine's UnityEngine.Component and UnityEngine.Behaviour.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject?.m_Transform; } }

		internal override string GetName() { return m_GameObject is not null ? m_GameObject.m_Name : m_Name; }
		internal override void SetName(string value) { if (m_GameObject is not null) m_GameObject.m_Name = value; else m_Name = value; }

		/// <summary>
		/// An undefined tag just gives false here; Unity also logs an error for it.
		/// </summary>
		public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(false); }
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool m_Enabled = true;

		// Turning a script on or off raises OnEnable / OnDisable when its object is active.
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb) Lifecycle.EnabledChanged(mb);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && m_GameObject is not null && m_GameObject.activeInHierarchy; }
		}
	}
}
