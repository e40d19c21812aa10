// Stand-in for NGUI's UITable (plain, for running the app on .NET).
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    // The active children in their sibling order.
    public List<Transform> children
    {
        get { return NGUITools.lstActiveChildren(transform); }
    }

    // Sorts the children by name and lays the active ones out one under another, each as tall as
    // its widget.
    public void Reposition()
    {
        NGUITools.vSortChildrenByName(transform);
        List<Transform> t_lstChildren = children;
        float t_rY = 0f;
        for (int i = 0; i < t_lstChildren.Count; ++i)
        {
            t_lstChildren[i].localPosition = new Vector3(0f, t_rY, 0f);
            UIWidget t_Widget = t_lstChildren[i].GetComponent<UIWidget>();
            t_rY -= t_Widget != null ? t_Widget.height : 100f;
        }
    }
}
