// Stand-in for UnityEngine.Component, Behaviour, Transform and the plain built-in components (for running the app on .NET).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_fAwoken;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public Component GetComponent(Type p_Type)
        {
            return m_GameObject.GetComponent(p_Type);
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool p_fIncludeInactive)
        {
            return m_GameObject.GetComponentInChildren<T>(p_fIncludeInactive);
        }

        public void SendMessage(string p_strMethod)
        {
            m_GameObject.SendMessage(p_strMethod);
        }

        public void SendMessage(string p_strMethod, object p_Value)
        {
            m_GameObject.SendMessage(p_strMethod, p_Value);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_fEnabled = true;

        public bool enabled
        {
            get { return m_fEnabled; }
            // The setter only stores the flag, unlike Unity, where enabling or disabling a
            // behaviour calls its OnEnable or OnDisable.
            set { m_fEnabled = value; }
        }
    }

    public class Transform : Component
    {
        internal Transform m_Parent;
        internal List<Transform> m_lstChildren = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            // Parents' positions are just added here, ignoring their scale, unlike Unity, whose
            // world position also applies each parent's rotation and scale.
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return m_Parent == null ? this : m_Parent.root; }
        }

        public int childCount
        {
            get { return m_lstChildren.Count; }
        }

        public void SetParent(Transform p_Parent)
        {
            SetParent(p_Parent, true);
        }

        public void SetParent(Transform p_Parent, bool p_fWorldPositionStays)
        {
            Vector3 t_vWorld = position;
            if (m_Parent != null)
            {
                m_Parent.m_lstChildren.Remove(this);
            }
            m_Parent = p_Parent;
            if (p_Parent != null)
            {
                p_Parent.m_lstChildren.Add(this);
            }
            if (p_fWorldPositionStays)
            {
                position = t_vWorld;
            }
            Engine.vStopInactiveCoroutines();
            Engine.vRunAwakes();
        }

        public Transform GetChild(int p_nIndex)
        {
            return m_lstChildren[p_nIndex];
        }

        /// <summary>
        /// A root gives 0 here, and SetSiblingIndex leaves it where it is, unlike Unity, where
        /// roots keep an order among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex()
        {
            return m_Parent == null ? 0 : m_Parent.m_lstChildren.IndexOf(this);
        }

        public void SetSiblingIndex(int p_nIndex)
        {
            if (m_Parent == null)
            {
                return;
            }
            List<Transform> t_lstSiblings = m_Parent.m_lstChildren;
            t_lstSiblings.Remove(this);
            t_lstSiblings.Insert(Math.Max(0, Math.Min(p_nIndex, t_lstSiblings.Count)), this);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Rigidbody : Component
    {
    }

    public class Renderer : Component
    {
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
    }

    public class Light : Behaviour
    {
    }

    public class Animation : Behaviour
    {
    }

    public class NetworkView : Behaviour
    {
    }

    // Plays nothing; logs what it would play.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;

        public void Play()
        {
            vLogPlay(clip, volume);
        }

        public void Stop()
        {
            if (clip != null)
            {
                Debug.Log("[Audio] stop '" + clip.name + "'");
            }
        }

        public static void PlayClipAtPoint(AudioClip p_Clip, Vector3 p_vPosition, float p_rVolume)
        {
            vLogPlay(p_Clip, p_rVolume);
        }

        private static void vLogPlay(AudioClip p_Clip, float p_rVolume)
        {
            if (p_Clip != null)
            {
                Debug.Log("[Audio] play '" + p_Clip.name + "' at volume " + p_rVolume.ToString("0.00", CultureInfo.InvariantCulture));
            }
        }
    }
}
