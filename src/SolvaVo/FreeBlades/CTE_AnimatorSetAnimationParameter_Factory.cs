/*
 * Provides a base cutscene event that drives one Animator parameter toward an end value, instantly
 * or blended over time, plus a float-parameter subclass and its factory. The base class finds the
 * Animator and chooses instant or blended mode. It then calls three abstract hooks: read the start
 * value, write a blended value for a progress fraction, and write the end value. The parameter
 * name is hashed once in the constructor, so the per-frame calls use the hash.
 * CTE_AnimatorSetAnimationFloat supplies the hooks by reading and writing a float parameter.
 */
using UnityEngine;
using BrinoVel.Utils;
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public abstract class CTE_AnimatorSetAnimationParameter : CutsceneTimelineEvent {
        protected GameObject gameObject;

        /// <summary>
        /// Hash of the parameter name from GameCharacter.GetAnimatorParameterHash, computed once
        /// per event instance.
        /// </summary>
        protected int nameHash;
        protected BrinoVel.Utils.MassBlendType blend;

        protected Animator animator;

        /// <summary>
        /// Called each frame with progress equal to elapsed time divided by length; implementations
        /// blend from their stored start value to the end value.
        /// </summary>
        public abstract void SetAnimationParameterBlendValue(float progress, BrinoVel.Utils.MassBlendType blend);
        /// <summary>
        /// Called once in StartEvent for blended events, so the blend starts from the Animator's
        /// current value.
        /// </summary>
        public abstract void GetAnimationParameterStartValue();
        public abstract void SetAnimationParameterEndValue();

        public CTE_AnimatorSetAnimationParameter(
            string name,
            BrinoVel.Utils.MassBlendType blend
        )
        {
            nameHash = GameCharacter.GetAnimatorParameterHash(name);
            this.blend = blend;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
            animator = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);
            if (Init(cutsceneTimeline, timeline)) {
                return true;
            }

            // A zero or negative length writes the end value now and ends the event; otherwise the
            // start value is stored for RunEvent.
            if (length <= 0.0f) {
                SetAnimationParameterEndValue();
            } else {
                GetAnimationParameterStartValue();
            }

            return length <= 0.0f;
        }

        /// <summary>
        /// Returns true when the object or its Animator is missing. It is private, so derived
        /// classes share this lookup unchanged.
        /// </summary>
        bool Init(CutsceneTimeline cutsceneTimeline, Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null) {
                return true;
            }

            animator = gameObject.GetComponent<Animator>();
            if (animator == null) {
                return true;
            }

            return false;
        }

        public override bool IsValid()
        {
            return gameObject != null && animator != null;
        }

        public override bool RunEvent(float _timer, float time)
        {
            timer = _timer - start;
            // Progress is not clamped here, so on the last frame the hook may get a value above 1
            // when the timer overshoots length.
            SetAnimationParameterBlendValue(timer / length, blend);
            return timer >= length;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, Timeline timeline, bool IsRunning)
        {
            // skip init if events timer passed
            if (!IsRunning) {
                if (Init(cutsceneTimeline, timeline)) {
                    return true;
                }
            }
            // Skipping finishes at the end value, whether or not the event had been running.
            SetAnimationParameterEndValue();
            return true;
        }
    }
}


namespace SolvaVo.FreeBlades {
    public class CTE_AnimatorSetAnimationFloat : CTE_AnimatorSetAnimationParameter
    {
        /// <summary>
        /// Parameter value read at start for blending; instant events never set it.
        /// </summary>
        protected float startValue;
        protected float endValue;

        public CTE_AnimatorSetAnimationFloat(
            string name,
            float endValue,
            BrinoVel.Utils.MassBlendType blend
        ) : base(name, blend) {
            this.endValue = endValue;
        }

        public override string Info()
        {
            return "CTE_AnimatorSetAnimationFloat "
                + "nameHash: " + nameHash
                + " endValue: " + endValue
                + " blend: " + blend
                ;
        }

        public override void SetAnimationParameterBlendValue(float progress, BrinoVel.Utils.MassBlendType blend)
        {
            // Runs every frame; the blend type decides how progress maps to a value between
            // startValue and endValue.
            CT_Animator_Factory.AnimationSetFloat(animator, nameHash,
                MassBlendTypeUtils.Blend(startValue, endValue, progress, blend)
            );
        }

        public override void GetAnimationParameterStartValue()
        {
            startValue = CT_Animator_Factory.AnimationGetFloat(animator, nameHash);
        }

        public override void SetAnimationParameterEndValue()
        {
            CT_Animator_Factory.AnimationSetFloat(animator, nameHash, endValue);
        }
    }


    public class CTE_AnimatorSetAnimationFloat_Factory : CutsceneTimelineEventFactory
    {
        public const int ID = 2400;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, TimelineEvent timelineEvent)
        {
            // The name is hashed in the base constructor, and the int is cast to MassBlendType
            // with no range check.
            return new CTE_AnimatorSetAnimationFloat(
                timelineEvent.stringValues[0], // name
                timelineEvent.floatValues[0], // endValue
                (BrinoVel.Utils.MassBlendType)timelineEvent.intValues[0] // blend
            );
        }
    }
}
