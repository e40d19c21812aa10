// Stand-in for NGUI's NGUITools (plain, for running the app on .NET).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject p_Parent, GameObject p_Prefab)
    {
        GameObject t_go = (GameObject)UnityEngine.Object.Instantiate(p_Prefab);
        t_go.name = p_Prefab.name;
        if (p_Parent != null)
        {
            Transform t_Transform = t_go.transform;
            t_Transform.parent = p_Parent.transform;
            t_Transform.localPosition = Vector3.zero;
            t_Transform.localScale = Vector3.one;
            t_go.layer = p_Parent.layer;
        }
        return t_go;
    }

    public static void Destroy(UnityEngine.Object p_Object)
    {
        if (p_Object == null)
        {
            return;
        }

        // Detached at once, so tables and grids no longer count it before it goes at the frame's end.
        GameObject t_go = p_Object as GameObject;
        if (t_go != null)
        {
            t_go.transform.parent = null;
        }
        UnityEngine.Object.Destroy(p_Object);
    }

    // Puts the children of p_Parent in the order of their names (as UIGrid and UITable sort).
    internal static void vSortChildrenByName(Transform p_Parent)
    {
        List<Transform> t_lstChildren = new List<Transform>();
        for (int i = 0; i < p_Parent.childCount; ++i)
        {
            t_lstChildren.Add(p_Parent.GetChild(i));
        }

        // OrderBy is stable: children of the same name keep their order.
        List<Transform> t_lstSorted = t_lstChildren.OrderBy(t_Child => t_Child.name, StringComparer.InvariantCulture).ToList();
        for (int i = 0; i < t_lstSorted.Count; ++i)
        {
            t_lstSorted[i].SetSiblingIndex(i);
        }
    }

    // The active children of p_Parent in their sibling order.
    internal static List<Transform> lstActiveChildren(Transform p_Parent)
    {
        List<Transform> t_lstChildren = new List<Transform>();
        for (int i = 0; i < p_Parent.childCount; ++i)
        {
            Transform t_Child = p_Parent.GetChild(i);
            if (t_Child.gameObject.activeSelf)
            {
                t_lstChildren.Add(t_Child);
            }
        }
        return t_lstChildren;
    }
}
