/*
 * Runs a tilting-platform puzzle whose state follows four geysers. LateUpdate feeds frame time to
 * RunState, and StartState performs the entry actions for each state. In Idle the platform settles
 * at its default height and switches to the direction whose geyser reports Hitted. In a direction
 * state it tilts and rises toward targets with curve noise while that geyser attacks, then returns
 * to Idle once the geyser leaves its attack cycle. Rotate integrates a spring-damper for the two
 * tilt axes and the height and pushes the cube's rigidbody. Repaint then applies the result to
 * Pivot, blends in the cube's weight, publishes a global clip plane and moves the FX pivot.
 * OnCubeFinish switches to Finished for good.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class PuzzlePhysicsPlatform : PuzzleBase
    {
        /// <summary>
        /// Front and Back drive the second tilt value, and Left and Right drive the first. Each
        /// direction is tied to the geyser of the same name.
        /// </summary>
        public enum State
        {
            Idle                        =   0,
            Left                        =   1,
            Right                       =   2,
            Front                       =   3,
            Back                        =   4,
            Finished                    =   5
        }

        /// <summary>
        /// The state code and Repaint dereference Pivot, the cube, ClipPlane, FxPivot, Chains and
        /// all four geysers without checks, so each must be assigned.
        /// </summary>
        [Header("Objects")]
        public Transform Pivot                                  =   null;
        public Rigidbody WeightedCompanionCube                  =   null;
        public PlatformChains[] Chains                          =   null;
        public Geyser GeyserFront                               =   null;
        public Geyser GeyserBack                                =   null;
        public Geyser GeyserLeft                                =   null;
        public Geyser GeyserRight                               =   null;
        public Transform ClipPlane                              =   null;
        public Transform FxPivot                                =   null;

        [Header("Physics")]
        public float ForceWhenRotatedX                          =   0.1f;
        public float ForceWhenRotatedY                          =   0.1f;
        public float ForceWhenStatic                            =   0.1f;
        public float finishedSpeed                              =   0.3f;

        [Header("WeightOffset")]
        public float WeightOffsetX                              =   1.0f;
        public float WeightOffsetY                              =   1.0f;
        public float WeightOffsetSmooth                         =   4.0f;

        [Header("Rotation")]
        public float rotationFront                              =   0.0f;
        public float rotationBack                               =   0.0f;
        public float rotationLeft                               =   0.0f;
        public float rotationRight                              =   0.0f;
        public float rotationFinished                           =   0.0f;
        public AnimationCurve rotationNoise                     =   null;

        [Header("Heights")]
        public float defaultHeight                              =   0.0f;
        public float rotationHeight                             =   0.0f;
        public AnimationCurve rotationHeightNoise               =   null;
        public float finishedHeight                             =   0.0f;

        [Header("Forces")]
        public float Drag                                       =   0.1f;
        public float RotationDrag                               =   0.1f;
        public float Force                                      =   0.1f;
        public float RotationForce                              =   0.1f;
        public float IdleForceMultiplier                        =   1.0f;
        public float FinishedForceMultiplier                    =   1.0f;
        public float FinishedMaxSpeed                           =   1.0f;

        [Header("SFX")]
        public string SfxPlatformUp                             =   null;
        public string SfxPlatformDown                           =   null;

        protected State state                                   =   State.Idle;
        /// <summary>
        /// Reset by every StartState, so the noise curves restart from zero for each geyser
        /// activation.
        /// </summary>
        protected float stateTimer                              =   0.0f;

        /// <summary>
        /// The shader property id is resolved once and shared by all instances.
        /// </summary>
        private static readonly int SHADER_CLIPVECTOR           =   Shader.PropertyToID("ClipVector");

        private Vector3 rotation                                =   Vector3.zero;
        /// <summary>
        /// The smoothed cube position in platform space, compared each frame with the raw position.
        /// </summary>
        private Vector3 CubeOffset                              =   Vector3.zero;
        private float CurrentHeightOffsetSpeed                  =   0.0f;

        /// <summary>
        /// Spring state per axis: first tilt, second tilt and height.
        /// </summary>
        private float velocityX, velocityY,velocityH;
        private float currentX, currentY, currentH;
        /// <summary>
        /// Progress from default height (0) to finished height (1), recomputed in Repaint from
        /// currentH.
        /// </summary>
        private float currentHOffset;

        /// <summary>
        /// Non-null while the ray effect plays, so PlayRayFx starts it at most once until
        /// StopRayFx.
        /// </summary>
        private FX.ParticleData PlayedRayFx                     =   null;
        private bool PlatformUpPlayed                           =   false;

        private void Start()
        {
            currentX                                            =   0;
            currentY                                            =   0;
            currentH                                            =   defaultHeight;
            // Entering Idle sets every geyser to Vulnerable, and the instant repaint snaps
            // CubeOffset to the cube's position.
            StartState(State.Idle);
            Repaint(0, true);
        }

        private void LateUpdate()
        {
            RunState(Time.deltaTime);
        }

        protected void StartState(State state)
        {
            // The state is stored before the switch because DisableOtherGeysers reads this.state
            // to spare the active geyser.
            this.state                                          =   state;

            stateTimer                                          =   0.0f;

            switch (state)
            {
                case State.Finished:
                {
                    StopRayFx();

                    currentHOffset                              =   0;
                    for (int i = 0; i < Chains.Length; ++i)
                    {
                        // Chains are flagged here only. Nothing in this class clears the flag
                        // again.
                        Chains[i].Finished                      =   true;
                    }
                    break;
                }
                case State.Idle:
                {
                    StopRayFx();
                    // Returning to Idle makes all four geysers vulnerable again.
                    ReleaseGeysers();
                    break;
                }
                case State.Front:
                case State.Back:
                case State.Left:
                case State.Right:
                {
                    // The three geysers other than the active one are put into Waiting.
                    DisableOtherGeysers();
                    break;
                }
                default:
                    break;
            }
        }

        protected void RunState(float time)
        {
            stateTimer                                          +=  time;

            switch (state)
            {
                case State.Finished:
                {
                    // Finished levels the platform and eases it to finishedHeight, with drag
                    // scaled by 0.3 and height speed capped.
                    Rotate(0, 0, finishedHeight, time, FinishedForceMultiplier, 0.3f, FinishedMaxSpeed);
                    break;
                }
                case State.Idle:
                {
                    Rotate(0, 0, defaultHeight, time, IdleForceMultiplier);

                    // If several geysers report Hitted in the same frame, Front wins, then Back,
                    // Left and Right.
                    if (GeyserFront.GetState() == Hazard.State.Hitted)  StartState(State.Front);
                    else if (GeyserBack.GetState() == Hazard.State.Hitted)  StartState(State.Back);
                    else if (GeyserLeft.GetState() == Hazard.State.Hitted)  StartState(State.Left);
                    else if (GeyserRight.GetState() == Hazard.State.Hitted) StartState(State.Right);
                    break;
                }
                case State.Front:
                {
                    // While this geyser attacks, the platform tilts on the second axis to
                    // rotationFront and rises to rotationHeight, both plus noise, and the ray FX
                    // starts.
                    if (IsAttacking())
                    {
                        float time_evaluatedRotation                            =   stateTimer;

                        Rotate(0.0f, rotationFront + rotationNoise.Evaluate(time_evaluatedRotation), rotationHeight + rotationHeightNoise.Evaluate(time_evaluatedRotation), time);

                        PlayRayFx();
                    }
                    else
                    {
                        // Anticipation and Hitted keep the state but ease the platform back to
                        // level. Any other geyser state plays the down sound and returns to Idle.
                        if (IsAnticipation() || IsHitted())
                        {
                            Rotate(0, 0, defaultHeight, time, IdleForceMultiplier);
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(SfxPlatformDown))
                            {
                                SceneFxManager.PlaySfx(SfxPlatformDown, base.transform);
                            }

                            StartState(State.Idle);
                        }
                    }
                    break;
                }
                case State.Back:
                {
                    // Same cycle as Front, with rotationBack as the second-axis target.
                    if (IsAttacking())
                    {
                        float time_evaluatedRotation                            =   stateTimer;

                        Rotate(0.0f, rotationBack + rotationNoise.Evaluate(time_evaluatedRotation), rotationHeight + rotationHeightNoise.Evaluate(time_evaluatedRotation), time);

                        PlayRayFx();
                    }
                    else
                    {
                        if (IsAnticipation() || IsHitted())
                        {
                            Rotate(0, 0, defaultHeight, time, IdleForceMultiplier);
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(SfxPlatformDown))
                            {
                                SceneFxManager.PlaySfx(SfxPlatformDown, base.transform);
                            }

                            StartState(State.Idle);
                        }
                    }
                    break;
                }
                case State.Left:
                {
                    // Same cycle as Front, but tilting on the first axis toward rotationLeft.
                    if (IsAttacking())
                    {
                        float time_evaluatedRotation                            =   stateTimer;

                        Rotate(rotationLeft + rotationNoise.Evaluate(time_evaluatedRotation), 0.0f, rotationHeight + rotationHeightNoise.Evaluate(time_evaluatedRotation), time);

                        PlayRayFx();
                    }
                    else
                    {
                        if (IsAnticipation() || IsHitted())
                        {
                            Rotate(0, 0, defaultHeight, time, IdleForceMultiplier);
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(SfxPlatformDown))
                            {
                                SceneFxManager.PlaySfx(SfxPlatformDown, base.transform);
                            }

                            StartState(State.Idle);
                        }
                    }
                    break;
                }
                case State.Right:
                {
                    // Same cycle as Left, with rotationRight as the first-axis target.
                    if (IsAttacking())
                    {
                        float time_evaluatedRotation                            =   stateTimer;

                        Rotate(rotationRight + rotationNoise.Evaluate(time_evaluatedRotation), 0.0f, rotationHeight + rotationHeightNoise.Evaluate(time_evaluatedRotation), time);

                        PlayRayFx();
                    }
                    else
                    {
                        if (IsAnticipation() || IsHitted())
                        {
                            Rotate(0, 0, defaultHeight, time, IdleForceMultiplier);
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(SfxPlatformDown))
                            {
                                SceneFxManager.PlaySfx(SfxPlatformDown, base.transform);
                            }

                            StartState(State.Idle);
                        }
                    }
                    break;
                }
                default:
                    break;
            }
        }

        private void MoveHeightOffset(float speed, float time)
        {
            if (currentHOffset <= 0 && speed < 0)
            {
                CurrentHeightOffsetSpeed                        =   0;
                return;
            }
            if (currentHOffset >= 1 && speed > 0)
            {
                CurrentHeightOffsetSpeed                        =   0;
                return;
            }

            if (speed > CurrentHeightOffsetSpeed)
            {
                CurrentHeightOffsetSpeed                        =   Mathf.Clamp(CurrentHeightOffsetSpeed + time, -1.0f, speed);
            }
            else if (speed < CurrentHeightOffsetSpeed)
            {
                CurrentHeightOffsetSpeed                        =   Mathf.Clamp(CurrentHeightOffsetSpeed - time, speed, 1.0f);
            }

            currentHOffset                                      =   Mathf.Clamp01(currentHOffset + CurrentHeightOffsetSpeed * time);
        }


        private void Rotate(float X, float Y, float H, float time, float StateForce = 1.0f, float StateDrag = 1.0f, float maxSpeed = 10000.0f)
        {
            // A zero frame changes nothing, and frames longer than 0.1 s are clamped so one long
            // frame cannot throw the spring far.
            if (time == 0)
            {
                return;
            }
            if (time > 0.1f)
            {
                time = 0.1f;
            }
            // Each axis accelerates by its distance to the target, loses a drag share, then moves.
            // For example, target 10 from rest with time 0.1 and drag and force 0.1 gives velocity
            // 1 then 0.99, and a move of 0.0099.
            float x = X - currentX;
            float y = Y - currentY;
            float h = H - currentH;

            velocityX                                           +=  x * time;
            velocityX                                           -=  velocityX * RotationDrag * StateDrag * time;
            currentX                                            +=  velocityX * RotationForce * StateForce * time;

            velocityY                                           +=  y * time;
            velocityY                                           -=  velocityY * RotationDrag * StateDrag *  time;
            currentY                                            +=  velocityY * RotationForce * StateForce * time;

            velocityH                                           +=  h * time;
            velocityH                                           -=  velocityH * Drag * StateDrag * time;
            // Only the height velocity is clamped, and the default limit of 10000 leaves it
            // practically unbounded.
            velocityH                                           =   Mathf.Clamp(velocityH, -maxSpeed, maxSpeed);
            currentH                                            +=  velocityH * Force * StateForce * time;

            if (state != State.Finished)
            {
                // Tilt pushes the cube along x from -currentY and along z from +currentX. The
                // upward term shrinks as tilt grows: at a largest tilt of 4 it is half of
                // ForceWhenStatic, and at 8 or more it is zero. Acceleration mode ignores the
                // cube's mass.
                WeightedCompanionCube.AddForce(new Vector3(       -currentY * ForceWhenRotatedY,
                                                                  1.0f * Mathf.Clamp01((8.0f - Mathf.Max(Mathf.Abs(currentX), Mathf.Abs(currentY)))/8.0f) * ForceWhenStatic,
                                                                  +currentX * ForceWhenRotatedX), ForceMode.Acceleration);
            }
            else
            {
                // Finished applies a constant diagonal push in the default force mode, so the
                // cube's mass matters here.
                WeightedCompanionCube.AddForce(new Vector3(-0.5f, 0, 0.5f));
            }

            Repaint(time);
        }

        private void Repaint(float time, bool Instant = false)
        {
            // For example, default 0, finished 2 and currentH 1 give 0.5.
            currentHOffset                                              =   (currentH - defaultHeight) / (finishedHeight - defaultHeight);

            Vector3 cubeOffset                                          =   Vector3.zero;
            // In Finished the cube no longer counts, so the smoothed offset decays toward zero.
            if (state != State.Finished)
            {
                cubeOffset                                              =   transform.InverseTransformPoint(WeightedCompanionCube.position);
            }

            if (Instant)        CubeOffset                              =   cubeOffset;
            else                CubeOffset                              =   Vector3.Lerp(CubeOffset, cubeOffset, WeightOffsetSmooth * time);

            Pivot.localPosition                                         =   Vector3.up * currentH;

            // The third angle blends toward rotationFinished by height progress, reaching it
            // exactly at progress 1.
            Quaternion rotation                                         =   Quaternion.Euler(   currentX + +CubeOffset.z * WeightOffsetX, 
                                                                                        0, 
                                                                                        Mathf.Lerp(currentY + CubeOffset.x * WeightOffsetY, rotationFinished, currentHOffset));

            Pivot.localRotation                                         =   rotation;

            Plane clipPlane                                             =   new Plane(ClipPlane.up, ClipPlane.position);
            // Shaders receive the plane's normal in xyz and Unity's signed plane distance in w.
            Shader.SetGlobalVector(SHADER_CLIPVECTOR,       new Vector4(clipPlane.normal.x, clipPlane.normal.y, clipPlane.normal.z, clipPlane.distance));

            // The FX pivot follows only the active direction's geyser.
            if (state == State.Front)
            {
                UpdateFxPivot(GeyserFront.transform, clipPlane);
            }

            if (state == State.Back)
            {
                UpdateFxPivot(GeyserBack.transform, clipPlane);
            }

            if (state == State.Left)
            {
                UpdateFxPivot(GeyserLeft.transform, clipPlane);
            }

            if (state == State.Right)
            {
                UpdateFxPivot(GeyserRight.transform, clipPlane);
            }
        }

        private void UpdateFxPivot(Transform geyser, Plane clipPlane)
        {
            Ray ray                                                     =   new Ray(geyser.position, Vector2.up);
            float distance;

            // The ray goes straight up from the geyser. When it misses the plane, FxPivot keeps
            // its last position.
            if (clipPlane.Raycast(ray, out distance))
            {
                FxPivot.position                                        =   ray.GetPoint(distance);
            } 
        }

        private void PlayRayFx()
        {
            if (PlayedRayFx != null)
            {
                return;
            }

            // The up sound is played together with the ray burst when the ray starts.
            PlayedRayFx                                                 =   SceneFxManager.Play("PlatformBurstHit", FxPivot);
            if (!PlatformUpPlayed)
            {
                PlatformUpPlayed                                        =   false;

                if (!string.IsNullOrEmpty(SfxPlatformUp))
                {
                    SceneFxManager.PlaySfx(SfxPlatformUp, base.transform);
                }
            }
        }

        private void StopRayFx()
        {
            PlatformUpPlayed                                            =   false;

            if (PlayedRayFx == null)
            {
                return;
            }
            // StopEmitting lets particles already emitted finish. Clearing the reference lets the
            // next attack start a fresh effect.
            PlayedRayFx.Stop(true, ParticleSystemStopBehavior.StopEmitting);
            PlayedRayFx                                                 =   null;
        }

        public void OnCubeFinish()
        {
            // Called from outside when the cube completes the puzzle. Nothing in this class leaves
            // Finished.
            StartState(State.Finished);
        }

        public void ExecuteGeyser(Geyser source)
        {
            // A geyser that is not one of the four is ignored.
            if (source == GeyserFront)      StartState(State.Front);
            else if(source == GeyserBack)   StartState(State.Back);
            else if(source == GeyserLeft)   StartState(State.Left);
            else if(source == GeyserRight)  StartState(State.Right);
        }

        // Hazards
        private void DisableOtherGeysers()
        {
            // The active state's geyser is left in its current state.
            if (state != State.Front)   GeyserFront.GoToState(Hazard.State.Waiting);
            if (state != State.Back)    GeyserBack.GoToState(Hazard.State.Waiting);
            if (state != State.Left)    GeyserLeft.GoToState(Hazard.State.Waiting);
            if (state != State.Right)   GeyserRight.GoToState(Hazard.State.Waiting);
        }

        private void ReleaseGeysers()
        {
            // All four are set to Vulnerable, whichever was active.
            GeyserFront.GoToState(Hazard.State.Vulnerable);
            GeyserBack.GoToState(Hazard.State.Vulnerable);
            GeyserLeft.GoToState(Hazard.State.Vulnerable);
            GeyserRight.GoToState(Hazard.State.Vulnerable);
        }

        // Check Geyser State
        private bool IsHitted()
        {
            // Only the active direction's geyser is checked, and Idle or Finished returns false.
            // IsAnticipation and IsAttacking follow the same pattern.
            if (state == State.Front)   return GeyserFront.GetState() == Hazard.State.Hitted;
            if (state == State.Back)    return GeyserBack.GetState() == Hazard.State.Hitted;
            if (state == State.Left)    return GeyserLeft.GetState() == Hazard.State.Hitted;
            if (state == State.Right)   return GeyserRight.GetState() == Hazard.State.Hitted;

            return false;
        }

        private bool IsAnticipation()
        {
            if (state == State.Front)   return GeyserFront.GetState() == Hazard.State.Anticipation;
            if (state == State.Back)    return GeyserBack.GetState() == Hazard.State.Anticipation;
            if (state == State.Left)    return GeyserLeft.GetState() == Hazard.State.Anticipation;
            if (state == State.Right)   return GeyserRight.GetState() == Hazard.State.Anticipation;

            return false;
        }

        private bool IsAttacking()
        {
            if (state == State.Front)   return GeyserFront.GetState() == Hazard.State.Attacking;
            if (state == State.Back)    return GeyserBack.GetState() == Hazard.State.Attacking;
            if (state == State.Left)    return GeyserLeft.GetState() == Hazard.State.Attacking;
            if (state == State.Right)   return GeyserRight.GetState() == Hazard.State.Attacking;

            return false;
        }
    }
}
