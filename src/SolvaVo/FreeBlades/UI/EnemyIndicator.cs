/*
 * Scales left and right edge arrows to show that fighting AI enemies are off screen. While the
 * canvas group is visible and a gameplay camera exists, each frame projects every active enemy's
 * collider extent, widened along world z by its radius, to viewport x. It keeps the nearest enemy
 * beyond each edge and turns its distance past the edge into a target scale. An arrow grows only
 * after its side has been flagged for activationTime, and shown scales move toward their targets
 * at scaleSpeed per second.
 */
using UnityEngine;
using UnityEngine.UI;
using SolvaVo.VirtualCamera;

namespace SolvaVo.FreeBlades.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class EnemyIndicator : MonoBehaviour
    {
        /// <summary>
        /// Scale is written as (s, s, 1), so zero hides an arrow without deactivating it.
        /// </summary>
        public RectTransform leftIndicator;
        public RectTransform rightIndicator;
        [Tooltip("z jaką prędkością zmienia się skala")]
        public float scaleSpeed = 1;
        /// <summary>
        /// Compared against viewport-x distances, so 0.2 means a fifth of the screen width. At
        /// zero, any off-screen enemy gives full scale.
        /// </summary>
        [Tooltip("w jakiej odległości od krawędzi (w procentach szerokości ekranu) ma się zmniejszać skala jak przeciwnik się zbliża do krawędzi ekranu")]
        public float scaleDistance;
        /// <summary>
        /// Seconds a side must stay flagged before its target scale may rise above zero.
        /// </summary>
        [Tooltip("po tym czasie dopiero sie aktywuje dany indykator (przydatne aby zbytnio nie midało w trakcie rozgrywki)")]
        public float activationTime = 0.2f;
        /// <summary>
        /// A viewport-x threshold; the defaults 0 and 1 are the screen edges.
        /// </summary>
        [Tooltip("w jakim miejscu viewport zaczyna pokazywać że są przeciwnicy")]
        public float leftViewport;
        [Tooltip("w jakim miejscu viewport zaczyna pokazywać że są przeciwnicy")]
        public float rightViewport = 1f;

        /// <summary>
        /// Per-side state: targetScale is rebuilt each frame, activeScale is the eased value on
        /// screen, and time counts seconds flagged.
        /// </summary>
        public class IndicatorConfig
        {
            public float targetScale;
            public float activeScale;
            public float time;
        }

        IndicatorConfig leftIndicatorConfig = new IndicatorConfig();
        IndicatorConfig rightIndicatorConfig = new IndicatorConfig();

        private CanvasGroup canvasGroup_;
        /// <summary>
        /// GetComponent runs once, then the result is cached.
        /// </summary>
        private CanvasGroup canvasGroup
        {
            get
            {
                if (canvasGroup_ == null) canvasGroup_ = GetComponent<CanvasGroup>();
                return canvasGroup_;
            }
        }

        /// <summary>
        /// Enabling starts both arrows hidden with zeroed timers.
        /// </summary>
        private void OnEnable()
        {
            Clear();
        }

        private void OnDisable()
        {
        }

        void Clear()
        {
            leftIndicatorConfig.activeScale = 0;
            leftIndicatorConfig.targetScale = 0;
            leftIndicatorConfig.time = 0;

            rightIndicatorConfig.activeScale = 0;
            rightIndicatorConfig.targetScale = 0;
            rightIndicatorConfig.time = 0;

            SetScale(leftIndicator, leftIndicatorConfig.activeScale);
            SetScale(rightIndicator, rightIndicatorConfig.activeScale);
        }

        void SetScale(RectTransform rectTransform, float scale)
        {
            rectTransform.localScale = new Vector3(scale, scale, 1);
        }

        void Update()
        {
            float deltaTime = Time.deltaTime;
            // Targets reset every frame, so any path that skips the checks (hidden canvas, no
            // camera, not fighting) lets the arrows shrink to zero.
            leftIndicatorConfig.targetScale = 0;
            rightIndicatorConfig.targetScale = 0;

            // A hidden canvas resets the timers, so when it shows again the arrows wait
            // activationTime again.
            if (canvasGroup.alpha <= 0)
            {
                leftIndicatorConfig.time = 0;
                rightIndicatorConfig.time = 0;
            }
            else
            {
                Camera camera_ = MassVirtualCameraTarget.gameplayCamera;

                if (camera_ != null)
                {
                    Vector3 point;
                    Vector3 leftViewportPoint, rightViewportPoint;
                    Vector3 localPoint1, localPoint2;

                    // lU and rU hold the nearest off-screen enemy edge found so far on each side.
                    float lU = leftViewport;
                    float rU = rightViewport;

                    int leftEnemysCount = 0;
                    int rightEnemysCount = 0;

                    if (GameManager.IsFighting())
                    {
                        var array = GameManager.GetActiveEnemyCharactersWithAI();
                        int count = array.Count;
                        for (int i = 0; i < count; i++)
                        {
                            point = array[i].GetCameraPosition();

                            // The center is shifted along z by the collider center, in the
                            // direction the enemy faces.
                            if (array[i].IsFacingRight())
                                point.z += array[i].GetCharacterColliderCenter().z;
                            else
                                point.z -= array[i].GetCharacterColliderCenter().z;

                            float radius = array[i].GetCharacterColliderRadius();

                            // The two z extents are projected separately to get the enemy's left
                            // and right viewport x.
                            localPoint1 = point;
                            localPoint1.z -= radius;

                            localPoint2 = point;
                            localPoint2.z += radius;

                            leftViewportPoint = camera_.WorldToViewportPoint(localPoint1);
                            rightViewportPoint = camera_.WorldToViewportPoint(localPoint2);

                            // On the first enemy the bounds widen to plus and minus 10000, so any
                            // enemy beyond an edge can tighten them.
                            if (i == 0)
                            {
                                lU = -10000;
                                rU = 10000;
                            }

                            // An enemy overlapping the visible band stops the search and resets
                            // both bounds, so no arrow shows while any enemy is on screen.
                            // Example: a span of -0.1 to 0.05 with edges 0 and 1 overlaps.
                            if (rightViewportPoint.x >= leftViewport && leftViewportPoint.x <= rightViewport)
                            {
                                lU = leftViewport;
                                rU = rightViewport;
                                break;
                            }

                            //sprawdza jest na lewo 
                            if (rightViewportPoint.x < leftViewport)
                            {
                                // Keeps the largest right edge left of the band, which is the
                                // closest enemy. Right edges of -0.5 and then -0.2 leave lU at
                                // -0.2. The count only records that some enemy was found.
                                if (rightViewportPoint.x > lU)
                                {
                                    lU = rightViewportPoint.x;
                                    leftEnemysCount++;
                                }
                            }

                            // Mirror of the left case: keeps the smallest left edge right of the
                            // band.
                            if (leftViewportPoint.x > rightViewport)
                            {
                                if (leftViewportPoint.x < rU)
                                {
                                    rU = leftViewportPoint.x;
                                    rightEnemysCount++;
                                }
                            }
                        }
                    }

                    // With no enemy found on a side, its distance becomes zero, which hides that
                    // arrow. This also covers a break after earlier enemies had counted.
                    if (leftEnemysCount == 0)
                        lU = leftViewport;

                    if (rightEnemysCount == 0)
                        rU = rightViewport;

                    // Example: leftViewport 0, lU -0.1, scaleDistance 0.2 gives distance 0.1 and
                    // target 0.5. With lU -0.3 the target is 1, so the arrow shrinks as the
                    // nearest enemy nears the edge.
                    float distance = Mathf.Abs(lU - leftViewport);
                    if (distance <= 0)
                    {
                        leftIndicatorConfig.time = 0;
                        leftIndicatorConfig.targetScale = 0;
                    }
                    else if (distance < scaleDistance)
                    {
                        leftIndicatorConfig.time += deltaTime;
                        leftIndicatorConfig.targetScale = distance / scaleDistance;
                    }
                    else
                    {
                        leftIndicatorConfig.time += deltaTime;
                        leftIndicatorConfig.targetScale = 1;
                    }

                    // Until the side has been flagged for activationTime, the arrow is held at
                    // zero.
                    if (leftIndicatorConfig.time < activationTime)
                        leftIndicatorConfig.targetScale = 0;

                    // The same rules as the left side, measured from rightViewport.
                    distance = Mathf.Abs(rU - rightViewport);

                    if (distance <= 0)
                    {
                        rightIndicatorConfig.time = 0;
                        rightIndicatorConfig.targetScale = 0;
                    }
                    else if (distance < scaleDistance)
                    {
                        rightIndicatorConfig.time += deltaTime;
                        rightIndicatorConfig.targetScale = distance / scaleDistance;
                    }
                    else
                    {
                        rightIndicatorConfig.time += deltaTime;
                        rightIndicatorConfig.targetScale = 1;
                    }

                    if (rightIndicatorConfig.time < activationTime)
                        rightIndicatorConfig.targetScale = 0;
                }
            }

            // MoveTowards caps the change at scaleSpeed times deltaTime. With scaleSpeed 1, going
            // from 0 to 1 takes one second regardless of frame rate.
            float target = Mathf.MoveTowards(leftIndicatorConfig.activeScale, leftIndicatorConfig.targetScale, scaleSpeed * deltaTime);
            // The RectTransform is written only when the value actually moved.
            if (target != leftIndicatorConfig.activeScale)
            {
                leftIndicatorConfig.activeScale = target;
                SetScale(leftIndicator, leftIndicatorConfig.activeScale);
            }

            target = Mathf.MoveTowards(rightIndicatorConfig.activeScale, rightIndicatorConfig.targetScale, scaleSpeed * deltaTime);
            if (target != rightIndicatorConfig.activeScale)
            {
                rightIndicatorConfig.activeScale = target;
                SetScale(rightIndicator, rightIndicatorConfig.activeScale);
            }
        }
    }
}
