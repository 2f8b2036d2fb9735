/*
 * Enabled parents register with a singleton manager whose Update, every frame, has each registered
 * parent pass itself to each of its registered children through UpdateRectTransformFromParent.
 * Disabling a parent removes it from the manager, calls ResetParent on each child and empties its
 * child list.
 */
using SolvaVo.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RectTransformRelativeParent : MonoBehaviour
{
    private RectTransform rectTransform_;
    public RectTransform rectTransform
    {
        get
        {
            // The component is looked up on first use and cached; a null cache triggers a new
            // lookup.
            if (rectTransform_ == null)
            {
                rectTransform_ = GetComponent<RectTransform>();
            }
            return rectTransform_;
        }
    }

    List<RectTransformRelativeChild> childs = new List<RectTransformRelativeChild>();

    public void OnEnable()
    {
        RectTransformRelativeParentManager.Register(this);
    }
    public void OnDisable()
    {
        RectTransformRelativeParentManager.Unregister(this);

        // Walking from the end keeps the remaining indices valid if an entry is removed during the
        // loop.
        for (int i = childs.Count - 1; i >= 0; i--)
        {
            childs[i].ResetParent();
        }
        childs.Clear();
    }

    public void OnTransformChildrenChanged()
    {
    }

    public void UpdateRectTransform()
    {
        for (int i = childs.Count - 1; i >= 0; i--)
        {
            childs[i].UpdateRectTransformFromParent(this);
        }
    }

    public void Register(RectTransformRelativeChild child)
    {
        // There is no duplicate check, so a child added twice is updated twice, and one Unregister
        // removes only one copy.
        childs.Add(child);
    }
    public void Unregister(RectTransformRelativeChild child)
    {
        childs.Remove(child);
    }

}

public class RectTransformRelativeParentManager : Singleton<RectTransformRelativeParentManager>
{
    public static void Register(RectTransformRelativeParent parent)
    {
        Instance._Register(parent);
    }
    private void _Register(RectTransformRelativeParent parent)
    {
        parents.Add(parent);
    }

    public static void Unregister(RectTransformRelativeParent parent)
    {
        // Unregistering goes through InstanceOnDisable and does nothing when it is falsy, while
        // Register always goes through Instance.
        if (InstanceOnDisable)
            InstanceOnDisable._Unregister(parent);
    }
    private void _Unregister(RectTransformRelativeParent parent)
    {
        parents.Remove(parent);
    }

    List<RectTransformRelativeParent> parents = new List<RectTransformRelativeParent>();

    private void Update()
    {
        for (int i = parents.Count - 1; i >= 0; i--)
        {
            parents[i].UpdateRectTransform();
        }
    }
}
