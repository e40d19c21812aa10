// Stand-in for UnityEngine.GameObject (plain, for running the app on .NET).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each object's components in a list that starts with its own Transform, and answers
    /// every component lookup by scanning that list in order. AddComponent first adds any missing
    /// RequireComponent types. Objects not made as assets are registered with Engine, and their new
    /// components are queued for Awake.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal List<Component> m_lstComponents = new List<Component>();
        internal bool m_fActive = true;
        internal bool m_fAsset;
        internal bool m_fKeep;
        private Transform m_Transform;

        /// <summary>
        /// Any int is accepted in this stub, whereas Unity only allows layers 0 to 31 and rejects
        /// other values with an error.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object", false)
        {
        }

        public GameObject(string p_strName) : this(p_strName, false)
        {
        }

        internal GameObject(string p_strName, bool p_fAsset)
        {
            name = p_strName;
            m_fAsset = p_fAsset;
            m_Transform = new Transform();
            vAttach(m_Transform);
            if (!p_fAsset)
            {
                Engine.vAddLive(this);
            }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public bool activeSelf
        {
            get { return m_fActive; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform t_Parent = m_Transform.parent;
                return m_fActive && (t_Parent == null || t_Parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool p_fValue)
        {
            if (m_fActive == p_fValue)
            {
                return;
            }
            m_fActive = p_fValue;
            if (p_fValue)
            {
                Engine.vRunAwakes();
            }
            else
            {
                Engine.vStopInactiveCoroutines();
            }
        }

        internal void vAttach(Component p_Component)
        {
            p_Component.m_GameObject = this;
            m_lstComponents.Add(p_Component);
        }

        public T GetComponent<T>()
        {
            foreach (Component t_Component in m_lstComponents)
            {
                if (t_Component is T)
                {
                    return (T)(object)t_Component;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type p_Type)
        {
            foreach (Component t_Component in m_lstComponents)
            {
                if (p_Type.IsInstanceOfType(t_Component))
                {
                    return t_Component;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> t_lstFound = new List<T>();
            foreach (Component t_Component in m_lstComponents)
            {
                if (t_Component is T)
                {
                    t_lstFound.Add((T)(object)t_Component);
                }
            }
            return t_lstFound.ToArray();
        }

        // Self first, then the children depth-first; like Unity, only objects active in hierarchy count.
        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool p_fIncludeInactive)
        {
            if (p_fIncludeInactive || activeInHierarchy)
            {
                T t_Found = GetComponent<T>();
                if (t_Found != null)
                {
                    return t_Found;
                }
            }
            foreach (Transform t_Child in m_Transform.m_lstChildren)
            {
                T t_Found = t_Child.gameObject.GetComponentInChildren<T>(p_fIncludeInactive);
                if (t_Found != null)
                {
                    return t_Found;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type p_Type)
        {
            if (p_Type == typeof(Transform))
            {
                return m_Transform;
            }
            foreach (RequireComponent t_Require in p_Type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t_Needed in new Type[] { t_Require.m_Type0, t_Require.m_Type1, t_Require.m_Type2 })
                {
                    if (t_Needed != null && GetComponent(t_Needed) == null)
                    {
                        AddComponent(t_Needed);
                    }
                }
            }
            Component t_Component = (Component)Activator.CreateInstance(p_Type, true);
            vAttach(t_Component);
            if (!m_fAsset)
            {
                Engine.vQueueAwake(t_Component);
                Engine.vRunAwakes();
            }
            return t_Component;
        }

        public void SendMessage(string p_strMethod)
        {
            SendMessage(p_strMethod, null, false);
        }

        public void SendMessage(string p_strMethod, object p_Value)
        {
            SendMessage(p_strMethod, p_Value, true);
        }

        private void SendMessage(string p_strMethod, object p_Value, bool p_fHasValue)
        {
            foreach (Component t_Component in m_lstComponents.ToArray())
            {
                if (fAlive(t_Component))
                {
                    Engine.fCallMessage(t_Component, p_strMethod, p_Value, p_fHasValue);
                }
            }
        }
    }
}
