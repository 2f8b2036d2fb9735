// Stand-in for uGUI's Toggle, Slider, Scrollbar and ScrollRect (not the package): values kept, clamped and reported to their events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_IsOn;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        /// <summary>
        /// This stub only stores the value and invokes onValueChanged when it changes; Unity's
        /// Toggle also shows or hides its check graphic and informs its toggle group.
        /// </summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn != value)
                {
                    m_IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        private void InternalToggle()
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                InternalToggle();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            InternalToggle();
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] protected float m_Value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public RectTransform fillRect { get; set; }
        public RectTransform handleRect { get; set; }
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; this.value = m_Value; } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; this.value = m_Value; } }

        /// <summary>
        /// This stub clamps and notifies only; Unity's Slider also rounds when wholeNumbers is set
        /// and resizes fillRect and moves handleRect to match.
        /// </summary>
        public virtual float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
                if (m_Value != v)
                {
                    m_Value = v;
                    onValueChanged.Invoke(v);
                }
            }
        }

        // Left and right step the value by a tenth of the range, up and down navigate.
        public override void OnMove(AxisEventData eventData)
        {
            // This stub steps on every left or right move; Unity steps only when no selectable
            // lies in that direction, and a vertical slider steps on up and down.
            if (!IsActive() || !IsInteractable() || (eventData.moveDir != MoveDirection.Left && eventData.moveDir != MoveDirection.Right))
            {
                base.OnMove(eventData);
                return;
            }
            float step = (m_MaxValue - m_MinValue) * 0.1f;
            value = m_Value + (eventData.moveDir == MoveDirection.Right ? step : -step);
        }
    }

    public class Scrollbar : Selectable, IBeginDragHandler, IDragHandler, IInitializePotentialDragHandler
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_Value;
        [SerializeField] private float m_Size = 0.2f;

        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        public RectTransform handleRect { get; set; }
        public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_Value != v)
                {
                    m_Value = v;
                    onValueChanged.Invoke(v);
                }
            }
        }

        /// <summary>
        /// Empty here; Unity records where inside the handle the press landed, so dragging does not
        /// make the handle jump.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        // The pointer's place along the handle's parent rect sets the value (horizontal, left to right).
        public virtual void OnDrag(PointerEventData eventData)
        {
            RectTransform area = handleRect != null ? handleRect.parent as RectTransform : null;
            Vector2 local;
            if (eventData.button != PointerEventData.InputButton.Left || area == null
                || !RectTransformUtility.ScreenPointToLocalPointInRectangle(area, eventData.position, eventData.pressEventCamera, out local))
            {
                return;
            }
            Rect r = area.rect;
            float free = r.width * (1f - m_Size);
            value = free <= 0f ? 0f : (local.x - r.x - r.width * m_Size * 0.5f) / free;
        }

        /// <summary>
        /// Empty here; Unity turns off the drag threshold so the drag starts at once.
        /// </summary>
        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public Vector2 velocity { get; set; }

        private RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }

        public void StopMovement()
        {
            velocity = Vector2.zero;
        }

        // Content bottom and height in the view's local space.
        private void ContentSpan(out float min, out float size)
        {
            Rect c = m_Content.rect;
            float a = viewRect.InverseTransformPoint(m_Content.TransformPoint(new Vector3(c.xMin, c.yMin, 0f))).y;
            float b = viewRect.InverseTransformPoint(m_Content.TransformPoint(new Vector3(c.xMax, c.yMax, 0f))).y;
            min = Mathf.Min(a, b);
            size = Mathf.Abs(b - a);
        }

        // 0 with the content's bottom at the view's bottom, 1 with its top at the view's top.
        public float verticalNormalizedPosition
        {
            get
            {
                if (m_Content == null || viewRect == null)
                {
                    return 0f;
                }
                float min, size;
                ContentSpan(out min, out size);
                Rect v = viewRect.rect;
                if (size <= v.height)
                {
                    return v.yMin > min ? 1f : 0f;
                }
                return (v.yMin - min) / (size - v.height);
            }
            set
            {
                if (m_Content == null || viewRect == null)
                {
                    return;
                }
                float min, size;
                ContentSpan(out min, out size);
                Rect v = viewRect.rect;
                Vector2 p = m_Content.anchoredPosition;
                m_Content.anchoredPosition = new Vector2(p.x, p.y + v.yMin - value * (size - v.height) - min);
            }
        }
    }
}
