// Stand-in for UnityEngine.Object and ScriptableObject (plain, for running the app on .NET).
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string m_strName = string.Empty;
        internal bool m_fDestroyed;

        public virtual string name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        // A destroyed object counts as null, as in Unity.
        internal static bool fAlive(Object p_Object)
        {
            return !ReferenceEquals(p_Object, null) && !p_Object.m_fDestroyed;
        }

        public static implicit operator bool(Object p_Object)
        {
            return fAlive(p_Object);
        }

        public static bool operator ==(Object p_A, Object p_B)
        {
            bool t_fA = fAlive(p_A);
            bool t_fB = fAlive(p_B);
            if (!t_fA || !t_fB)
            {
                return !t_fA && !t_fB;
            }
            return ReferenceEquals(p_A, p_B);
        }

        public static bool operator !=(Object p_A, Object p_B)
        {
            return !(p_A == p_B);
        }

        public override bool Equals(object p_Other)
        {
            if (p_Other == null)
            {
                return !fAlive(this);
            }
            return ReferenceEquals(this, p_Other);
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object p_Object)
        {
            Engine.vDestroy(p_Object);
        }

        public static void DontDestroyOnLoad(Object p_Object)
        {
            Engine.vDontDestroyOnLoad(p_Object);
        }

        public static Object Instantiate(Object p_Original)
        {
            return Engine.oInstantiate(p_Original, null);
        }

        /// <summary>
        /// p_Rotation is ignored in this stub, unlike Unity, where the copy gets that rotation.
        /// </summary>
        public static Object Instantiate(Object p_Original, Vector3 p_Position, Quaternion p_Rotation)
        {
            return Engine.oInstantiate(p_Original, p_Position);
        }

        public static T Instantiate<T>(T p_Original) where T : Object
        {
            return (T)Engine.oInstantiate(p_Original, null);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }
}
