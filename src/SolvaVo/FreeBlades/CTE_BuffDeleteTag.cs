/*
 * Removes from the timeline's target every buff of type 162 whose first int equals a tag, matching
 * the buffs that CTE_BuffTagAdd creates. The factory takes the tag from intValues[0]. Init walks
 * the component's buff array, and StartEvent and SkipEvent call Init the same way the other buff
 * events do.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_BuffTagDelete : CutsceneTimelineEvent
    {
        private int buffTag;

        public CTE_BuffTagDelete(int buffTag)
        {
            this.buffTag = buffTag;
        }

        public override void ResetEvent(GameObject owner) {
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length) {

            ResetTimer(start, length);
            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }
            return length <= 0;
        }

        public override string Info() {

            return "CTE_BuffTagDelete buffTag: " + buffTag;
        }

        /// <summary>
        /// Returns true only when the target, IBuffTarget or buff component is missing.
        /// </summary>
        bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            var targetGameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (targetGameObject == null)
            {
                return true;
            }

            var buffTarget = targetGameObject.GetComponent<IBuffTarget>();
            if (buffTarget == null)
            {
                return true;
            }
            var buffComponent = buffTarget.buffComponent;

            if (buffComponent == null)
            {
                return true;
            }


            // The array length is read once, when the loop starts. Each slot is checked for type
            // 162 before its i[0] is compared; for example, with buffTag 7 only buffs of that type
            // holding 7 in i[0] are passed to RemoveBuff.
            for(int i =0, count = buffComponent.buffArray.Buffs.Length;i<count;i++)
            {
                if(buffComponent.buffArray.Buffs[i].type == 162)
                {
                    if(buffComponent.buffArray.Buffs[i].i[0] == buffTag)
                    {
                        buffComponent.RemoveBuff(buffComponent.buffArray.Buffs[i]);
                    }
                }
            }
   
        
            return false;
        }
        /// <summary>
        /// Always returns true; while IsRunning is true, no buffs are removed here.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {

            if (!IsRunning)
            {
                Init(cutsceneTimeline, timeline);
            }
            return true;
        }
    }

    public class CTE_BuffTagDelete_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 2460;



        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {

            return new CTE_BuffTagDelete(timelineEvent.intValues[0]);

        }
    }
}
