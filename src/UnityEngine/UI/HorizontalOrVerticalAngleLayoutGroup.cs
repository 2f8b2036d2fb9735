/*
 * Lays out children like a horizontal or vertical layout group. CalcAlongAxis reports minimum,
 * preferred and flexible sizes to the layout system for each axis, and SetChildrenAlongAxis
 * positions the children on each axis. During the pass along the line, each child's distance from
 * the first child is stored in m_LinePositions. The axis-1 pass then shifts every child across the
 * line by that distance times the tangent of m_Angle. The shift changes only anchoredPosition
 * after placement, so the reported sizes do not grow to contain the tilted children.
 */
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// A horizontal or vertical layout group whose line of children is tilted by an angle: each
    /// child is pushed across the line by its distance along it times the tangent of the angle.
    /// </summary>
    public abstract class HorizontalOrVerticalAngleLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing = 0;
        /// <summary>
        /// In degrees; 0 gives a straight line, and near ±90 the tangent, and with it the shift,
        /// becomes very large.
        /// </summary>
        [SerializeField] protected float m_Angle = 0;
        [SerializeField] protected bool m_ChildForceExpandWidth = true;
        [SerializeField] protected bool m_ChildForceExpandHeight = true;
        [SerializeField] protected bool m_ChildControlWidth = true;
        [SerializeField] protected bool m_ChildControlHeight = true;

        // Distance of each child along the line, filled by the main-axis pass.
        private readonly List<float> m_LinePositions = new List<float>();

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }

        /// <summary>
        /// Sums the children along the line axis and takes the largest across it, padding
        /// included.
        /// </summary>
        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            float combinedPadding = axis == 0 ? padding.horizontal : padding.vertical;
            bool controlSize = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
            bool childForceExpand = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
            float totalMin = combinedPadding, totalPreferred = combinedPadding, totalFlexible = 0;
            // True for the cross axis: axis 0 of a vertical group or axis 1 of a horizontal one.
            bool alongOtherAxis = isVertical ^ (axis == 1);
            for (int i = 0; i < rectChildren.Count; i++)
            {
                GetChildSizes(rectChildren[i], axis, controlSize, childForceExpand, out float min, out float preferred, out float flexible);
                if (alongOtherAxis)
                {
                    // Across the line the group is as large as its largest child plus padding.
                    totalMin = Mathf.Max(min + combinedPadding, totalMin);
                    totalPreferred = Mathf.Max(preferred + combinedPadding, totalPreferred);
                    totalFlexible = Mathf.Max(flexible, totalFlexible);
                }
                else
                {
                    totalMin += min + spacing;
                    totalPreferred += preferred + spacing;
                    totalFlexible += flexible;
                }
            }
            if (!alongOtherAxis && rectChildren.Count > 0)
            {
                // Spacing was added after every child, so one gap is removed. For example, three
                // children of 100 with spacing 10 and no padding give 330 - 10 = 320.
                totalMin -= spacing;
                totalPreferred -= spacing;
            }
            // Preferred is never below min.
            totalPreferred = Mathf.Max(totalMin, totalPreferred);
            SetLayoutInputForAxis(totalMin, totalPreferred, totalFlexible, axis);
        }

        /// <summary>
        /// Places the children on one axis; the vertical pass, which runs last, applies the tilt.
        /// </summary>
        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            float size = rectTransform.rect.size[axis];
            bool controlSize = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
            bool childForceExpand = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
            float alignmentOnAxis = GetAlignmentOnAxis(axis);
            bool alongOtherAxis = isVertical ^ (axis == 1);
            if (alongOtherAxis)
            {
                float innerSize = size - (axis == 0 ? padding.horizontal : padding.vertical);
                for (int i = 0; i < rectChildren.Count; i++)
                {
                    RectTransform child = rectChildren[i];
                    GetChildSizes(child, axis, controlSize, childForceExpand, out float min, out float preferred, out float flexible);
                    // The child takes the inner size, kept between min and preferred, or between
                    // min and the full size if it is flexible. For example, inner 80, min 20,
                    // preferred 50 gives 50, or 80 if flexible.
                    float requiredSpace = Mathf.Clamp(innerSize, min, flexible > 0 ? size : preferred);
                    float startOffset = GetStartOffset(axis, requiredSpace);
                    if (controlSize)
                    {
                        SetChildAlongAxis(child, axis, startOffset, requiredSpace);
                    }
                    else
                    {
                        // When the size is not controlled, the child keeps its own size and is
                        // shifted by the alignment inside the space.
                        SetChildAlongAxis(child, axis, startOffset + (requiredSpace - child.sizeDelta[axis]) * alignmentOnAxis);
                    }
                }
            }
            else
            {
                float pos = axis == 0 ? padding.left : padding.top;
                float itemFlexibleMultiplier = 0;
                float surplusSpace = size - GetTotalPreferredSize(axis);
                if (surplusSpace > 0)
                {
                    if (GetTotalFlexibleSize(axis) == 0)
                    {
                        // With no flexible children the block keeps its preferred size and is
                        // moved by the alignment instead.
                        pos = GetStartOffset(axis, GetTotalPreferredSize(axis) - (axis == 0 ? padding.horizontal : padding.vertical));
                    }
                    else
                    {
                        // Surplus space per unit of flexibility; e.g. surplus 60 and total
                        // flexible 3 give 20 per unit.
                        itemFlexibleMultiplier = surplusSpace / GetTotalFlexibleSize(axis);
                    }
                }
                float minMaxLerp = 0;
                if (GetTotalMinSize(axis) != GetTotalPreferredSize(axis))
                {
                    // Sizes lie between min and preferred when the group is smaller than
                    // preferred. For example, min 200, preferred 300 and size 250 give 0.5.
                    minMaxLerp = Mathf.Clamp01((size - GetTotalMinSize(axis)) / (GetTotalPreferredSize(axis) - GetTotalMinSize(axis)));
                }
                float start = pos;
                m_LinePositions.Clear();
                for (int i = 0; i < rectChildren.Count; i++)
                {
                    RectTransform child = rectChildren[i];
                    GetChildSizes(child, axis, controlSize, childForceExpand, out float min, out float preferred, out float flexible);
                    float childSize = Mathf.Lerp(min, preferred, minMaxLerp) + flexible * itemFlexibleMultiplier;
                    if (controlSize)
                    {
                        SetChildAlongAxis(child, axis, pos, childSize);
                    }
                    else
                    {
                        SetChildAlongAxis(child, axis, pos + (childSize - child.sizeDelta[axis]) * alignmentOnAxis);
                    }
                    // Distances are measured from the first child, so that child never moves and
                    // the tilt turns about it.
                    m_LinePositions.Add(pos - start);
                    pos += childSize + spacing;
                }
            }
            // The LayoutGroup sets axis 0 before axis 1, so for a horizontal group the distances
            // were stored by the earlier axis-0 pass.
            if (axis == 1)
            {
                ApplyAngle(isVertical);
            }
        }

        // Down a vertical line the children move right; along a horizontal line they move up.
        private void ApplyAngle(bool isVertical)
        {
            float tangent = Mathf.Tan(m_Angle * Mathf.Deg2Rad);
            int crossAxis = isVertical ? 0 : 1;
            // Both counts bound the loop in case the children changed since the distances were
            // stored.
            for (int i = 0; i < rectChildren.Count && i < m_LinePositions.Count; i++)
            {
                Vector2 position = rectChildren[i].anchoredPosition;
                // For example, at 30° (tangent about 0.577) a child 100 units along the line moves
                // about 57.7 units across it.
                position[crossAxis] += m_LinePositions[i] * tangent;
                rectChildren[i].anchoredPosition = position;
            }
        }

        private void GetChildSizes(RectTransform child, int axis, bool controlSize, bool childForceExpand, out float min, out float preferred, out float flexible)
        {
            if (!controlSize)
            {
                // sizeDelta equals the child's size only when its anchors coincide.
                min = child.sizeDelta[axis];
                preferred = min;
                flexible = 0;
            }
            else
            {
                min = LayoutUtility.GetMinSize(child, axis);
                preferred = LayoutUtility.GetPreferredSize(child, axis);
                flexible = LayoutUtility.GetFlexibleSize(child, axis);
            }
            if (childForceExpand)
            {
                // Force expand gives every child a flexible size of at least 1, so surplus space
                // is shared among all of them.
                flexible = Mathf.Max(flexible, 1);
            }
        }
    }
}
