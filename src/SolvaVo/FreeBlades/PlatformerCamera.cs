/*
 * Keeps an orthographic camera following a GameCharacter. The target's horizontal screen position
 * moves the camera's world z, and its vertical screen position moves the camera's world y. Start
 * turns two HUD RectTransforms into viewport-space rectangles: one holds the thresholds for
 * rightward and upward following, the other for leftward and downward. It then pulls the camera
 * toward the target with ten calls to CenterCameraOnTarget. From then on, LateUpdate moves the
 * camera only while the target is past a threshold and moving beyond it, scaled by how deep into
 * the rectangle it is and by its velocity. speed_ is scratch state that every step rewrites.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class PlatformerCamera : MonoBehaviour
    {

        /// <summary>
        /// Half-height and half-width of the orthographic view in world units, filled in by Start.
        /// </summary>
        Vector2 size_ = Vector2.one;

        /// <summary>
        /// Viewport coordinates (0..1) of the top-right and bottom-left corners of
        /// cameraRectangleRightUp_; the bottom-left x and y are the thresholds for rightward and
        /// upward following.
        /// </summary>
        Vector3 rightCenterRightUp_ = Vector3.zero;
        Vector3 rightCenterLeftDown_ = Vector3.zero;

        /// <summary>
        /// Same pair for cameraRectangleLeftDown_; its top-right x and y are the thresholds for
        /// leftward and downward following.
        /// </summary>
        Vector3 leftCenterRightUp_ = Vector3.zero;
        Vector3 leftCenterLeftDown_ = Vector3.zero;

        Vector3 speed_ = Vector3.zero;

        public Camera camera_;
        public Camera hudCamera_;

        public GameCharacter cameraTarget_;
        public RectTransform cameraRectangleRightUp_;
        public RectTransform cameraRectangleLeftDown_;

        void Start()
        {
            size_.y = camera_.orthographicSize;
            // Half-width from the aspect ratio: orthographicSize 5 on a 1920x1080 screen gives
            // 5*1920/1080 ≈ 8.89.
            size_.x = size_.y * Screen.width / Screen.height;

            Vector3[] corners = new Vector3[4];


            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so index 0 is
            // bottom-left and 2 is top-right; going through the HUD camera gives fractions
            // compared later against the main camera's viewport points.
            cameraRectangleRightUp_.GetWorldCorners(corners);
            rightCenterRightUp_ = hudCamera_.WorldToViewportPoint(corners[2]);
            rightCenterLeftDown_ = hudCamera_.WorldToViewportPoint(corners[0]);

            cameraRectangleLeftDown_.GetWorldCorners(corners);
            leftCenterRightUp_ = hudCamera_.WorldToViewportPoint(corners[2]);
            leftCenterLeftDown_ = hudCamera_.WorldToViewportPoint(corners[0]);

            int i;
            // Each call moves the camera by the target's viewport offset from the center point,
            // used directly as world units, so repeated calls step it closer before the first
            // frame.
            for (i = 0; i < 10; i++)
            {
                CenterCameraOnTarget();
            }
        }

        void CenterCameraOnTarget()
        {
            // Viewport point the target is pulled toward: horizontal middle, 5% up from the
            // bottom.
            Vector2 center = new Vector2(0.5f, 0.05f);
            float speed = 1.0f;
            Vector3 cp = camera_.transform.position;
            Vector3 tp = cameraTarget_.transform.position;

            Vector3 tpv = camera_.WorldToViewportPoint(tp);

            // Target right of the right threshold: z moves by its offset from center, so tpv.x 0.7
            // gives +0.2.
            if (tpv.x > rightCenterLeftDown_.x)
            {
                float dist = 1.0f * (tpv.x - center.x);
                speed_ = Vector3.zero;
                speed_.z = dist;
                cp.z += speed * speed_.z;
            }
            else if (tpv.x < leftCenterRightUp_.x)
            {
                // Negated twice, so speed_.z equals tpv.x - 0.5 and is negative here: tpv.x 0.2
                // moves z by -0.3.
                float dist = -1.0f * (tpv.x - center.x);
                speed_ = Vector3.zero;
                speed_.z = -dist;
                cp.z += speed * speed_.z;
            }

            if (tpv.y > rightCenterLeftDown_.y)
            {
                // Vertical offset is measured from 0.05, so tpv.y 0.6 raises the camera by 0.55.
                float dist = 1.0f * (tpv.y - center.y);
                speed_ = Vector3.zero;
                speed_.y = dist;
                cp.y += speed * speed_.y;
            }
            else if (tpv.y < leftCenterRightUp_.y)
            {
                float dist = -1.0f * (tpv.y - center.y);
                speed_ = Vector3.zero;
                speed_.y = -dist;
                cp.y += speed * speed_.y;
            }

            camera_.transform.position = cp;
        }

        void Update()
        { }

        void LateUpdate()
        {
            float deltaTime = Time.deltaTime;

            Vector3 tv = cameraTarget_.GetVelocity();

            float vz = tv.z;
            float vy = tv.y;
            float limit = 2.2f;
            // The clamp in force is 100.2; the 2.2 assignment is overwritten.
            limit = 100.2f;

            Vector3 cp = camera_.transform.position;
            Vector3 tp = camera_.WorldToViewportPoint(cameraTarget_.transform.position);

            // Horizontal follow happens only when the target moves toward a threshold it has
            // already crossed; otherwise z stays put.
            if (vz > 0.0f)
            {
                if (tp.x > rightCenterLeftDown_.x)
                {
                    // Fraction of the way across the right rectangle: edges 0.6 and 0.8 with tp.x
                    // 0.7 give 0.5, and with tv.z 4 the camera moves 2 units per second.
                    float dist = 1.0f * (tp.x - rightCenterLeftDown_.x) / (rightCenterRightUp_.x - rightCenterLeftDown_.x);

                    speed_ = Vector3.zero;
                    speed_.z = dist * tv.z;

                    if (speed_.z > limit)
                    {
                        speed_.z = limit;
                    }
                    else if (speed_.z < -limit)
                    {
                        speed_.z = -limit;
                    }
                    cp.z += speed_.z * deltaTime;
                }
            }
            else if (vz < 0.0f)
            {
                if (tp.x < leftCenterRightUp_.x)
                {
                    // Same fraction for the left rectangle, measured leftward from its right edge:
                    // edges 0.2 and 0.4 with tp.x 0.3 give 0.5, and the negative tv.z keeps the
                    // step negative.
                    float dist = -1.0f * (tp.x - leftCenterRightUp_.x) / (leftCenterRightUp_.x - leftCenterLeftDown_.x);

                    speed_ = Vector3.zero;
                    speed_.z = dist * tv.z;

                    if (speed_.z > limit)
                    {
                        speed_.z = limit;
                    }
                    else if (speed_.z < -limit)
                    {
                        speed_.z = -limit;
                    }
                    cp.z += speed_.z * deltaTime;
                }
            }

            // Vertical follow uses the same rule, but its speed is not clamped.
            if (vy > 0.0f)
            {
                if (tp.y > rightCenterLeftDown_.y)
                {
                    float dist = 1.0f * (tp.y - rightCenterLeftDown_.y) / (rightCenterRightUp_.y - rightCenterLeftDown_.y);
                    speed_ = Vector3.zero;
                    speed_.y = dist * tv.y;
                    cp.y += speed_.y * deltaTime;
                }
            }
            else if (vy < 0.0f)
            {
                if (tp.y < leftCenterRightUp_.y)
                {
                    float dist = -1.0f * (tp.y - leftCenterRightUp_.y) / (leftCenterRightUp_.y - leftCenterLeftDown_.y);
                    speed_ = Vector3.zero;
                    speed_.y = dist * tv.y;
                    cp.y += speed_.y * deltaTime;
                }
            }

            camera_.transform.position = cp;
        }
    }
}
