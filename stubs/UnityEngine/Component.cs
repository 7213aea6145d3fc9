// Stand-in for UnityEngine.Component and UnityEngine.Behaviour: the link to the GameObject, the
// component queries that forward to it, and Behaviour.enabled (OnEnable/OnDisable on change).
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Setting Behaviour.enabled acts only when the value changes, and Engine.Enable then calls
    /// Awake or OnEnable only for a live object that is active in the hierarchy.
    /// </summary>
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;

        public string tag
        {
            get => m_GameObject.tag;
            set => m_GameObject.tag = value;
        }

        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool awoken;
        internal bool enableCalled;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (value) Engine.Enable(this);
                else Engine.Disable(this);
            }
        }
    }
}
