/*
 * Each frame, frames the active player characters on the plane x = 0, which the camera faces while
 * looking roughly along -X. LateUpdate sizes the view from the targets' Y and Z spread and picks a
 * focus point, adding look-ahead and a dead zone when there is only one target. It turns that size
 * into a distance along the view axis. It then raycasts from the current view centre for tagged
 * collision limits, clamps the visible rectangle into them, refits it to the screen aspect and
 * solves for the camera position. The result is smoothed, the clip planes are set around the
 * plane, and the optional border objects are moved to the screen edges. Start must run first to
 * set the layer mask, rotation and FOV.
 */
using System.Collections.Generic;
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades {
    public class GameLimitedCamera : MonoBehaviour
    {
        public Camera gameCamera;

        public float targetOffsetY = 1;
        public float defaultCameraWidth = 10;
        public float defaultCameraHeight = 10;
        public float maxCameraWidth = 15;
        public float maxCameraHeight = 15;

        public float defaultCameraAngle = 1.136f;
        public float defaultCameraFov = 7;
        public float defaultNearDistanceFromLevel = 10;
        public float defaultFarDistanceFromLevel = -10;
        public float defaultDualForwardFocusLeftPosition = 0.33f;
        public float defaultDualForwardFocusRightPosition = 0.66f;
        public float defaultDualForwardFocusSpeed = 1;
        public float defaultDualForwardFocusTime = 0.25f;
        public float cameraSmoothTime = 0.075f;
        public float cameraMaxSpeed = 100f;
        public float mainCameraTargetWeight = 4f;
        public float defaultCameraTargetWeight = 1f;
        public float targetBorderZ = 0.3f;
        public float targetPixelBorderZ = 10f;

        private const string CAMERA_COLLISION_UP_TAG = "CameraCollisionUp";
        private const string CAMERA_COLLISION_DOWN_TAG = "CameraCollisionDown";
        private const string CAMERA_COLLISION_LEFT_TAG = "CameraCollisionLeft";
        private const string CAMERA_COLLISION_RIGHT_TAG = "CameraCollisionRight";
        
        /// <summary>
        /// Bitmask of the single CameraCollision layer. It is static and set in Start, so every
        /// raycast in LateUpdate needs Start to have run first.
        /// </summary>
        private static int CameraCollitionLayerMask;
        
        /// <summary>
        /// Holds the camera position before smoothing; it is written and read only within one
        /// LateUpdate pass.
        /// </summary>
        private Vector3 targetPosition;
        private float activeCameraWidth;
        private float activeCameraHeight;

        public GameObject leftBorderObject;
        public GameObject rightBorderObject;

        /// <summary>
        /// Scale given to both border objects every frame, just before they are moved to the view
        /// edges.
        /// </summary>
        public Vector3 borderObjectSize;

        ITargetable GetCameraTarget()
        {
            ITargetable firstPlayerCharacter = GameManager.GetFirstPlayerCharacter();
			
            if (firstPlayerCharacter != null) 
            {
                return firstPlayerCharacter;
            }
            else
            {
                return null;
            }
        }
        
        List<ITargetable> GetCameraTargets()
        {
            return GameManager.GetActivePlayerCharacters();
        }
        
        void Start()
        {
            CameraCollitionLayerMask = 1 << LayerMask.NameToLayer("CameraCollision");
            
            // Pitch by defaultCameraAngle degrees plus yaw -90 points forward along -X with a
            // slight tilt, and points the camera's right along +Z. The plane intersections in
            // LateUpdate divide by forward.x, so they rely on this rotation.
            gameCamera.transform.eulerAngles = new Vector3(defaultCameraAngle, -90, 0);
            gameCamera.fieldOfView = defaultCameraFov;
        }
        
        void LateUpdate()
        {
            // Index 0 is treated as the main target. With no targets the method returns early and
            // the camera keeps its last position.
            List<ITargetable> targets = GetCameraTargets();

            if (targets.Count == 0)
            {
                return;
            }

            float deltaTime = GameTimer.DeltaTime();
            Vector3 cameraPos = gameCamera.transform.position;
            Vector3 ortogonalCameraForward = gameCamera.transform.forward;
            // Ray parameter at which the view axis crosses the plane x = 0; leverPoint is that
            // crossing, the point the camera currently centres on.
            float cameraLeverDistance = -cameraPos.x / ortogonalCameraForward.x;
            Vector3 leverPoint = cameraPos + cameraLeverDistance * ortogonalCameraForward;

            Quaternion cameraRotation = gameCamera.transform.rotation;
            float screenAspectRatio = gameCamera.aspect;
            float halfOrtographicFov = gameCamera.fieldOfView * 0.5f;
            // The horizontal half angle comes from tan(h) = tan(v) * aspect. For example, a 7
            // degree FOV (half angle 3.5) at 16:9 gives about 6.2 degrees.
            float halfOrtographicFovH = Mathf.Atan(Mathf.Tan(halfOrtographicFov * Mathf.Deg2Rad) 
                * screenAspectRatio) * Mathf.Rad2Deg;

            Vector3 averageTarget;

            int mainPlayerCharacter = 0;
            float mainCameraTargetWeightLocal = mainCameraTargetWeight;
            float defaultCameraTargetWeightLocal = defaultCameraTargetWeight;

            Vector3 pixelTargetPosition = new Vector3(0, 0);
            float targetPixelWeightSum = 0;
            pixelTargetPosition = targets[mainPlayerCharacter].GetCameraPosition(targetOffsetY) * mainCameraTargetWeightLocal;
            targetPixelWeightSum = mainCameraTargetWeightLocal;

            // After the loop, bordersUp holds the smallest z and y among the targets and
            // bordersDown the largest. Both start at the main target's point.
            Vector3 bordersUp = targets[mainPlayerCharacter].GetCameraPosition(targetOffsetY);
            Vector3 bordersDown = targets[mainPlayerCharacter].GetCameraPosition(targetOffsetY);

            for (int i = 0; i < targets.Count; ++i)
            {
                ITargetable t = targets[i];

                if (i != mainPlayerCharacter)
                {
                    // Targets other than the main one are moved to x = 0 and given an extra
                    // targetOffsetY on y before they widen the box; the main target's point is
                    // used as returned.
                    Vector3 p = t.GetCameraPosition(targetOffsetY);
                    p.x = 0;
                    p.y += targetOffsetY;
                    pixelTargetPosition += p * defaultCameraTargetWeightLocal;
                    targetPixelWeightSum += defaultCameraTargetWeightLocal;

                    if (bordersUp.z > p.z)
                    {
                        bordersUp.z = p.z;
                    }

                    if (bordersDown.z < p.z)
                    {
                        bordersDown.z = p.z;
                    }
                    
                    if (bordersUp.y > p.y)
                    {
                        bordersUp.y = p.y;
                    }

                    if (bordersDown.y < p.y)
                    {
                        bordersDown.y = p.y;
                    }
                }
            }

            activeCameraWidth = defaultCameraWidth;
            activeCameraHeight = defaultCameraHeight;

            float topBorder = 0.4f;
            float topFloatBorder = 0.6f;

            float downBorder = 0.4f;
            float downFloatBorder = 0.6f;

            // Z spread of the targets. For a single target it is zero, which the linear maps below
            // turn into a below-default size that the clamp later raises back to the default.
            float deltaDistance = bordersDown.z - bordersUp.z;
            
            { //Width
                float defaultCameraWidthBorderGate = defaultCameraWidth * topBorder;
                float maxCameraWidthBorderGate = maxCameraWidth * topFloatBorder;
                
                // Linear map through (defaultWidth * 0.4, defaultWidth) and (maxWidth * 0.6,
                // maxWidth). With the defaults, a = 5 / 5 = 1 and b = 15 - 9 = 6, so a Z spread of
                // 6 gives a width of 12.
                float calcCameraSize = (maxCameraWidth - defaultCameraWidth)//diff in camera width
                                     / (maxCameraWidthBorderGate - defaultCameraWidthBorderGate);
                //y = ax + b
                float calcCameraSizeOffset = maxCameraWidth - calcCameraSize * maxCameraWidthBorderGate;//offset to move
                activeCameraWidth = calcCameraSize * deltaDistance + calcCameraSizeOffset;
            }
            
            { //Height
                // Same map for the Y spread; with equal default and max values, a Y spread of 2
                // gives a height of 8.
                float deltaDistanceY = bordersDown.y - bordersUp.y;
                float defaultCameraHeightBorderGate = defaultCameraHeight * downBorder;
                float maxCameraHeightBorderGate = maxCameraHeight * downFloatBorder;
                //y = ax + b
                float calcCameraSize = (maxCameraHeight - defaultCameraHeight)
                                       / (maxCameraHeightBorderGate - defaultCameraHeightBorderGate);
                float calcCameraSizeOffset = maxCameraHeight - calcCameraSize * maxCameraHeightBorderGate;

                activeCameraHeight = calcCameraSize * deltaDistanceY + calcCameraSizeOffset;
            }

            float targetLocalWidth = activeCameraWidth / defaultCameraWidth;
            float targetLocalHeight = activeCameraHeight / defaultCameraHeight;
            
            // The larger relative growth drives both sizes, so the framed area keeps the default
            // width-to-height ratio. For example, width 12 and height 8 give ratios 1.2 and 0.8,
            // so both become 12, and each is then clamped to its default..max range.
            float localSize = Mathf.Max(targetLocalWidth, targetLocalHeight);

            activeCameraWidth = Mathf.Clamp(localSize * defaultCameraWidth, defaultCameraWidth, maxCameraWidth);
            activeCameraHeight = Mathf.Clamp(localSize * defaultCameraHeight, defaultCameraHeight, maxCameraHeight);

            // Midpoint of the targets' box; with several targets this is used as the focus
            // unchanged.
            Vector3 averageBorderTarget = (bordersUp + bordersDown) * 0.5f;

            averageTarget = averageBorderTarget;

            // A single target instead gets a Z focus with look-ahead, measured against the visible
            // span at the level plane from the current camera.
            if (targets.Count == 1)
            {
                Vector3 frustumUp = cameraRotation * Quaternion.Euler(0, -halfOrtographicFovH, 0) * Vector3.forward;
                float frustumUpT = -cameraPos.x / frustumUp.x;
                Vector3 frustumUpPoint = cameraPos + frustumUpT * frustumUp;

                Vector3 frustumDown = cameraRotation * Quaternion.Euler(0, halfOrtographicFovH, 0) * Vector3.forward;
                float frustumDownT = -cameraPos.x / frustumDown.x;
                Vector3 frustumDownPoint = cameraPos + frustumDownT * frustumDown;
                    
                // Visible Z span at the plane. For example, a span of 20 puts the right zone
                // border 0.16 * 20 = 3.2 above leverPoint.z and the left border 0.17 * 20 = 3.4
                // below it.
                float distanceZ = frustumDownPoint.z - frustumUpPoint.z;

                float topOffsetZ = defaultDualForwardFocusRightPosition * distanceZ - distanceZ * 0.5f;
                float downOffsetZ = defaultDualForwardFocusLeftPosition * distanceZ - distanceZ * 0.5f;

                float rightBorderZ = leverPoint.z + topOffsetZ;
                float leftBorderZ = leverPoint.z + downOffsetZ;

                Vector3 velocity = targets[mainPlayerCharacter].GetVelocity();

                bool isFacingLeft = !targets[mainPlayerCharacter].IsFacingRight();
                bool canBeMovedByController = targets[mainPlayerCharacter].CanBeMovedByController();
                float velocityMin = 0.2f;
                float overshootValue = 1 + defaultDualForwardFocusSpeed;
                float sizeVelocity = defaultDualForwardFocusTime;

                // Moving left (vz below -0.2) while facing left and controllable leads the focus
                // (1 + speed) * vz * time from leverPoint, which is 0.5 * vz with the defaults, so
                // vz = -4 gives leverPoint - 2. The lead is capped where the target would sit at
                // the 0.66 mark of the view.
                if ((velocity.z < -velocityMin && isFacingLeft && canBeMovedByController))
                {
                    float minTopZ = averageTarget.z - defaultDualForwardFocusRightPosition * distanceZ + distanceZ * 0.5f;
                    float vel = velocity.z;
                    averageTarget.z = leverPoint.z + overshootValue * vel * sizeVelocity;
                    if (averageTarget.z < minTopZ)
                        averageTarget.z = minTopZ;
                }
                else if ((velocity.z > velocityMin && !isFacingLeft && canBeMovedByController))
                {
                    // Mirror case for moving right; here the cap stops the target from going
                    // further left than the 0.33 mark.
                    float maxDownZ = averageTarget.z - defaultDualForwardFocusLeftPosition * distanceZ + distanceZ * 0.5f;
                    float vel = velocity.z;
                    averageTarget.z = leverPoint.z + overshootValue * vel * sizeVelocity;
                    if (averageTarget.z > maxDownZ)
                        averageTarget.z = maxDownZ;
                }
                else if (averageTarget.z >= rightBorderZ)
                {
                    // A target past the right zone border while not running ahead is recentred so
                    // that it sits on the 0.66 mark.
                    averageTarget.z = averageTarget.z - defaultDualForwardFocusRightPosition * distanceZ + distanceZ * 0.5f;
                }
                else if (averageTarget.z <= leftBorderZ)
                {
                    // A target past the left zone border is recentred so that it sits on the 0.33
                    // mark.
                    averageTarget.z = averageTarget.z - defaultDualForwardFocusLeftPosition * distanceZ + distanceZ * 0.5f;
                }
                else
                {
                    // Inside the dead zone the focus stays on leverPoint, so the camera does not
                    // move along Z.
                    averageTarget.z = leverPoint.z;
                }
            }

            // Slides the focus along the view axis onto the plane x = 0.
            cameraLeverDistance = -averageTarget.x / ortogonalCameraForward.x;
            Vector3 newAverageTarget = averageTarget + cameraLeverDistance * ortogonalCameraForward;

            // Distance along the view axis at which the chosen width fits the horizontal FOV and
            // the height fits the vertical FOV; the larger distance wins. With FOV 7 and height
            // 10, 5 / tan(3.5 degrees) is about 81.7.
            float distanceHor = 0.5f * activeCameraWidth / Mathf.Tan(halfOrtographicFovH * Mathf.Deg2Rad);
            float distanceVer = 0.5f * activeCameraHeight / Mathf.Tan(halfOrtographicFov * Mathf.Deg2Rad);
            float distance = Mathf.Max(distanceHor, distanceVer);

            // Find final camera frustum size and position based on camera to target vector
            targetPosition = newAverageTarget - distance * ortogonalCameraForward;
            
            //collider
            float rayLength = 100;
            // World limits taken from tagged CameraCollision colliders. Each search starts at
            // leverPoint, and when nothing tagged is hit it falls back to the cast origin plus or
            // minus rayLength.
            float topValue = 0;
            float leftValue = 0;
            float rightValue = 0;
            float downValue = 0;
            {
                Vector3 direction = leverPoint;
                bool done = true;

                done = true;
                while (done)
                {
                    // A collider on the layer without the wanted tag is stepped through: the cast
                    // restarts 0.1 units past its hit point.
                    if (Physics.Raycast(direction, Vector3.up, out RaycastHit hit, rayLength, CameraCollitionLayerMask, QueryTriggerInteraction.UseGlobal))
                    {
                        if (hit.collider.CompareTag(CAMERA_COLLISION_UP_TAG))
                        {
                            topValue = hit.point.y;
                            done = false;
                        }
                        else
                        {
                            direction = hit.point + 0.1f * Vector3.up;
                        }
                    }
                    else
                    {
                        topValue = direction.y + rayLength;
                        done = false;
                    }
                }

                direction = leverPoint;
                done = true;
                while (done)
                {
                    if (Physics.Raycast(direction, Vector3.down, out RaycastHit hit, rayLength, CameraCollitionLayerMask, QueryTriggerInteraction.UseGlobal))
                    {
                        if (hit.collider.CompareTag(CAMERA_COLLISION_DOWN_TAG))
                        {
                            downValue = hit.point.y;
                            done = false;
                        }
                        else
                        {
                            direction = hit.point + 0.1f * Vector3.down;
                        }
                    }
                    else
                    {
                        downValue = direction.y - rayLength;
                        done = false;
                    }
                }

                direction = leverPoint;
                done = true;
                while (done)
                {
                    // Left is searched toward -Z and right toward +Z, which matches the view's
                    // horizontal axis under the Start rotation.
                    if (Physics.Raycast(direction, Vector3.back, out RaycastHit hit, rayLength, CameraCollitionLayerMask))
                    {
                        if (hit.collider.CompareTag(CAMERA_COLLISION_LEFT_TAG))
                        {
                            leftValue = hit.point.z;
                            done = false;
                        }
                        else
                        {
                            direction = hit.point + 0.1f * Vector3.back;
                        }
                    }
                    else
                    {
                        leftValue = direction.z - rayLength;
                        done = false;
                    }
                }

                direction = leverPoint;
                done = true;
                while (done)
                {
                    if (Physics.Raycast(direction, Vector3.forward, out RaycastHit hit, rayLength, CameraCollitionLayerMask, QueryTriggerInteraction.UseGlobal))
                    {
                        if (hit.collider.CompareTag(CAMERA_COLLISION_RIGHT_TAG))
                        {
                            rightValue = hit.point.z;
                            done = false;
                        }
                        else
                        {
                            direction = hit.point + 0.1f * Vector3.forward;
                        }
                    }
                    else
                    {
                        rightValue = direction.z + rayLength;
                        done = false;
                    }
                }
            }

            // Rays from targetPosition through the top, bottom, left and right edge centres of the
            // view, each meeting x = 0. hozintalHalfFrustrumCenter is the top edge point and
            // hozintalHalfFrustrumDown the bottom one.
            Vector3 hozintalHalfFrustrum = cameraRotation * Quaternion.Euler(-halfOrtographicFov, 0, 0) * Vector3.forward;
            float t1 = -targetPosition.x / hozintalHalfFrustrum.x;
            Vector3 hozintalHalfFrustrumCenter = targetPosition + t1 * hozintalHalfFrustrum;

            Vector3 frustumDown1 = cameraRotation * Quaternion.Euler(halfOrtographicFov, 0, 0) * Vector3.forward;
            float t2 = -targetPosition.x / frustumDown1.x;
            Vector3 hozintalHalfFrustrumDown = targetPosition + t2 * frustumDown1;

            Vector3 horizontalHalfFrustrumLeft = cameraRotation * Quaternion.Euler(0, -halfOrtographicFovH, 0) * Vector3.forward;
            float t3 = -targetPosition.x / horizontalHalfFrustrumLeft.x;
            Vector3 horizontalHalfFrustrumCenterLeft = targetPosition + t3 * horizontalHalfFrustrumLeft;

            Vector3 horizontalHalfFrustrumRight = cameraRotation * Quaternion.Euler(0, halfOrtographicFovH, 0) * Vector3.forward;
            float t4 = -targetPosition.x / horizontalHalfFrustrumRight.x;
            Vector3 horizontalHalfFrustrumCenterRight = targetPosition + t4 * horizontalHalfFrustrumRight;
            
            // A view taller than the band between downValue and topValue is squeezed to that band.
            // Otherwise the view is shifted as a whole so neither edge crosses a limit; for
            // example, edges at 2..12 with limits 3..20 become 3..13.
            if ((hozintalHalfFrustrumCenter.y - hozintalHalfFrustrumDown.y) > (topValue - downValue))
            {
                hozintalHalfFrustrumDown.y = downValue;
                hozintalHalfFrustrumCenter.y = topValue;
            }
            else if (hozintalHalfFrustrumDown.y < downValue)
            {
                hozintalHalfFrustrumCenter.y += downValue - hozintalHalfFrustrumDown.y;
                hozintalHalfFrustrumDown.y = downValue;
            }
            else if (hozintalHalfFrustrumCenter.y > topValue)
            {
                hozintalHalfFrustrumDown.y += (topValue - hozintalHalfFrustrumCenter.y);
                hozintalHalfFrustrumCenter.y = topValue;
            }
            
            // Same rule on Z, against leftValue and rightValue.
            if ((horizontalHalfFrustrumCenterRight.z - horizontalHalfFrustrumCenterLeft.z) > (rightValue - leftValue))
            {
                horizontalHalfFrustrumCenterLeft.z = leftValue;
                horizontalHalfFrustrumCenterRight.z = rightValue;
            }
            else if (horizontalHalfFrustrumCenterLeft.z < leftValue)
            {
                horizontalHalfFrustrumCenterRight.z += leftValue - horizontalHalfFrustrumCenterLeft.z;
                horizontalHalfFrustrumCenterLeft.z = leftValue;
            }
            else if (horizontalHalfFrustrumCenterRight.z > rightValue)
            {
                horizontalHalfFrustrumCenterLeft.z += (rightValue - horizontalHalfFrustrumCenterRight.z);
                horizontalHalfFrustrumCenterRight.z = rightValue;
            }

            {
                float frustumDistanceY = hozintalHalfFrustrumCenter.y - hozintalHalfFrustrumDown.y;
                float frustumDistanceZ = horizontalHalfFrustrumCenterRight.z - horizontalHalfFrustrumCenterLeft.z;

                // Clamping can break the screen aspect, so the narrower dimension is kept and the
                // other is recomputed from the aspect. For example, a Z span of 16 and a Y span of
                // 12 at aspect 1.778 give 1.33, which is not above 1.778, so the height becomes 9.
                // It is centred on the focus height but kept inside the 12-unit band.
                float originalCameraFactor = frustumDistanceZ / frustumDistanceY;

                if (originalCameraFactor <= screenAspectRatio)
                {
                    float halfDistanceZ = 0.5f * frustumDistanceZ / screenAspectRatio;
                    float cameraOrginalAreaBorderMiddle = (hozintalHalfFrustrumCenter.y + hozintalHalfFrustrumDown.y) * 0.5f;
                    float cameraOrginalAreaBorderUp = newAverageTarget.y;
                    if ((cameraOrginalAreaBorderUp + halfDistanceZ) > (cameraOrginalAreaBorderMiddle + frustumDistanceY * 0.5f))
                    {
                        cameraOrginalAreaBorderUp = cameraOrginalAreaBorderMiddle + frustumDistanceY * 0.5f - halfDistanceZ;
                    }
                    else if ((cameraOrginalAreaBorderUp - halfDistanceZ) < (cameraOrginalAreaBorderMiddle - frustumDistanceY * 0.5f))
                    {
                        cameraOrginalAreaBorderUp = cameraOrginalAreaBorderMiddle - frustumDistanceY * 0.5f + halfDistanceZ;
                    }
                    hozintalHalfFrustrumDown.y = cameraOrginalAreaBorderUp - halfDistanceZ;
                    hozintalHalfFrustrumCenter.y = cameraOrginalAreaBorderUp + halfDistanceZ;
                }
                else if (originalCameraFactor > screenAspectRatio)
                {
                    // Too wide: the width becomes Y span * aspect, centred on the focus Z and kept
                    // inside the clamped Z span.
                    float halfDistanceY = frustumDistanceY * screenAspectRatio * 0.5f;
                    float cameraOrginalAreaBorderMiddle = (horizontalHalfFrustrumCenterRight.z + horizontalHalfFrustrumCenterLeft.z) * 0.5f;
                    float cameraOrginalAreaBorderDown = newAverageTarget.z;
                    if ((cameraOrginalAreaBorderDown + halfDistanceY) > (cameraOrginalAreaBorderMiddle + frustumDistanceZ * 0.5f))
                    {
                        cameraOrginalAreaBorderDown = cameraOrginalAreaBorderMiddle + frustumDistanceZ * 0.5f - halfDistanceY;
                    }
                    else if ((cameraOrginalAreaBorderDown - halfDistanceY) < (cameraOrginalAreaBorderMiddle - frustumDistanceZ * 0.5f))
                    {
                        cameraOrginalAreaBorderDown = cameraOrginalAreaBorderMiddle - frustumDistanceZ * 0.5f + halfDistanceY;
                    }

                    horizontalHalfFrustrumCenterLeft.z = cameraOrginalAreaBorderDown - halfDistanceY;
                    horizontalHalfFrustrumCenterRight.z = cameraOrginalAreaBorderDown + halfDistanceY;
                }
            }

            // Both vertical edge points are moved to the horizontal centre, so the camera solve
            // below lands on the middle of the fitted area.
            hozintalHalfFrustrumDown.z = hozintalHalfFrustrumCenter.z = (horizontalHalfFrustrumCenterLeft.z + horizontalHalfFrustrumCenterRight.z) * 0.5f;

            // Solves for the ray length s from the camera to the top edge point. With the camera
            // at T - s * a and both edge rays meeting x = 0, T.y - B.y equals s * (a.y - a.x * b.y
            // / b.x), so s is the fitted height divided by that factor.
            float distanceFromHozintalCameraPositionToPlayerTarget = (hozintalHalfFrustrumCenter.y - hozintalHalfFrustrumDown.y)
            / (hozintalHalfFrustrum.y - hozintalHalfFrustrum.x * frustumDown1.y / frustumDown1.x);
            targetPosition = hozintalHalfFrustrumCenter - distanceFromHozintalCameraPositionToPlayerTarget * hozintalHalfFrustrum;

            Vector3 newVelocity = new Vector3(0f, 0f, 0f);

            // newVelocity is reset to zero on every call, so the damping carries no speed over
            // from the previous frame; each step still moves at most cameraMaxSpeed * deltaTime.
            Vector3 targetFinal = Vector3.SmoothDamp(cameraPos, targetPosition, ref newVelocity, cameraSmoothTime, cameraMaxSpeed, deltaTime);

            float distanceToTheTarget = Mathf.Abs(-targetFinal.x / ortogonalCameraForward.x);

            // The clip planes bracket the level plane along the view axis: near sits
            // defaultNearDistanceFromLevel in front of it (at least 0.01) and far sits 10 units
            // behind it with the defaults. For example, a distance of 81.7 gives near 71.7 and far
            // 91.7.
            float nearDistanceOffset = distanceToTheTarget - defaultNearDistanceFromLevel;

            if (nearDistanceOffset < 0.01f)
            {
                nearDistanceOffset = 0.01f;
            }

            gameCamera.nearClipPlane = nearDistanceOffset;
            float farDistanceOffset = distanceToTheTarget - defaultFarDistanceFromLevel;

            gameCamera.farClipPlane = farDistanceOffset;
            gameCamera.transform.position = targetFinal; //position of camera

            if (leftBorderObject)
            {
                // Viewport (0, 0.5) is the middle of the left screen edge. Its ray, taken from the
                // camera position just set, meets x = 0 where the left border object is placed.
                Ray ray = gameCamera.ViewportPointToRay(new Vector3(0, 0.5f, 0));
                float tLocal = -ray.origin.x / ray.direction.x;
                Vector3 p = ray.origin + tLocal * ray.direction;
                leftBorderObject.transform.localScale = borderObjectSize;
                leftBorderObject.transform.position = p;
            }

            if (rightBorderObject)
            {
                // Viewport (1, 0.5) is the middle of the right screen edge, used the same way for
                // the right border object.
                Ray ray = gameCamera.ViewportPointToRay(new Vector3(1f, 0.5f, 0));
                float tLocal = -ray.origin.x / ray.direction.x;
                Vector3 p = ray.origin + tLocal * ray.direction;
                rightBorderObject.transform.localScale = borderObjectSize;
                rightBorderObject.transform.position = p;
            }
        }
    }
}
