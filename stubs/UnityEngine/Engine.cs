// The host's part (not Unity API): scene and resource tables, object building and copying, and the frame loop
// that stands in for the Unity engine when running the app on .NET.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static Dictionary<string, Action> m_dictScenes = new Dictionary<string, Action>();
        private static Dictionary<string, Func<Object>> m_dictResources = new Dictionary<string, Func<Object>>();
        private static Dictionary<string, Object> m_dictResourceCache = new Dictionary<string, Object>();
        private static List<GameObject> m_lstObjects = new List<GameObject>();
        private static List<Component> m_lstAwakeQueue = new List<Component>();
        private static List<Coroutine> m_lstCoroutines = new List<Coroutine>();
        private static List<Object> m_lstDestroyQueue = new List<Object>();
        private static HashSet<KeyCode> m_setKeysPressed = new HashSet<KeyCode>();
        private static Dictionary<string, MethodInfo> m_dictMethods = new Dictionary<string, MethodInfo>();
        private static int m_nDeferDepth;
        private static bool m_fInFrame;
        internal static HashSet<KeyCode> m_setKeysDown = new HashSet<KeyCode>();

        #region Host API
        // The live objects (roots and children), in creation order.
        public static List<GameObject> Objects
        {
            get { return new List<GameObject>(m_lstObjects); }
        }

        public static void RegisterScene(string p_strName, Action p_Build)
        {
            m_dictScenes[p_strName] = p_Build;
        }

        public static void RegisterResource(string p_strPath, Func<Object> p_Make)
        {
            m_dictResources[p_strPath] = p_Make;
        }

        public static GameObject Build(string p_strName, Transform p_Parent, params Type[] p_aComponents)
        {
            return goBuild(p_strName, p_Parent, p_Parent != null && p_Parent.gameObject.m_fAsset, p_aComponents);
        }

        public static GameObject BuildPrefab(string p_strName, params Type[] p_aComponents)
        {
            return goBuild(p_strName, null, true, p_aComponents);
        }

        public static void Step(float p_rDeltaTime)
        {
            Time.vAdvance(p_rDeltaTime);
            m_setKeysDown = m_setKeysPressed;
            m_setKeysPressed = new HashSet<KeyCode>();
            m_fInFrame = true;
            try
            {
                List<MonoBehaviour> t_lstBehaviours = new List<MonoBehaviour>();
                foreach (GameObject t_Object in m_lstObjects.ToArray())
                {
                    foreach (Component t_Component in t_Object.m_lstComponents.ToArray())
                    {
                        if (t_Component is MonoBehaviour)
                        {
                            t_lstBehaviours.Add((MonoBehaviour)t_Component);
                        }
                    }
                }
                // Step sends only Start and Update, where Unity's frame also sends LateUpdate and,
                // on its own fixed timer, FixedUpdate.
                foreach (MonoBehaviour t_Behaviour in t_lstBehaviours)
                {
                    if (fRunnable(t_Behaviour) && t_Behaviour.m_fAwoken && !t_Behaviour.m_fStarted)
                    {
                        t_Behaviour.m_fStarted = true;
                        fCall(t_Behaviour, "Start");
                    }
                }
                foreach (MonoBehaviour t_Behaviour in t_lstBehaviours)
                {
                    if (fRunnable(t_Behaviour) && t_Behaviour.m_fStarted)
                    {
                        fCall(t_Behaviour, "Update");
                    }
                }
                vRunCoroutines();
            }
            finally
            {
                m_fInFrame = false;
            }
            while (m_lstDestroyQueue.Count > 0)
            {
                Object[] t_aDoomed = m_lstDestroyQueue.ToArray();
                m_lstDestroyQueue.Clear();
                foreach (Object t_Object in t_aDoomed)
                {
                    vDestroyNow(t_Object);
                }
            }
            m_setKeysDown.Clear();
        }

        public static void PressKey(KeyCode p_Key)
        {
            m_setKeysPressed.Add(p_Key);
        }

        public static void Quit()
        {
            foreach (GameObject t_Object in m_lstObjects.ToArray())
            {
                foreach (Component t_Component in t_Object.m_lstComponents.ToArray())
                {
                    if (Object.fAlive(t_Component) && t_Component.m_fAwoken)
                    {
                        fCall(t_Component, "OnApplicationQuit");
                    }
                }
            }
            vDestroyAll();
            PlayerPrefs.Save();
        }

        public static void Reset()
        {
            // Requests still on their way finish first, so that none reaches a server after the reset.
            System.Threading.SpinWait.SpinUntil(delegate { return WWW.m_nPending == 0; }, 10000);
            vDestroyAll();
            m_lstDestroyQueue.Clear();
            m_dictScenes.Clear();
            m_dictResources.Clear();
            m_dictResourceCache.Clear();
            m_setKeysPressed.Clear();
            m_setKeysDown.Clear();
            m_nDeferDepth = 0;
            m_fInFrame = false;
            PlayerPrefs.vClearCache();
            Time.vReset();
            Screen.vReset();
        }
        #endregion Host API

        private static void vDestroyAll()
        {
            bool t_fInFrame = m_fInFrame;
            m_fInFrame = false;
            foreach (GameObject t_Object in m_lstObjects.ToArray())
            {
                if (t_Object.transform.parent == null)
                {
                    vDestroyNow(t_Object);
                }
            }
            m_fInFrame = t_fInFrame;
            m_lstObjects.Clear();
            m_lstAwakeQueue.Clear();
            m_lstCoroutines.Clear();
        }

        private static bool fRunnable(Behaviour p_Behaviour)
        {
            return Object.fAlive(p_Behaviour) && p_Behaviour.enabled && p_Behaviour.gameObject.activeInHierarchy;
        }

        internal static void vAddLive(GameObject p_Object)
        {
            m_lstObjects.Add(p_Object);
        }

        #region Magic methods
        private static MethodInfo miFind(Type p_Type, string p_strMethod, int p_nArgs)
        {
            string t_strKey = p_Type.AssemblyQualifiedName + ":" + p_strMethod + ":" + p_nArgs;
            MethodInfo t_Found;
            if (m_dictMethods.TryGetValue(t_strKey, out t_Found))
            {
                return t_Found;
            }
            for (Type t_Type = p_Type; t_Type != null && t_Found == null; t_Type = t_Type.BaseType)
            {
                foreach (MethodInfo t_Method in t_Type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t_Method.Name == p_strMethod && t_Method.GetParameters().Length == p_nArgs && !t_Method.ContainsGenericParameters)
                    {
                        t_Found = t_Method;
                        break;
                    }
                }
            }
            m_dictMethods[t_strKey] = t_Found;
            return t_Found;
        }

        private static void vInvoke(MethodInfo p_Method, Component p_Target, object[] p_aArgs)
        {
            try
            {
                p_Method.Invoke(p_Target, p_aArgs);
            }
            catch (TargetInvocationException t_Exception)
            {
                Debug.LogException(t_Exception.InnerException ?? t_Exception);
            }
        }

        internal static bool fCall(Component p_Target, string p_strMethod)
        {
            MethodInfo t_Method = miFind(p_Target.GetType(), p_strMethod, 0);
            if (t_Method == null)
            {
                return false;
            }
            vInvoke(t_Method, p_Target, null);
            return true;
        }

        internal static bool fCallMessage(Component p_Target, string p_strMethod, object p_Value, bool p_fHasValue)
        {
            if (p_fHasValue)
            {
                MethodInfo t_Method = miFind(p_Target.GetType(), p_strMethod, 1);
                if (t_Method != null)
                {
                    vInvoke(t_Method, p_Target, new object[] { p_Value });
                    return true;
                }
            }
            return fCall(p_Target, p_strMethod);
        }

        internal static void vQueueAwake(Component p_Component)
        {
            m_lstAwakeQueue.Add(p_Component);
        }

        // Awake for queued components whose object is live and active in hierarchy, in creation order.
        internal static void vRunAwakes()
        {
            while (m_nDeferDepth == 0)
            {
                Component t_Next = null;
                for (int i = 0; i < m_lstAwakeQueue.Count; ++i)
                {
                    Component t_Component = m_lstAwakeQueue[i];
                    if (!Object.fAlive(t_Component))
                    {
                        m_lstAwakeQueue.RemoveAt(i--);
                    }
                    else if (t_Component.gameObject.activeInHierarchy)
                    {
                        m_lstAwakeQueue.RemoveAt(i);
                        t_Next = t_Component;
                        break;
                    }
                }
                if (t_Next == null)
                {
                    return;
                }
                t_Next.m_fAwoken = true;
                fCall(t_Next, "Awake");
            }
        }
        #endregion Magic methods

        #region Coroutines
        internal static Coroutine coStart(MonoBehaviour p_Owner, IEnumerator p_Routine)
        {
            if (!p_Owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + p_Owner.name + "' is inactive!");
                return null;
            }
            Coroutine t_Coroutine = new Coroutine(p_Owner, p_Routine);
            vAdvance(t_Coroutine);
            if (!t_Coroutine.m_fDone)
            {
                m_lstCoroutines.Add(t_Coroutine);
            }
            return t_Coroutine;
        }

        internal static void vStopCoroutines(MonoBehaviour p_Owner)
        {
            foreach (Coroutine t_Coroutine in m_lstCoroutines)
            {
                if (ReferenceEquals(t_Coroutine.m_Owner, p_Owner))
                {
                    t_Coroutine.m_fDone = true;
                }
            }
        }

        internal static void vStopInactiveCoroutines()
        {
            foreach (Coroutine t_Coroutine in m_lstCoroutines)
            {
                if (!Object.fAlive(t_Coroutine.m_Owner) || !t_Coroutine.m_Owner.gameObject.activeInHierarchy)
                {
                    t_Coroutine.m_fDone = true;
                }
            }
        }

        // Runs the coroutine up to its next yield; nested enumerators run to their end first.
        private static void vAdvance(Coroutine p_Coroutine)
        {
            while (!p_Coroutine.m_fDone)
            {
                if (p_Coroutine.m_stkRoutines.Count == 0)
                {
                    p_Coroutine.m_fDone = true;
                    return;
                }
                IEnumerator t_Top = p_Coroutine.m_stkRoutines.Peek();
                bool t_fMoved;
                try
                {
                    t_fMoved = t_Top.MoveNext();
                }
                catch (Exception t_Exception)
                {
                    Debug.LogException(t_Exception);
                    p_Coroutine.m_fDone = true;
                    return;
                }
                if (!t_fMoved)
                {
                    p_Coroutine.m_stkRoutines.Pop();
                    continue;
                }
                object t_Current = t_Top.Current;
                if (t_Current is IEnumerator)
                {
                    p_Coroutine.m_stkRoutines.Push((IEnumerator)t_Current);
                    continue;
                }
                p_Coroutine.m_Wait = t_Current;
                p_Coroutine.m_nYieldFrame = Time.frameCount;
                if (t_Current is WaitForSeconds)
                {
                    p_Coroutine.m_dWakeTime = Time.m_dTime + ((WaitForSeconds)t_Current).m_rSeconds;
                }
                return;
            }
        }

        private static bool fReady(Coroutine p_Coroutine)
        {
            object t_Wait = p_Coroutine.m_Wait;
            if (t_Wait is Coroutine)
            {
                return ((Coroutine)t_Wait).m_fDone;
            }
            if (t_Wait is WWW)
            {
                return ((WWW)t_Wait).isDone;
            }
            if (Time.frameCount <= p_Coroutine.m_nYieldFrame)
            {
                return false;
            }
            if (t_Wait is WaitForSeconds)
            {
                return Time.m_dTime >= p_Coroutine.m_dWakeTime - 1e-6;
            }
            return true;
        }

        private static void vRunCoroutines()
        {
            foreach (Coroutine t_Coroutine in m_lstCoroutines.ToArray())
            {
                if (t_Coroutine.m_fDone)
                {
                    continue;
                }
                if (!Object.fAlive(t_Coroutine.m_Owner) || !t_Coroutine.m_Owner.gameObject.activeInHierarchy)
                {
                    t_Coroutine.m_fDone = true;
                    continue;
                }
                if (fReady(t_Coroutine))
                {
                    vAdvance(t_Coroutine);
                }
            }
            m_lstCoroutines.RemoveAll(p_Coroutine => p_Coroutine.m_fDone);
        }
        #endregion Coroutines

        #region Destroy and scenes
        internal static void vDestroy(Object p_Object)
        {
            if (!Object.fAlive(p_Object))
            {
                return;
            }
            // Outside Step the object goes at once, while Unity's Destroy always waits until after
            // the current Update loop.
            if (m_fInFrame)
            {
                if (!m_lstDestroyQueue.Contains(p_Object))
                {
                    m_lstDestroyQueue.Add(p_Object);
                }
                return;
            }
            vDestroyNow(p_Object);
        }

        private static void vDestroyNow(Object p_Object)
        {
            if (!Object.fAlive(p_Object))
            {
                return;
            }
            if (p_Object is GameObject)
            {
                GameObject t_Object = (GameObject)p_Object;
                vDestroyObject(t_Object);
                Transform t_Parent = t_Object.transform.m_Parent;
                if (t_Parent != null)
                {
                    t_Parent.m_lstChildren.Remove(t_Object.transform);
                    t_Object.transform.m_Parent = null;
                }
            }
            else if (p_Object is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (p_Object is Component)
            {
                Component t_Component = (Component)p_Object;
                if (t_Component.m_fAwoken)
                {
                    fCall(t_Component, "OnDestroy");
                }
                t_Component.m_fDestroyed = true;
                t_Component.gameObject.m_lstComponents.Remove(t_Component);
            }
            else
            {
                p_Object.m_fDestroyed = true;
            }
        }

        private static void vDestroyObject(GameObject p_Object)
        {
            if (p_Object.m_fDestroyed)
            {
                return;
            }
            foreach (Component t_Component in p_Object.m_lstComponents.ToArray())
            {
                if (!t_Component.m_fDestroyed && t_Component.m_fAwoken)
                {
                    fCall(t_Component, "OnDestroy");
                }
            }
            foreach (Transform t_Child in p_Object.transform.m_lstChildren.ToArray())
            {
                vDestroyObject(t_Child.gameObject);
            }
            foreach (Component t_Component in p_Object.m_lstComponents)
            {
                t_Component.m_fDestroyed = true;
            }
            p_Object.m_fDestroyed = true;
            m_lstObjects.Remove(p_Object);
        }

        internal static void vDontDestroyOnLoad(Object p_Object)
        {
            GameObject t_Object = p_Object is Component ? ((Component)p_Object).gameObject : p_Object as GameObject;
            if (Object.fAlive(t_Object))
            {
                t_Object.transform.root.gameObject.m_fKeep = true;
            }
        }

        internal static void vLoadScene(string p_strName, bool p_fAdditive)
        {
            Action t_Build;
            if (p_strName == null || !m_dictScenes.TryGetValue(p_strName, out t_Build))
            {
                Debug.LogError("Scene '" + p_strName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            if (!p_fAdditive)
            {
                foreach (GameObject t_Object in m_lstObjects.ToArray())
                {
                    if (t_Object.transform.parent == null && !t_Object.m_fKeep)
                    {
                        vDestroyNow(t_Object);
                    }
                }
            }
            m_nDeferDepth++;
            try
            {
                t_Build();
            }
            finally
            {
                m_nDeferDepth--;
            }
            vRunAwakes();
        }
        #endregion Destroy and scenes

        #region Resources
        internal static Object oLoadResource(string p_strPath)
        {
            Object t_Resource;
            if (m_dictResourceCache.TryGetValue(p_strPath, out t_Resource))
            {
                return t_Resource;
            }
            Func<Object> t_Make;
            if (!m_dictResources.TryGetValue(p_strPath, out t_Make))
            {
                return null;
            }
            t_Resource = t_Make();
            m_dictResourceCache[p_strPath] = t_Resource;
            return t_Resource;
        }

        internal static Object[] aLoadAllResources(string p_strPath, Type p_Type)
        {
            List<Object> t_lstFound = new List<Object>();
            foreach (string t_strPath in new List<string>(m_dictResources.Keys))
            {
                if (t_strPath == p_strPath || t_strPath.StartsWith(p_strPath + "/"))
                {
                    Object t_Resource = oLoadResource(t_strPath);
                    if (t_Resource != null && p_Type.IsInstanceOfType(t_Resource))
                    {
                        t_lstFound.Add(t_Resource);
                    }
                }
            }
            return t_lstFound.ToArray();
        }
        #endregion Resources

        #region Building, filling and copying
        private static GameObject goBuild(string p_strName, Transform p_Parent, bool p_fAsset, Type[] p_aComponents)
        {
            GameObject t_Object;
            m_nDeferDepth++;
            try
            {
                t_Object = new GameObject(p_strName, p_fAsset);
                if (p_Parent != null)
                {
                    t_Object.transform.SetParent(p_Parent, false);
                }
                foreach (Type t_Type in p_aComponents)
                {
                    t_Object.AddComponent(t_Type);
                }
                vFill(t_Object, new HashSet<Type>());
            }
            finally
            {
                m_nDeferDepth--;
            }
            vRunAwakes();
            return t_Object;
        }

        private static bool fFillable(Type p_Type)
        {
            return typeof(Component).IsAssignableFrom(p_Type) && p_Type != typeof(Transform) && !p_Type.IsAbstract && !p_Type.ContainsGenericParameters;
        }

        // Gives every empty public component field (or list/array of them) new children holding that component.
        private static void vFill(GameObject p_Object, HashSet<Type> p_setPath)
        {
            foreach (Component t_Component in p_Object.m_lstComponents.ToArray())
            {
                Type t_Type = t_Component.GetType();
                if (t_Component is Transform || !p_setPath.Add(t_Type))
                {
                    continue;
                }
                foreach (FieldInfo t_Field in t_Type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    Type t_FieldType = t_Field.FieldType;
                    if (fFillable(t_FieldType))
                    {
                        if (!Object.fAlive(t_Field.GetValue(t_Component) as Object))
                        {
                            t_Field.SetValue(t_Component, cMakeChild(p_Object, t_Field.Name, t_FieldType, p_setPath));
                        }
                    }
                    else if (t_FieldType.IsArray && t_FieldType.GetArrayRank() == 1 && fFillable(t_FieldType.GetElementType()))
                    {
                        Array t_aValues = (Array)t_Field.GetValue(t_Component);
                        if (t_aValues == null || t_aValues.Length == 0)
                        {
                            // An empty array gets four new children, and so does an empty list
                            // below, where Unity would leave an unset reference field as it is.
                            t_aValues = Array.CreateInstance(t_FieldType.GetElementType(), 4);
                            t_Field.SetValue(t_Component, t_aValues);
                        }
                        for (int i = 0; i < t_aValues.Length; ++i)
                        {
                            if (!Object.fAlive(t_aValues.GetValue(i) as Object))
                            {
                                t_aValues.SetValue(cMakeChild(p_Object, t_Field.Name + "[" + i + "]", t_FieldType.GetElementType(), p_setPath), i);
                            }
                        }
                    }
                    else if (t_FieldType.IsGenericType && t_FieldType.GetGenericTypeDefinition() == typeof(List<>) && fFillable(t_FieldType.GetGenericArguments()[0]))
                    {
                        IList t_lstValues = (IList)t_Field.GetValue(t_Component);
                        if (t_lstValues == null || t_lstValues.Count == 0)
                        {
                            if (t_lstValues == null)
                            {
                                t_lstValues = (IList)Activator.CreateInstance(t_FieldType);
                                t_Field.SetValue(t_Component, t_lstValues);
                            }
                            for (int i = 0; i < 4; ++i)
                            {
                                t_lstValues.Add(cMakeChild(p_Object, t_Field.Name + "[" + i + "]", t_FieldType.GetGenericArguments()[0], p_setPath));
                            }
                        }
                    }
                }
                p_setPath.Remove(t_Type);
            }
        }

        private static Component cMakeChild(GameObject p_Parent, string p_strName, Type p_Type, HashSet<Type> p_setPath)
        {
            GameObject t_Child = new GameObject(p_strName, p_Parent.m_fAsset);
            t_Child.transform.SetParent(p_Parent.transform, false);
            Component t_Component = t_Child.AddComponent(p_Type);
            vFill(t_Child, p_setPath);
            return t_Component;
        }

        internal static Object oInstantiate(Object p_Original, Vector3? p_vPosition)
        {
            GameObject t_Root = p_Original is Component ? ((Component)p_Original).gameObject : p_Original as GameObject;
            if (!Object.fAlive(t_Root))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<Object, Object> t_dictMap = new Dictionary<Object, Object>();
            List<Component> t_lstOriginals = new List<Component>();
            List<GameObject> t_lstCopies = new List<GameObject>();
            m_nDeferDepth++;
            try
            {
                GameObject t_Copy = goCopy(t_Root, null, t_dictMap, t_lstOriginals, t_lstCopies);
                foreach (Component t_Original in t_lstOriginals)
                {
                    Component t_Target = (Component)t_dictMap[t_Original];
                    // Only public fields are copied, unlike Unity, which also copies private
                    // fields marked SerializeField. Objects that are not Unity objects, arrays or
                    // lists pass by reference, while Unity gives the copy its own value of a
                    // serializable class.
                    foreach (FieldInfo t_Field in t_Original.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    {
                        t_Field.SetValue(t_Target, oRemap(t_Field.GetValue(t_Original), t_dictMap));
                    }
                }
                foreach (GameObject t_Object in t_lstCopies)
                {
                    vFill(t_Object, new HashSet<Type>());
                }
                if (p_vPosition.HasValue)
                {
                    t_Copy.transform.localPosition = p_vPosition.Value;
                }
            }
            finally
            {
                m_nDeferDepth--;
            }
            vRunAwakes();
            return t_dictMap[p_Original];
        }

        private static GameObject goCopy(GameObject p_Original, Transform p_Parent, Dictionary<Object, Object> p_dictMap, List<Component> p_lstOriginals, List<GameObject> p_lstCopies)
        {
            // The copy keeps the original's name, unlike Unity, which adds "(Clone)" to it.
            GameObject t_Copy = new GameObject(p_Original.name, false);
            t_Copy.layer = p_Original.layer;
            t_Copy.m_fActive = p_Original.m_fActive;
            if (p_Parent != null)
            {
                t_Copy.transform.SetParent(p_Parent, false);
            }
            t_Copy.transform.localPosition = p_Original.transform.localPosition;
            t_Copy.transform.localScale = p_Original.transform.localScale;
            p_dictMap[p_Original] = t_Copy;
            p_dictMap[p_Original.transform] = t_Copy.transform;
            p_lstCopies.Add(t_Copy);
            foreach (Component t_Original in p_Original.m_lstComponents)
            {
                if (t_Original is Transform)
                {
                    continue;
                }
                Component t_Component = (Component)Activator.CreateInstance(t_Original.GetType(), true);
                t_Copy.vAttach(t_Component);
                if (t_Original is Behaviour)
                {
                    ((Behaviour)t_Component).m_fEnabled = ((Behaviour)t_Original).m_fEnabled;
                }
                vQueueAwake(t_Component);
                p_dictMap[t_Original] = t_Component;
                p_lstOriginals.Add(t_Original);
            }
            foreach (Transform t_Child in p_Original.transform.m_lstChildren)
            {
                goCopy(t_Child.gameObject, t_Copy.transform, p_dictMap, p_lstOriginals, p_lstCopies);
            }
            return t_Copy;
        }

        private static object oRemap(object p_Value, Dictionary<Object, Object> p_dictMap)
        {
            Object t_Mapped;
            if (p_Value is Object && p_dictMap.TryGetValue((Object)p_Value, out t_Mapped))
            {
                return t_Mapped;
            }
            if (p_Value is Array && ((Array)p_Value).Rank == 1)
            {
                Array t_aOriginal = (Array)p_Value;
                Array t_aCopy = Array.CreateInstance(t_aOriginal.GetType().GetElementType(), t_aOriginal.Length);
                for (int i = 0; i < t_aOriginal.Length; ++i)
                {
                    t_aCopy.SetValue(oRemap(t_aOriginal.GetValue(i), p_dictMap), i);
                }
                return t_aCopy;
            }
            if (p_Value != null && p_Value.GetType().IsGenericType && p_Value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList t_lstCopy = (IList)Activator.CreateInstance(p_Value.GetType());
                foreach (object t_Item in (IList)p_Value)
                {
                    t_lstCopy.Add(oRemap(t_Item, p_dictMap));
                }
                return t_lstCopy;
            }
            return p_Value;
        }
        #endregion Building, filling and copying
    }
}
