// Stand-in for uGUI's layout system (not the package): layout groups, elements, fitters and an immediate rebuild of a rect tree.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    [Serializable]
    public class RectOffset
    {
        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate
    {
        Prelayout = 0,
        Layout = 1,
        PostLayout = 2,
        PreRender = 3,
        LatePreRender = 4,
        MaxUpdateValue = 5
    }

    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);
        Transform transform { get; }
        void LayoutComplete();
        void GraphicUpdateComplete();
        bool IsDestroyed();
    }

    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutGroup : ILayoutController { }
    public interface ILayoutSelfController : ILayoutController { }

    public interface ILayoutIgnorer
    {
        bool ignoreLayout { get; }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;
        private readonly List<RectTransform> m_RectChildren = new List<RectTransform>();
        private Vector2 m_TotalMinSize;
        private Vector2 m_TotalPreferredSize;
        private Vector2 m_TotalFlexibleSize;

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
        protected RectTransform rectTransform { get { return transform as RectTransform; } }
        protected List<RectTransform> rectChildren { get { return m_RectChildren; } }

        public virtual float minWidth { get { return GetTotalMinSize(0); } }
        public virtual float preferredWidth { get { return GetTotalPreferredSize(0); } }
        public virtual float flexibleWidth { get { return GetTotalFlexibleSize(0); } }
        public virtual float minHeight { get { return GetTotalMinSize(1); } }
        public virtual float preferredHeight { get { return GetTotalPreferredSize(1); } }
        public virtual float flexibleHeight { get { return GetTotalFlexibleSize(1); } }
        public virtual int layoutPriority { get { return 0; } }

        // Collects the active child rects that don't ignore layout.
        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            RectTransform rt = rectTransform;
            for (int i = 0; i < rt.childCount; i++)
            {
                RectTransform child = rt.GetChild(i) as RectTransform;
                if (child == null || !child.gameObject.activeInHierarchy)
                {
                    continue;
                }
                bool ignore = false;
                foreach (ILayoutIgnorer ignorer in child.GetComponents<ILayoutIgnorer>())
                {
                    ignore |= Behaviour.Counts(ignorer) && ignorer.ignoreLayout;
                }
                if (!ignore)
                {
                    m_RectChildren.Add(child);
                }
            }
        }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        protected float GetTotalMinSize(int axis)
        {
            return axis == 0 ? m_TotalMinSize.x : m_TotalMinSize.y;
        }

        protected float GetTotalPreferredSize(int axis)
        {
            return axis == 0 ? m_TotalPreferredSize.x : m_TotalPreferredSize.y;
        }

        protected float GetTotalFlexibleSize(int axis)
        {
            return axis == 0 ? m_TotalFlexibleSize.x : m_TotalFlexibleSize.y;
        }

        protected float GetAlignmentOnAxis(int axis)
        {
            return axis == 0 ? ((int)m_ChildAlignment % 3) * 0.5f : ((int)m_ChildAlignment / 3) * 0.5f;
        }

        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float required = requiredSpaceWithoutPadding + (axis == 0 ? m_Padding.horizontal : m_Padding.vertical);
            Rect r = rectTransform.rect;
            float surplus = (axis == 0 ? r.width : r.height) - required;
            return (axis == 0 ? m_Padding.left : m_Padding.top) + surplus * GetAlignmentOnAxis(axis);
        }

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            if (axis == 0)
            {
                m_TotalMinSize.x = totalMin;
                m_TotalPreferredSize.x = totalPreferred;
                m_TotalFlexibleSize.x = totalFlexible;
            }
            else
            {
                m_TotalMinSize.y = totalMin;
                m_TotalPreferredSize.y = totalPreferred;
                m_TotalFlexibleSize.y = totalFlexible;
            }
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos)
        {
            if (rect != null)
            {
                Vector2 s = rect.sizeDelta;
                SetChildAlongAxis(rect, axis, pos, axis == 0 ? s.x : s.y);
            }
        }

        // Positions the child from the left (axis 0) or top (axis 1) edge of this rect.
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect != null)
            {
                rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, size);
            }
        }

        /// <summary>
        /// Empty here; Unity marks the group for a layout rebuild when it is active, so property
        /// changes here take effect only on a forced rebuild.
        /// </summary>
        protected void SetDirty()
        {
        }
    }

    /// <summary>
    /// Empty and abstract here; Unity's GridLayoutGroup is a concrete component that places
    /// children in cells of a set size with spacing.
    /// </summary>
    public abstract class GridLayoutGroup : LayoutGroup
    {
    }

    /// <summary>
    /// The setters below only store values in this stub; Unity's LayoutElement marks the layout for
    /// rebuild when a value changes.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        public virtual bool ignoreLayout { get; set; }
        public virtual float minWidth { get; set; } = -1f;
        public virtual float minHeight { get; set; } = -1f;
        public virtual float preferredWidth { get; set; } = -1f;
        public virtual float preferredHeight { get; set; } = -1f;
        public virtual float flexibleWidth { get; set; } = -1f;
        public virtual float flexibleHeight { get; set; } = -1f;
        public virtual int layoutPriority { get; set; } = 1;

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode
        {
            Unconstrained,
            MinSize,
            PreferredSize
        }

        /// <summary>
        /// Setting these only stores the mode here; Unity marks the fitter dirty so the size is
        /// fitted again.
        /// </summary>
        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }

        private void Fit(int axis)
        {
            FitMode fit = axis == 0 ? horizontalFit : verticalFit;
            RectTransform rt = transform as RectTransform;
            if (fit == FitMode.Unconstrained || rt == null)
            {
                return;
            }
            float size = fit == FitMode.MinSize ? LayoutUtility.GetMinSize(rt, axis) : LayoutUtility.GetPreferredSize(rt, axis);
            rt.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, size);
        }

        public virtual void SetLayoutHorizontal()
        {
            Fit(0);
        }

        public virtual void SetLayoutVertical()
        {
            Fit(1);
        }
    }

    public static class LayoutUtility
    {
        public static float GetMinSize(RectTransform rect, int axis)
        {
            return GetLayoutProperty(rect, e => axis == 0 ? e.minWidth : e.minHeight, 0f);
        }

        public static float GetPreferredSize(RectTransform rect, int axis)
        {
            return Mathf.Max(GetMinSize(rect, axis), GetLayoutProperty(rect, e => axis == 0 ? e.preferredWidth : e.preferredHeight, 0f));
        }

        public static float GetFlexibleSize(RectTransform rect, int axis)
        {
            return GetLayoutProperty(rect, e => axis == 0 ? e.flexibleWidth : e.flexibleHeight, 0f);
        }

        // The highest-priority enabled layout element with a value (>= 0) decides; ties take the largest.
        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue)
        {
            if (rect == null)
            {
                return 0f;
            }
            float result = defaultValue;
            int priority = int.MinValue;
            foreach (ILayoutElement e in rect.GetComponents<ILayoutElement>())
            {
                if (!Behaviour.Counts(e))
                {
                    continue;
                }
                float v = property(e);
                if (v < 0f)
                {
                    continue;
                }
                if (e.layoutPriority > priority)
                {
                    priority = e.layoutPriority;
                    result = v;
                }
                else if (e.layoutPriority == priority && v > result)
                {
                    result = v;
                }
            }
            return result;
        }
    }

    public static class LayoutRebuilder
    {
        // Inputs bottom-up, then controllers top-down (self-controllers first), horizontal before vertical.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            // This stub walks the whole active tree in both passes; Unity's rebuild stops
            // descending at a rect that has no enabled layout element or controller.
            for (int axis = 0; axis < 2; axis++)
            {
                CalculateInputs(layoutRoot, axis);
                SetLayout(layoutRoot, axis);
            }
        }

        private static void CalculateInputs(RectTransform rect, int axis)
        {
            if (rect == null || !rect.gameObject.activeInHierarchy)
            {
                return;
            }
            for (int i = 0; i < rect.childCount; i++)
            {
                CalculateInputs(rect.GetChild(i) as RectTransform, axis);
            }
            foreach (Component c in rect.GetComponents<Component>())
            {
                if (c is ILayoutElement e && Behaviour.Counts(c))
                {
                    if (axis == 0)
                    {
                        e.CalculateLayoutInputHorizontal();
                    }
                    else
                    {
                        e.CalculateLayoutInputVertical();
                    }
                }
            }
        }

        private static void SetLayout(RectTransform rect, int axis)
        {
            if (rect == null || !rect.gameObject.activeInHierarchy)
            {
                return;
            }
            var controllers = new List<ILayoutController>();
            foreach (Component c in rect.GetComponents<Component>())
            {
                if (c is ILayoutController lc && Behaviour.Counts(c))
                {
                    controllers.Insert(c is ILayoutSelfController ? 0 : controllers.Count, lc);
                }
            }
            foreach (ILayoutController lc in controllers)
            {
                if (axis == 0)
                {
                    lc.SetLayoutHorizontal();
                }
                else
                {
                    lc.SetLayoutVertical();
                }
            }
            for (int i = 0; i < rect.childCount; i++)
            {
                SetLayout(rect.GetChild(i) as RectTransform, axis);
            }
        }
    }
}
