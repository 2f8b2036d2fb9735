/*
 * Each LateUpdate, turns an aim pivot toward a target and feeds two aim parameters to the owner's
 * animator, easing in and out as the target appears or disappears. Aiming counts as on while the
 * target exists and is active in the hierarchy. None, StartAiming, Aiming and StopAiming form a
 * state machine: start and stop blend over fixed times, while Aiming follows the target with a
 * smoothing step each frame. OnEnable resolves the parameter hashes and sets both parameters to
 * zero.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class TerraformerAim : MonoBehaviour
    {
        [Tooltip("Owner")]
        [SerializeField]
        GameEnemyFinalTerraformer owner;
        [Tooltip("Start celowania: stąd celuje")]
        [SerializeField]
        Transform startAim;
        [Tooltip("Cel celowania: jak jest zdisablowany to nic nie rób")]
        [SerializeField]
        Transform target;
        [Tooltip("nazwa parametru celowania x dla animacji ownera")]
        [SerializeField]
        string aimParameterX;
        int aimParameterXHash;
        [Tooltip("nazwa parametru celowania z dla animacji ownera")]
        [SerializeField]
        string aimParameterZ;
        int aimParameterZHash;
        /// <summary>
        /// The min and max limits map the target's offset from startAim onto the -1 to 1 range of
        /// the animator parameters.
        /// </summary>
        [Tooltip("minimalna pozycja celu w x dla aimParameterX")]
        [SerializeField]
        float aimParameterXMinPosition = -1;
        [Tooltip("maksymalna pozycja celu w x dla aimParameterX")]
        [SerializeField]
        float aimParameterXMaxPosition = 1;
        [Tooltip("minimalna pozycja celu w z dla aimParameterZ")]
        [SerializeField]
        float aimParameterZMinPosition = -1;
        [Tooltip("maksymalna pozycja celu w z dla aimParameterZ")]
        [SerializeField]
        float aimParameterZMaxPosition = 1;
        [Tooltip("Czas do zblendowania do podczas run aiming")]
        [SerializeField]
        float aimBlendTime = 0.2f;
        [Tooltip("Czas do zblendowania start aiming")]
        [SerializeField]
        float aimBlendTimeStart = 0.5f;
        [Tooltip("Czas do zblendowania stop aiming")]
        [SerializeField]
        float aimBlendTimeStop = 0.5f;


        void OnEnable()
        {
            aimParameterXHash = MassUtils.GetAnimatorParameterHash(aimParameterX);
            aimParameterZHash = MassUtils.GetAnimatorParameterHash(aimParameterZ);
            StartState(State.None);
        }

        public enum State
        {
            None,
            StartAiming,
            Aiming,
            StopAiming
        }
        State state;
        float timer;

        bool IsAiming()
        {
            return (target != null) && (target.gameObject.activeInHierarchy);
        }

        float targetAimX;
        float previousAimX;
        float targetAimZ;
        float previousAimZ;
        /// <summary>
        /// Holds startAim's local rotation as it was before the latest SetTargetAiming call, which
        /// is the rotation it had after the previous frame's blending.
        /// </summary>
        Quaternion localRotation;
        Quaternion previousRotation;
        Quaternion targetRotation;

        void StartState(State state)
        {
            this.state = state;
            timer = 0;

            switch (state)
            {
                // Only None sets values on entry; the other states only restart the timer.
                case State.None:
                    previousAimX = 0;
                    previousAimZ = 0;
                    owner.AnimationSetFloat(aimParameterXHash, previousAimX);
                    owner.AnimationSetFloat(aimParameterZHash, previousAimZ);
                    break;
            }
        }

        /// <summary>
        /// A missing target keeps the previous aim values. A target that is only inactive is still
        /// measured, so StopAiming can blend away from where it is.
        /// </summary>
        void SetTargetAiming()
        {
            if (target == null)
            {
                return;
            }
            Vector3 targetAim = target.position - startAim.position;

            // InverseLerp clamps to 0..1, so with limits -1 and 1 an offset of 0.5 maps to 0.5,
            // while an offset of -3 clamps to -1.
            targetAimX = Mathf.InverseLerp(aimParameterXMinPosition, aimParameterXMaxPosition, targetAim.x) * 2f - 1f;
            targetAimZ = Mathf.InverseLerp(aimParameterZMinPosition, aimParameterZMaxPosition, targetAim.z) * 2f - 1f;
            localRotation = startAim.localRotation;
            // LookAt is used only to work out the target local rotation; every state then writes
            // its blended rotation over it in the same frame.
            startAim.LookAt(target, startAim.up);
            targetRotation = startAim.localRotation;
        }

        void RunState(float time)
        {
            timer += time;
            switch (state)
            {
                case State.None:
                    if (IsAiming())
                    {
                        StartState(State.StartAiming);
                    }
                    break;
                case State.StartAiming:

                    SetTargetAiming();
                    // Linear blend from zero: with a start time of 0.5 s, the values are halfway
                    // at 0.25 s. Lerp clamps the fraction, so a late frame cannot overshoot.
                    previousAimX = Mathf.Lerp(0, targetAimX, timer / aimBlendTimeStart);
                    owner.AnimationSetFloat(aimParameterXHash, previousAimX);
                    previousAimZ = Mathf.Lerp(0, targetAimZ, timer / aimBlendTimeStart);
                    owner.AnimationSetFloat(aimParameterZHash, previousAimZ);

                    previousRotation = Quaternion.Slerp(localRotation, targetRotation, timer / aimBlendTimeStart);
                    startAim.localRotation = previousRotation;
                    if (IsAiming())
                    {
                        if (timer >= aimBlendTimeStart)
                        {
                            StartState(State.Aiming);
                        }
                    }
                    else
                    {
                        StartState(State.StopAiming);
                    }
                    break;
                case State.Aiming:
                    SetTargetAiming();
                    // Each frame closes a share of the gap equal to deltaTime over aimBlendTime,
                    // for example 0.02 / 0.2 = 10% of the remaining distance.
                    previousAimX = Mathf.Lerp(previousAimX, targetAimX, time / aimBlendTime);
                    owner.AnimationSetFloat(aimParameterXHash, previousAimX);
                    previousAimZ = Mathf.Lerp(previousAimZ, targetAimZ, time / aimBlendTime);
                    owner.AnimationSetFloat(aimParameterZHash, previousAimZ);
                    previousRotation = Quaternion.Slerp(previousRotation, targetRotation, time / aimBlendTime);
                    startAim.localRotation = previousRotation;
                    if (!IsAiming())
                    {
                        StartState(State.StopAiming);
                    }
                    break;
                case State.StopAiming:
                    SetTargetAiming();
                    // The blend runs from the current target values back to zero, not from the
                    // last blended values.
                    previousAimX = Mathf.Lerp(targetAimX, 0f, timer / aimBlendTimeStop);
                    owner.AnimationSetFloat(aimParameterXHash, previousAimX);
                    previousAimZ = Mathf.Lerp(targetAimZ, 0f, timer / aimBlendTimeStop);
                    owner.AnimationSetFloat(aimParameterZHash, previousAimZ);
                    previousRotation = Quaternion.Slerp(targetRotation, localRotation, timer / aimBlendTimeStop);
                    startAim.localRotation = previousRotation;
                    // A target that comes back restarts StartAiming, which blends up again from
                    // zero.
                    if (IsAiming())
                    {
                        StartState(State.StartAiming);
                    }
                    else if (timer >= aimBlendTimeStop)
                    {
                        StartState(State.None);
                    }
                    break;
            }
        }

        /// <summary>
        /// Running in LateUpdate lets the pivot rotation set here replace whatever the animation
        /// applied to it this frame.
        /// </summary>
        void LateUpdate()
        {
            RunState(Time.deltaTime);
        }
    }
}
