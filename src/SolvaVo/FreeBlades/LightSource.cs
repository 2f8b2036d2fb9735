/*
 * Traces a light ray from this object's position along its forward axis each frame. The ray bends
 * through tagged refractive volumes and bounces off mirrors; a LineRenderer draws it, and
 * FXManager places its start and hit effects. LightSource owns one LightRay: OnEnable builds or
 * resets it, Update calls Run with the smoothed frame time, and RefreshLineRenderer then copies
 * the stored segments into the line. LightRay keeps a fixed pool of segment records and a stack of
 * the media the ray is inside. Its length grows over time up to a cap. Hit objects may alter a hit
 * through LightRayHitInterface, and CustomMirrorInterface components such as SwordMirror supply
 * their own reflection direction.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [ExecuteInEditMode]
    public class LightSource : MonoBehaviour
    {
        [System.Serializable]
        public class OverrideSwordMirror
        {
            public bool overrideReflection;
            public float radiusY;
            public float radiusAngle = 1.0f;
        }

        public class LightRay
        {
            /// <summary>
            /// One straight segment of the traced ray. distanceStart is the ray length covered
            /// before this segment, and lightFxId is the FXManager handle of its hit effect, with
            /// -1 meaning none.
            /// </summary>
            public class LightRayPart
            {
                public float distanceStart;
                public Vector3 start;
                public Vector3 direction;
                public Vector3 end;
                public float length;
                /// <summary>
                /// True when the segment ended on a collider, except at vacuum surfaces; only such
                /// segments get a hit effect.
                /// </summary>
                public bool isCollision;
                public int type;
                public int lightFxId = -1;
            }

            /// <summary>
            /// Caps segments per frame: Run stops at this many even if the ray keeps bouncing. The
            /// LineRenderer uses one point more than this.
            /// </summary>
            public const int PART_NUMBER_MAX = 100;
            /// <summary>
            /// Only the starting capacity of the refraction stack; Stack grows past it, so this is
            /// not a depth limit.
            /// </summary>
            public const int REFRACTION_STACK_SIZE_MAX = 10;

            public const float DISTANCE_MAX = 1000f;
            /// <summary>
            /// Upper bound for activeRayDistance, so the whole traced path across all bounces is at
            /// most 100 units.
            /// </summary>
            public const float LENGTH_MAX = 100f;
            /// <summary>
            /// After a bounce or refraction, the origin is moved by this much along the normal or
            /// the new direction. The next raycast then starts just off the surface and does not
            /// hit it again at distance zero.
            /// </summary>
            public const float REFLECTION_ERROR_MOVE = 0.001f;

            /// <summary>
            /// Indexed by the REFRACTION_* constants. A zero entry marks a mirror, which Refract
            /// treats as opaque, so the ray reflects instead.
            /// </summary>
            public static float[] REFRACTIVE_INDEX = {
                1f,
                1.0003f,
                1.33f,
                1.51f,
                1.77f,
                1.89f,
                2.17f,
                2.42f,
                0f, // Mirror
                0f, // CustomMirror
            };

            // Tags
            public const string TAG_UNTAGGED = "Untagged";
            public const string TAG_MIRROR = "Mirror";
            public const string TAG_WATER = "Water";
            public const string TAG_VACUUM = "Vacuum";
            public const string TAG_AIR = "Air";
            public const string TAG_DIAMOND = "Diamond";
            public const string TAG_CUSTOM_MIRROR = "CustomMirror";

            // RefractionTypes
            public const int REFRACTION_VACUUM = 0;
            public const int REFRACTION_AIR = 1;
            public const int REFRACTION_WATER = 2;
            public const int REFRACTION_CROWN_GLASS = 3;
            public const int REFRACTION_SAPPHIRE = 4;
            public const int REFRACTION_FLINT_GLASS = 5;
            public const int REFRACTION_CUBIC_ZIRCONIA = 6;
            public const int REFRACTION_DIAMOND = 7;
            public const int REFRACTION_MIRROR = 8;
            public const int REFRACTION_CUSTOM_MIRROR = 9;

            protected const int LIGHT_RAY_PART_START = 0;
            protected const int LIGHT_RAY_PART_REFLECTION = 100;
            protected const int LIGHT_RAY_PART_REFRACTION = 200;
            protected const int LIGHT_RAY_PART_END = 1000;

            public int activePartNumber;
            /// <summary>
            /// Preallocated in the constructor, so Run can overwrite segments every frame without
            /// allocating. Only the first activePartNumber entries are current.
            /// </summary>
            public LightRayPart[] lightRayPart = new LightRayPart[PART_NUMBER_MAX];
            protected LightSource lightSource;
            // Id startLightFx
            protected int startLightFxId = -1;

            // SubRefraction
            protected Stack<int> refractionStack = new Stack<int>(REFRACTION_STACK_SIZE_MAX);
            // Inne
            protected float activeRayDistance = 0f;

            // Ray types - na potrzeby dodatkowego rysowania
            public const int RAY_TYPE_DEFAULT = 0; // Zwykłe
            /// <summary>
            /// SwordMirror sets this type when it deflects the ray, and Run resets it to the
            /// default at the start of each trace.
            /// </summary>
            public const int RAY_TYPE_DEFLECTED_BY_SWORD = 10; // Uderzony w bok ostrza miecza
            protected int rayType = RAY_TYPE_DEFAULT;

            // ... Prędkość laserów
            protected float activeRaySpeed = 30f;
            /// <summary>
            /// Computes the refracted direction with the vector form of Snell's law, using the
            /// ratio of the current and next refractive indices. It returns false and leaves the
            /// direction unchanged when the next index is zero (mirror) or when 1 - ratio² ·
            /// |normal × dir|² is negative (total internal reflection). Example: leaving diamond
            /// into air gives a ratio of 2.42/1.0003 ≈ 2.42, so any incidence with sin θ above
            /// about 0.41 fails, and the caller reflects.
            /// </summary>
            protected static bool Refract(Vector3 directionIn, out Vector3 directionOut, Vector3 normal, int activeRefraction, int nextRefraction)
            {
                directionOut = directionIn;
                if (REFRACTIVE_INDEX[nextRefraction] == 0f) return false;
                float angleIndex = REFRACTIVE_INDEX[activeRefraction] / REFRACTIVE_INDEX[nextRefraction];
                Vector3 cross = Vector3.Cross(normal, directionIn);
                float insideValue = 1f - angleIndex * angleIndex * Vector3.Dot(cross, cross);
                if (insideValue < 0)
                    return false;
                directionOut = angleIndex * Vector3.Cross(normal,
                    Vector3.Cross(-normal, directionIn)) - normal * Mathf.Sqrt(insideValue);
                return true;
            }
            public void SetRayTypeDefault() { this.rayType = RAY_TYPE_DEFAULT; }
            public void SetRayTypeDeflectedBySword() { this.rayType = RAY_TYPE_DEFLECTED_BY_SWORD; }
            public bool IsRayTypeDefault() { return (this.rayType == RAY_TYPE_DEFAULT); }
            public bool IsRayTypeDeflectedBySword() { return (this.rayType == RAY_TYPE_DEFLECTED_BY_SWORD); }
            /// <summary>
            /// Fills every segment slot up front. lightSource must be the owning component, because
            /// Run and the effect code read its transform, layers and effect container ids.
            /// </summary>
            public LightRay(LightSource lightSource)
            {
                this.lightSource = lightSource;
                this.activePartNumber = 0;
                this.activeRayDistance = 0f;
                // Tworzenie obiektów
                for (int i = 0; i < PART_NUMBER_MAX; ++i) this.lightRayPart[i] = new LightRayPart();
            }
            /// <summary>
            /// Collapses the ray to zero length so it regrows from the source, and stops every
            /// effect the ray started.
            /// </summary>
            public void Reset()
            {
                this.activePartNumber = 0;
                this.activeRayDistance = 0f;
                StopLightFx();
            }
            public void Disable()
            {
                this.activePartNumber = 0;
                this.activeRayDistance = 0f;
                StopLightFx();
            }

            /// <summary>
            /// Medium the ray is currently inside, taken from the top of the stack; air when the
            /// stack is empty.
            /// </summary>
            protected int ActiveRefraction()
            {
                if (refractionStack.Count == 0) return REFRACTION_AIR;
                return refractionStack.Peek();
            }

            /// <summary>
            /// Searches back from activePartNumber-1 for the latest segment that ended on a
            /// collision. If that segment lies before the previous one, every segment after it
            /// collapses onto its end point, which becomes the returned origin; otherwise the given
            /// origin is returned. The returned direction always points from that origin to
            /// snapPosition. Example: with activePartNumber 4 and segment 1 the last collision,
            /// segments 2 and 3 shrink to segment 1's end.
            /// </summary>
            public void SnapAllPreviousTillReflection(int activePartNumber, Vector3 origin, Vector3 snapPosition,
                out Vector3 originOut, out Vector3 directionOut)
            {
                int index = activePartNumber;
                for (var i = activePartNumber - 1; i >= 0; i--)
                {
                    if (this.lightRayPart[i].isCollision)
                    {
                        index = i;
                        break;
                    }
                }

                if (index < activePartNumber - 1)
                {
                    for (int i = index + 1; i < activePartNumber; ++i)
                    {
                        this.lightRayPart[i].start = this.lightRayPart[index].end;
                        this.lightRayPart[i].end = this.lightRayPart[index].end;
                    }

                    originOut = this.lightRayPart[index].end;
                    directionOut = (snapPosition - originOut).normalized;
                }
                else
                {
                    originOut = origin;
                    directionOut = (snapPosition - originOut).normalized;
                }
            }

            /// <summary>
            /// Traces the ray again from scratch each frame. It first grows the allowed length by
            /// speed × time. It then raycasts repeatedly within the length left, records each
            /// segment, and continues only through tagged surfaces. Example: at speed 30 and time
            /// 0.02 the length grows by 0.6 per frame and reaches the cap of 100 after about 167
            /// frames.
            /// </summary>
            public virtual void Run(float time)
            {
                // Domyślnie wszystko startuje jako normalny laser
                this.SetRayTypeDefault();
                // Segments are rebuilt from index zero on every call. Stale entries past the new
                // count stay in place, and RefreshLightFx stops their effects.
                this.activePartNumber = 0;
                // To poniżej: żeby laser zwiększał się w czasie, a nie był znów od razu pelny jak w challengu
                this.activeRayDistance += this.activeRaySpeed * time;
                // Ograniczenig
                if (this.activeRayDistance > LENGTH_MAX) this.activeRayDistance = LENGTH_MAX;

                // The LayerMask is converted to its integer bit mask for Physics.Raycast.
                int layer = (int)lightSource.lightRayCollisionLayers;
                Transform myTransform = lightSource.transform;
                Vector3 origin = myTransform.position;
                Vector3 direction = myTransform.forward;

                Vector3 hitPosition, hitNormal;
                RaycastHit hitInfo;
                // Konfiguracja Promienia
                float distanceNow = 0f;
                float hitDistance = 0f;
                bool nextStep = false;
                Transform hitTransform;
                int activeRefraction = REFRACTION_AIR;
                int nextRefraction = REFRACTION_AIR;
                int hitRefraction = REFRACTION_AIR;
                // Czyszczenie i ustawianie startowe
                this.refractionStack.Clear();
                this.refractionStack.Push(REFRACTION_AIR);
                LightRayHitInterface lightRayHit;
                // Length budget left for this trace. Each hit subtracts its distance, so all
                // bounces share one total length.
                float tempDistanceToWork = activeRayDistance;

                do
                {
                    // With no budget left, the raycast is skipped and the else branch writes a
                    // zero-length final segment.
                    if (tempDistanceToWork > 0 && Physics.Raycast(origin, direction, out hitInfo, tempDistanceToWork, layer))
                    {
                        nextStep = true;
                        hitTransform = hitInfo.collider.transform;
                        lightRayHit = hitTransform.GetComponent<LightRayHitInterface>();

                        hitPosition = hitInfo.point;
                        hitNormal = hitInfo.normal;

                        if (lightRayHit != null)
                        {
                            // The hit component may replace the origin, hit point, direction and
                            // normal, and everything below uses the new values. The segment length
                            // still comes from hitInfo.distance, the unmodified hit.
                            lightRayHit.LightRayHitModifyHit(this.lightSource, this.activePartNumber, origin, hitPosition, direction, hitNormal,
                                out origin, out hitPosition, out direction, out hitNormal);
                        }

                        lightRayPart[activePartNumber].distanceStart = distanceNow;
                        lightRayPart[activePartNumber].start = origin;
                        lightRayPart[activePartNumber].direction = direction;
                        lightRayPart[activePartNumber].end = hitPosition;

                        hitDistance = hitInfo.distance;
                        distanceNow += hitDistance;
                        tempDistanceToWork -= hitDistance;

                        lightRayPart[activePartNumber].length = hitDistance;
                        lightRayPart[activePartNumber].isCollision = true;

                        // The tag decides the medium on the far side of the surface. Untagged
                        // surfaces and unlisted tags end the ray here with a hit callback.
                        if (hitTransform.CompareTag(TAG_UNTAGGED))
                        {
                            nextStep = false;
                        }
                        else if (hitTransform.CompareTag(TAG_MIRROR))
                        {
                            hitRefraction = REFRACTION_MIRROR;
                        }
                        else if (hitTransform.CompareTag(TAG_CUSTOM_MIRROR))
                        {
                            hitRefraction = REFRACTION_CUSTOM_MIRROR;
                        }
                        else if (hitTransform.CompareTag(TAG_WATER))
                        {
                            hitRefraction = REFRACTION_WATER;
                        }
                        else if (hitTransform.CompareTag(TAG_DIAMOND))
                        {
                            hitRefraction = REFRACTION_DIAMOND;
                        }
                        else if (hitTransform.CompareTag(TAG_VACUUM))
                        {
                            // Vacuum boundaries pass the ray on without counting as a collision,
                            // so no hit effect is placed there.
                            lightRayPart[activePartNumber].isCollision = false;
                            hitRefraction = REFRACTION_VACUUM;
                        }
                        else
                        {
                            nextStep = false;
                        }

                        if (nextStep)
                        {
                            origin = hitPosition;
                            // A medium different from the current one means the ray is entering
                            // it: refraction is tried first, and the ray reflects if that fails.
                            // Hitting the same medium as the current one means the ray is leaving
                            // it, which the else branch handles.
                            if (ActiveRefraction() != hitRefraction)
                            {
                                activeRefraction = ActiveRefraction();
                                nextRefraction = hitRefraction;

                                if (Refract(direction, out direction, hitNormal, activeRefraction, nextRefraction))
                                {
                                    // The medium is pushed only on a successful entry, so the
                                    // stack depth matches how many nested media the ray is inside.
                                    // The origin moves slightly inward past the surface.
                                    refractionStack.Push(hitRefraction);
                                    origin += -REFLECTION_ERROR_MOVE * hitNormal;
                                    if (lightRayHit != null)
                                        lightRayHit.LightRayRefraction(this.lightSource, hitPosition, hitNormal);
                                }
                                else
                                {
                                    bool helpOutput = true;
                                    // A CustomMirror that has a CustomMirrorInterface component
                                    // supplies its own direction and is offset along that
                                    // direction. A CustomMirror without one, a plain mirror, and
                                    // total reflection all fall back to reflecting about the
                                    // normal.
                                    if (hitRefraction == REFRACTION_CUSTOM_MIRROR)
                                    {
                                        CustomMirrorInterface customMirror = hitTransform.GetComponent<CustomMirrorInterface>();
                                        if (customMirror != null)
                                        {
                                            helpOutput = false;
                                            direction = customMirror.CustomReflect(this.lightSource, direction, hitInfo);
                                            origin += REFLECTION_ERROR_MOVE * direction;
                                            if (lightRayHit != null)
                                                lightRayHit.LightRayReflection(this.lightSource, hitPosition, direction);
                                        }
                                    }
                                    if (helpOutput)
                                    {
                                        direction = Vector3.Reflect(direction, hitNormal);
                                        origin += REFLECTION_ERROR_MOVE * hitNormal;
                                        if (lightRayHit != null)
                                            lightRayHit.LightRayReflection(this.lightSource, hitPosition, hitNormal);
                                    }
                                }
                            }
                            else
                            {
                                activeRefraction = ActiveRefraction();
                                // Pops the medium being left, so the enclosing one becomes
                                // current; ActiveRefraction returns air once the stack is empty.
                                if (refractionStack.Count > 0) refractionStack.Pop();
                                nextRefraction = ActiveRefraction();

                                if (Refract(direction, out direction, hitNormal, activeRefraction, nextRefraction))
                                {
                                    origin += -REFLECTION_ERROR_MOVE * hitNormal;
                                    if (lightRayHit != null)
                                        lightRayHit.LightRayRefraction(this.lightSource, hitPosition, hitNormal);
                                }
                                else
                                {
                                    // Total internal reflection while leaving: the popped medium
                                    // is pushed back, so the ray stays inside it.
                                    refractionStack.Push(hitRefraction);

                                    direction = Vector3.Reflect(direction, hitNormal);
                                    origin += REFLECTION_ERROR_MOVE * hitNormal;
                                    if (lightRayHit != null)
                                        lightRayHit.LightRayReflection(this.lightSource, hitPosition, hitNormal);
                                }
                            }
                        }
                        else
                        {
                            if (lightRayHit != null)
                                lightRayHit.LightRayHit(this.lightSource, hitPosition, hitNormal);
                        }
                    }
                    else
                    {
                        nextStep = false;
                        // Nothing was hit within the length left, so the last segment runs that
                        // full length along the current direction and tracing stops.
                        hitPosition = origin + direction * tempDistanceToWork;
                        lightRayPart[activePartNumber].distanceStart = distanceNow;
                        lightRayPart[activePartNumber].start = origin;
                        lightRayPart[activePartNumber].direction = direction;
                        lightRayPart[activePartNumber].end = hitPosition;

                        hitDistance = tempDistanceToWork;
                        distanceNow += hitDistance;

                        lightRayPart[activePartNumber].length = hitDistance;
                        lightRayPart[activePartNumber].isCollision = false;
                    }

                    // This also counts the final segment, so activePartNumber ends as the number
                    // of segments written.
                    ++activePartNumber;
                } while (activePartNumber < PART_NUMBER_MAX & nextStep);

                // Stores the length actually travelled. When the ray stops on an opaque surface
                // this is less than the budget, so if the blocker moves, the next frame regrows
                // from the visible length instead of jumping to the cap.
                this.activeRayDistance = distanceNow;
                RefreshLightFx();
            }

            /// <summary>
            /// Stops the start effect and every segment's hit effect and sets their ids to -1, so
            /// RefreshLightFx plays new ones next time.
            /// </summary>
            private void StopLightFx()
            {
                // The owner's startLightFxId and hitLightFxId are FXManager container positions.
                // This ray's own startLightFxId is the handle of the effect currently playing.
                int FxContainer = this.lightSource.startLightFxId;
                if (startLightFxId >= 0)
                {
                    FXManager.StopLightFx(FxContainer, startLightFxId);
                    startLightFxId = -1;
                }

                FxContainer = this.lightSource.hitLightFxId;
                for (int i = 0; i < PART_NUMBER_MAX; ++i)
                {
                    if (lightRayPart[i].lightFxId >= 0)
                    {
                        FXManager.StopLightFx(FxContainer, lightRayPart[i].lightFxId);
                        lightRayPart[i].lightFxId = -1;
                    }
                }
            }

            /// <summary>
            /// Matches effects to the segments just traced. The start effect follows the first
            /// segment's start, and each collision segment keeps one hit effect moved to its end
            /// point. Effects on non-collision segments are stopped. A new effect is played only
            /// for a slot without a handle, so existing effects are moved rather than restarted
            /// each frame.
            /// </summary>
            protected void RefreshLightFx()
            {
                int FxContainer = this.lightSource.startLightFxId;
                // StartLightRayFx
                if (activePartNumber > 0)
                {
                    if (startLightFxId >= 0)
                    {
                        FXManager.ChangeLightFxPosition(FxContainer, startLightFxId, lightRayPart[0].start);
                    }
                    else
                    {
                        startLightFxId = FXManager.PlayLightFx(FxContainer, lightRayPart[0].start, Quaternion.identity, Vector3.one, false);
                    };
                }
                else
                {
                    if (startLightFxId >= 0)
                    {
                        FXManager.StopLightFx(FxContainer, startLightFxId);
                        startLightFxId = -1;
                    }
                }

                FxContainer = this.lightSource.hitLightFxId;
                // HitLightRayFx
                for (int i = 0; i < activePartNumber; ++i)
                {
                    if (lightRayPart[i].isCollision)
                    {
                        if (lightRayPart[i].lightFxId >= 0)
                        {
                            FXManager.ChangeLightFxPosition(FxContainer, lightRayPart[i].lightFxId, lightRayPart[i].end);
                        }
                        else
                        {
                            lightRayPart[i].lightFxId = FXManager.PlayLightFx(FxContainer, lightRayPart[i].end, Quaternion.identity, Vector3.one, false);
                        };
                    }
                    else
                    {
                        if (lightRayPart[i].lightFxId >= 0)
                        {
                            FXManager.StopLightFx(FxContainer, lightRayPart[i].lightFxId);
                            lightRayPart[i].lightFxId = -1;
                        }
                    }
                }
                // Kontynuacja - wyłączenie starych FX
                for (int i = activePartNumber; i < PART_NUMBER_MAX; ++i)
                {
                    if (lightRayPart[i].lightFxId >= 0)
                    {
                        FXManager.StopLightFx(FxContainer, lightRayPart[i].lightFxId);
                        lightRayPart[i].lightFxId = -1;
                    }
                }
            }
        }

        public OverrideSwordMirror overrideSwordMirror;
        public LightRay lightRay;
        /// <summary>
        /// Only colliders on these layers stop or bend the ray.
        /// </summary>
        public LayerMask lightRayCollisionLayers;

        [Tooltip("dla fx startu -  Pozycja z FxManagera typu LightFX")]
        public int startLightFxId;
        [Tooltip("dla fx hita - Pozycja z FxManagera typu LightFX")]
        public int hitLightFxId;

        /// <summary>
        /// Applied to both ends of the line when the line renderer is configured on enable.
        /// </summary>
        public float lineWidth = 0.05f;
        private LineRenderer lineRenderer_;

        public float GetSwordMirrorRadiusAngle(float radiusAngle)
        {
            if (overrideSwordMirror.overrideReflection) return overrideSwordMirror.radiusAngle;
            return radiusAngle;
        }

        public float GetSwordMirrorRadiusY(float radiusY)
        {
            if (overrideSwordMirror.overrideReflection) return overrideSwordMirror.radiusY;
            return radiusY;
        }

        private void Start()
        {

        }

        private void Update()
        {
            // Smoothed delta time keeps the ray's growth steady when frame times jitter.
            RunRay(Time.smoothDeltaTime);
        }

        private void OnEnable()
        {
            InitLineRenderer();
            ActivateRay();
        }

        private void OnDisable()
        {
            DeactivateRay();
        }

        /// <summary>
        /// Creates the LightRay on first enable and resets it on later ones, so the ray regrows
        /// from zero each time the component is enabled.
        /// </summary>
        protected virtual void ActivateRay()
        {
            if (lightRay == null)
            {
                lightRay = new LightRay(this);
            }
            lightRay.Reset();
        }

        private void DeactivateRay()
        {
            if (lightRay != null)
            {
                lightRay.Disable();
            }
        }

        protected void RunRay(float time)
        {
            if (lightRay != null)
            {
                lightRay.Run(time);
                RefreshLineRenderer();
            }
        }

        /// <summary>
        /// Fetched on first use and cached. If the object has no LineRenderer it stays null and is
        /// looked up again on each access, and every line method returns early.
        /// </summary>
        private LineRenderer lineRenderer
        {
            get
            {
                if (lineRenderer_ == null)
                {
                    lineRenderer_ = GetComponent<LineRenderer>();
                }
                return lineRenderer_;
            }
        }

        private void InitLineRenderer()
        {
            RefreshLineRendererConfig();
            RefreshLineRenderer();
        }

        private void RefreshLineRendererConfig()
        {
            LineRenderer _lineRenderer = lineRenderer;
            if (_lineRenderer == null) return;
            _lineRenderer.useWorldSpace = true;
            _lineRenderer.startWidth = lineWidth;
            _lineRenderer.endWidth = lineWidth;
            // One point more than the segment cap: point i is the start of segment i, and the
            // point after the last segment carries its end.
            _lineRenderer.positionCount = LightRay.PART_NUMBER_MAX + 1;
        }

        protected void RefreshLineRenderer()
        {
            LineRenderer _lineRenderer = lineRenderer;
            if (_lineRenderer == null) return;
            if (lightRay == null) return;
            int number = lightRay.activePartNumber;
            Vector3 lastPosition = Vector3.zero;
            // Points past the active segments all repeat the last segment's end, which collapses
            // the unused tail onto the ray tip. Example: with 3 segments, points 0 to 2 are the
            // segment starts and points 3 to 100 are the end of segment 2. With no segments, every
            // point sits at the world origin.
            for (int i = 0; i <= LightRay.PART_NUMBER_MAX; ++i)
            {
                if (i < number)
                {
                    _lineRenderer.SetPosition(i, lightRay.lightRayPart[i].start);
                    lastPosition = lightRay.lightRayPart[i].end;
                }
                else _lineRenderer.SetPosition(i, lastPosition);
            }
        }
    }
}
