// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour: a part of a GameObject; Behaviour adds
// enabled (OnEnable/OnDisable) and isActiveAndEnabled. SendMessage calls a method by name on every component.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;         // Awake has run (or the engine-side equivalent)
        internal bool m_EnableCalled;   // OnEnable has run and OnDisable not yet
        internal bool m_Deferred;       // made while a scene was being built: lifecycle waits for the builder

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }

        internal override string GetNameInternal() => m_GameObject != null ? m_GameObject.name : "";
        internal override void SetNameInternal(string value) { if (m_GameObject != null) m_GameObject.name = value; }

        public T GetComponent<T>() => m_GameObject != null ? m_GameObject.GetComponent<T>() : default(T);
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

        public void SendMessage(string methodName) => Engine.SendMessage(m_GameObject, methodName, null, false);
        public void SendMessage(string methodName, object value) => Engine.SendMessage(m_GameObject, methodName, value, true);

        // engine-side lifecycle hooks (MonoBehaviour calls the game's methods; built-in components react here)
        internal virtual void EngineAwake() { }
        internal virtual void EngineOnEnable() { }
        internal virtual void EngineOnDisable() { }
        internal virtual void EngineOnDestroy() { }
        internal virtual bool EngineEnabled => true;
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject == null || m_Deferred || !m_GameObject.IsRunning || !m_Awoken) return;
                if (value) Engine.CallEnable(this); else Engine.CallDisable(this);
            }
        }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && !m_Destroyed && m_GameObject.activeInHierarchy;
        internal override bool EngineEnabled => m_Enabled;
    }
}
