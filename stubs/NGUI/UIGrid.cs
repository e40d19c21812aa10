// Stand-in for NGUI's UIGrid (plain, for running the app on .NET).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellHeight = 200f;

    // The active children in their sibling order.
    public List<Transform> children
    {
        get { return NGUITools.lstActiveChildren(transform); }
    }

    // Sorts the children by name and lays the active ones out one under another.
    public void Reposition()
    {
        NGUITools.vSortChildrenByName(transform);
        List<Transform> t_lstChildren = children;
        for (int i = 0; i < t_lstChildren.Count; ++i)
        {
            t_lstChildren[i].localPosition = new Vector3(0f, -i * cellHeight, 0f);
        }
    }
}
