// Stand-in for Unity's Camera (not the engine): projection settings kept; screen, viewport and world conversions computed from its transform, field of view, aspect, rect and ortho size.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float fixedAspect = -1f;

        public enum MonoOrStereoscopicEye { Left = 0, Right = 1, Mono = 2 }

        public static Camera current { get { return null; } }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }
        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public bool useOcclusionCulling { get; set; } = true;

        int targetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        int targetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public int pixelWidth { get { return Mathf.Max(1, Mathf.RoundToInt(targetWidth * rect.width)); } }
        public int pixelHeight { get { return Mathf.Max(1, Mathf.RoundToInt(targetHeight * rect.height)); } }
        public float aspect
        {
            get { return fixedAspect > 0f ? fixedAspect : (float)pixelWidth / pixelHeight; }
            set { fixedAspect = value; }
        }

        public Matrix4x4 worldToCameraMatrix
        {
            get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                float n = nearClipPlane, f = farClipPlane;
                if (orthographic)
                {
                    m.m00 = 1f / (orthographicSize * aspect); m.m11 = 1f / orthographicSize;
                    m.m22 = -2f / (f - n); m.m23 = -(f + n) / (f - n); m.m33 = 1f;
                }
                else
                {
                    float t = 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                    m.m00 = t / aspect; m.m11 = t;
                    m.m22 = -(f + n) / (f - n); m.m23 = -2f * f * n / (f - n); m.m32 = -1f;
                }
                return m;
            }
        }

        /// <summary>
        /// Renders nothing, unlike Unity, which renders the camera's view on call.
        /// </summary>
        public void Render() { }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 e = worldToCameraMatrix.MultiplyPoint3x4(position);
            float d = -e.z;
            if (orthographic) return new Vector3(e.x / (orthographicSize * aspect) * 0.5f + 0.5f, e.y / orthographicSize * 0.5f + 0.5f, d);
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(e.x / (d * t * aspect) * 0.5f + 0.5f, e.y / (d * t) * 0.5f + 0.5f, d);
        }
        /// <summary>
        /// The eye is ignored and the mono projection used.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position, MonoOrStereoscopicEye eye) { return WorldToViewportPoint(position); }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hy = orthographic ? orthographicSize : position.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 e = new Vector3((position.x * 2f - 1f) * hy * aspect, (position.y * 2f - 1f) * hy, -position.z);
            return worldToCameraMatrix.inverse.MultiplyPoint3x4(e);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position, MonoOrStereoscopicEye eye) { return ViewportToWorldPoint(position); }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * pixelWidth + rect.x * targetWidth, position.y * pixelHeight + rect.y * targetHeight, position.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3((position.x - rect.x * targetWidth) / pixelWidth, (position.y - rect.y * targetHeight) / pixelHeight, position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
}
