// Stands in for the Unity engine's Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if (m_GameObject == null || m_Destroyed || !m_Awoken || !m_GameObject.activeInHierarchy)
                    return;
                Engine.CallMessage(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_Awoken && m_GameObject != null && m_GameObject.activeInHierarchy; }
        }
    }
}
