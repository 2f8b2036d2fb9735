// Stand-in for Unity's RectTransform and RectTransformUtility (not the engine): anchors, pivot and a rect computed from the parent rect.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public enum Edge
        {
            Left = 0,
            Right = 1,
            Top = 2,
            Bottom = 3
        }

        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        public Vector2 anchorMin { get { return m_AnchorMin; } set { Vector2 p = anchoredPosition; m_AnchorMin = value; anchoredPosition = p; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { Vector2 p = anchoredPosition; m_AnchorMax = value; anchoredPosition = p; } }
        public Vector2 pivot { get { return m_Pivot; } set { Vector2 p = anchoredPosition; m_Pivot = value; anchoredPosition = p; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { Vector2 p = anchoredPosition; m_SizeDelta = value; anchoredPosition = p; } }

        private Vector2 ParentSize()
        {
            RectTransform p = parent as RectTransform;
            return p != null ? p.rect.size : Vector2.zero;
        }

        // Where the pivot sits in the parent's local space when anchoredPosition is zero.
        private Vector2 AnchorReference()
        {
            RectTransform p = parent as RectTransform;
            if (p == null)
            {
                return Vector2.zero;
            }
            Rect r = p.rect;
            return new Vector2(r.x + r.width * Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x),
                r.y + r.height * Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
        }

        /// <summary>
        /// This stub stores localPosition and derives this from it, so when the parent rect later
        /// changes size, the child stays put and anchoredPosition shifts; Unity keeps
        /// anchoredPosition and moves the child.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { Vector3 l = localPosition; return new Vector2(l.x, l.y) - AnchorReference(); }
            set { Vector2 a = AnchorReference() + value; localPosition = new Vector3(a.x, a.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set { anchoredPosition = new Vector2(value.x, value.y); Vector3 l = localPosition; localPosition = new Vector3(l.x, l.y, value.z); }
        }

        public Rect rect
        {
            get
            {
                Vector2 ps = ParentSize();
                float w = ps.x * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
                float h = ps.y * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get { Vector2 a = anchoredPosition; return new Vector2(a.x - m_SizeDelta.x * m_Pivot.x, a.y - m_SizeDelta.y * m_Pivot.y); }
            set
            {
                Vector2 d = value - offsetMin;
                Vector2 a = anchoredPosition;
                m_SizeDelta -= d;
                anchoredPosition = new Vector2(a.x + d.x * (1 - m_Pivot.x), a.y + d.y * (1 - m_Pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get { Vector2 a = anchoredPosition; return new Vector2(a.x + m_SizeDelta.x * (1 - m_Pivot.x), a.y + m_SizeDelta.y * (1 - m_Pivot.y)); }
            set
            {
                Vector2 d = value - offsetMax;
                Vector2 a = anchoredPosition;
                m_SizeDelta += d;
                anchoredPosition = new Vector2(a.x + d.x * m_Pivot.x, a.y + d.y * m_Pivot.y);
            }
        }

        /// <summary>
        /// A null array or one shorter than four throws here; Unity logs an error and returns.
        /// </summary>
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 ps = ParentSize();
            Vector2 s = m_SizeDelta;
            if (axis == Axis.Horizontal)
            {
                s.x = size - ps.x * (m_AnchorMax.x - m_AnchorMin.x);
            }
            else
            {
                s.y = size - ps.y * (m_AnchorMax.y - m_AnchorMin.y);
            }
            sizeDelta = s;
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            bool vertical = edge == Edge.Top || edge == Edge.Bottom;
            bool end = edge == Edge.Top || edge == Edge.Right;
            float anchor = end ? 1f : 0f;
            Vector2 aMin = m_AnchorMin, aMax = m_AnchorMax, s = m_SizeDelta, p = anchoredPosition;
            float pv = vertical ? m_Pivot.y : m_Pivot.x;
            float pos = end ? -inset - size * (1 - pv) : inset + size * pv;
            if (vertical)
            {
                aMin.y = anchor; aMax.y = anchor; s.y = size; p.y = pos;
            }
            else
            {
                aMin.x = anchor; aMax.x = anchor; s.x = size; p.x = pos;
            }
            m_AnchorMin = aMin;
            m_AnchorMax = aMax;
            m_SizeDelta = s;
            anchoredPosition = p;
        }
    }

    public static class RectTransformUtility
    {
        private static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            // Without a camera this stub puts the point at the rect's own depth and ignores any
            // tilt; Unity casts a forward ray from the screen point onto the rect's plane, so
            // tilted rects give other points.
            if (cam == null)
            {
                worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
                return true;
            }
            Ray ray = cam.ScreenPointToRay(new Vector3(screenPoint.x, screenPoint.y, 0f));
            Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
            float distance;
            bool hit = plane.Raycast(ray, out distance);
            worldPoint = hit ? ray.GetPoint(distance) : Vector3.zero;
            return hit;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world;
            if (ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world))
            {
                Vector3 l = rect.InverseTransformPoint(world);
                localPoint = new Vector2(l.x, l.y);
                return true;
            }
            localPoint = Vector2.zero;
            return false;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return new Vector2(worldPoint.x, worldPoint.y);
            }
            Vector3 s = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(s.x, s.y);
        }
    }
}
