// Stand-in for UnityEngine.Resources: loads what the host registered with Engine.RegisterResource (for running the app on .NET).
using System;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string p_strPath)
        {
            return Engine.oLoadResource(p_strPath);
        }

        public static T Load<T>(string p_strPath) where T : Object
        {
            return Engine.oLoadResource(p_strPath) as T;
        }

        public static Object[] LoadAll(string p_strPath, Type p_Type)
        {
            return Engine.aLoadAllResources(p_strPath, p_Type);
        }
    }
}
