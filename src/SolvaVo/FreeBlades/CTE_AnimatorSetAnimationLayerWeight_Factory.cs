/*
 * Defines a cutscene event that moves one Animator layer's weight to a target value, and its
 * factory. The change is instant or blended over the event's length. StartEvent finds the Animator
 * and the layer index by name through Init. A zero length sets the weight at once; otherwise the
 * current weight becomes startWeight. Each RunEvent blends from startWeight to weight by the
 * elapsed fraction with the chosen MassBlendType, and SkipEvent jumps straight to the final
 * weight.
 */
using UnityEngine;
using BrinoVel.Utils;
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CTE_AnimatorSetAnimationLayerWeight : CutsceneTimelineEvent {
        GameObject gameObject;

        /// <summary>
        /// Holds the layer index from Animator.GetLayerIndex, reached through GetAnimatorLayerHash;
        /// -1 means no such layer.
        /// </summary>
        int layerNumber;
        string layerName;
        float weight;
        /// <summary>
        /// The layer's weight when the event started; the blend begins from it, so the layer does
        /// not jump on the first frame.
        /// </summary>
        float startWeight;
        BrinoVel.Utils.MassBlendType blend;

        Animator animator;


        public CTE_AnimatorSetAnimationLayerWeight(
            string layerName,
            float weight,
            BrinoVel.Utils.MassBlendType blend
        )
        {
            this.layerName = layerName;
            this.weight = weight;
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

            if (length <= 0.0f) {
                CT_Animator_Factory.SetAnimationLayerWeight(animator, layerNumber, weight);
            } else {
                // Only blended events need the start weight; instant ones have already written the
                // final value above.
                startWeight = CT_Animator_Factory.GetAnimationLayerWeight(animator, layerNumber);
            }

            return length <= 0.0f;
        }

        public override string Info()
        {
            return "CTE_AnimatorSetAnimationLayerWeight "
                + "layerName: " + layerName
                + " weight: " + weight
                + " blend: " + blend
               ;
        }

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

            layerNumber = CT_Animator_Factory.GetAnimatorLayerHash(animator, layerName);
            // GetLayerIndex returns -1 for an unknown layer name, so any negative index ends the
            // event.
            if (layerNumber < 0) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks only the cached references, so it stays false until Init has found them.
        /// </summary>
        public override bool IsValid()
        {
            return gameObject != null && animator != null;
        }



        public override bool RunEvent(float _timer, float time)
        {
            // Elapsed time within this event. Example: start 2, length 4 and _timer 3 give timer 1
            // and progress 0.25; at _timer 6 progress reaches 1 and the method returns true.
            timer = _timer - start;
            float currentWeight = MassBlendTypeUtils.Blend(startWeight, weight, timer / length, blend);
            CT_Animator_Factory.SetAnimationLayerWeight(animator, layerNumber, currentWeight);

            return timer >= length;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, Timeline timeline, bool IsRunning)
        {
            // skip init if events timer passed
            if (!IsRunning) {
                // When the event never started, Init must run first to find the Animator and
                // layer; if it fails, nothing is set.
                if (Init(cutsceneTimeline, timeline)) {
                    return true;
                }
            }
            // A running event reuses the references cached by StartEvent.
            CT_Animator_Factory.SetAnimationLayerWeight(animator, layerNumber, weight);
            return true;
        }
    }

    public class CTE_AnimatorSetAnimationLayerWeight_Factory : CutsceneTimelineEventFactory
    {
        public const int ID = 2390;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, TimelineEvent timelineEvent)
        {
            return new CTE_AnimatorSetAnimationLayerWeight(
                timelineEvent.stringValues[0], // layerName
                timelineEvent.floatValues[0], // weight
                (BrinoVel.Utils.MassBlendType)timelineEvent.intValues[0] // blend
            );
        }
    }
}
