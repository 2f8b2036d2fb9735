/*
 * Adds one buff to the timeline's target object and fills the buff's parameter arrays with values
 * stored on the timeline event. The factory reads a buff id plus five ints, five floats and six
 * bools from the event, and the constructor stores them. Init resolves the target, adds the buff
 * through the buffComponent of the target's IBuffTarget, copies the values in and starts the buff.
 * StartEvent runs Init directly, while SkipEvent runs it only when IsRunning is false.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_BuffAdd : CutsceneTimelineEvent
    {
        /// <summary>
        /// Passed to AddBuffCached. It comes from intValues[0], so the int parameters below sit one
        /// slot later on the event.
        /// </summary>
        private int buffId;
        /// <summary>
        /// Copied into buffElement.i[0..4] where those slots exist; filled from intValues[1]
        /// through intValues[5].
        /// </summary>
        private int intParameter0;
        private int intParameter1;
        private int intParameter2;
        private int intParameter3;
        private int intParameter4;
        /// <summary>
        /// Copied into buffElement.f[0..4] where those slots exist; filled from floatValues[0]
        /// through floatValues[4].
        /// </summary>
        private float floatParameter0;
        private float floatParameter1;
        private float floatParameter2;
        private float floatParameter3;
        private float floatParameter4;
        /// <summary>
        /// Copied into buffElement.b[0..5]. The bool set has six entries, against five each for
        /// ints and floats.
        /// </summary>
        private bool boolParameter0;
        private bool boolParameter1;
        private bool boolParameter2;
        private bool boolParameter3;
        private bool boolParameter4;
        private bool boolParameter5;

        public CTE_BuffAdd(int buffId, int intParameter0, int intParameter1, int intParameter2, int intParameter3, int intParameter4, float floatParameter0, float floatParameter1, float floatParameter2, float floatParameter3, float floatParameter4, bool boolParameter0, bool boolParameter1, bool boolParameter2, bool boolParameter3, bool boolParameter4, bool boolParameter5)
        {
            this.buffId = buffId;
            this.intParameter0 = intParameter0;
            this.intParameter1 = intParameter1;
            this.intParameter2 = intParameter2;
            this.intParameter3 = intParameter3;
            this.intParameter4 = intParameter4;
            this.floatParameter0 = floatParameter0;
            this.floatParameter1 = floatParameter1;
            this.floatParameter2 = floatParameter2;
            this.floatParameter3 = floatParameter3;
            this.floatParameter4 = floatParameter4;
            this.boolParameter0 = boolParameter0;
            this.boolParameter1 = boolParameter1;
            this.boolParameter2 = boolParameter2;
            this.boolParameter3 = boolParameter3;
            this.boolParameter4 = boolParameter4;
            this.boolParameter5 = boolParameter5;
        }

        /// <summary>
        /// Nothing is cached between runs, so there is nothing to clear.
        /// </summary>
        public override void ResetEvent(GameObject owner) {
        }

        /// <summary>
        /// Returns true at once when Init finds no target, IBuffTarget or buff component. Otherwise
        /// the result is true only for a length of zero or less. For example, length 0 with a valid
        /// target adds the buff and returns true, while length 1.5 adds it and returns false.
        /// </summary>
        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length) {

            ResetTimer(start, length);
            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }
            return length <= 0;
        }

        /// <summary>
        /// Shows only buffId and the first two floats; the other parameters do not appear.
        /// </summary>
        public override string Info() {

            return "CTE_BuffAdd buffId: " + buffId + " floatParameter0: " + floatParameter0 + " floatParameter1: " + floatParameter1;
        }

        /// <summary>
        /// Returns true when the lookup chain breaks at any step. It returns false once a buff
        /// component is reached, even if AddBuffCached yields null and nothing is started.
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

            // A null result skips both the copying and DoStart, but Init still returns false.
            var buffElement = buffComponent.AddBuffCached(buffId);
            if (buffElement != null)
            {
                // Each array is filled only as far as its own length allows. With f.Length 3,
                // f[0..2] receive floatParameter0..2, and floatParameter3 and floatParameter4 are
                // dropped. An array longer than five keeps its extra slots untouched.
                if (buffElement.f != null)
                {
                    var length = buffElement.f.Length;
                    if (length >= 1)
                    {
                        buffElement.f[0] = floatParameter0;
                        if (length >= 2)
                        {
                            buffElement.f[1] = floatParameter1;
                            if (length >= 3)
                            {
                                buffElement.f[2] = floatParameter2;
                                if (length >= 4)
                                {
                                    buffElement.f[3] = floatParameter3;
                                    if (length >= 5)
                                    {
                                        buffElement.f[4] = floatParameter4;
                                    }
                                }
                            }
                        }
                    }
                }

                // The same prefix copy is applied to the ints, up to five slots.
                if (buffElement.i != null)
                {
                    var length = buffElement.i.Length;
                    if (length >= 1)
                    {
                        buffElement.i[0] = intParameter0;
                        if (length >= 2)
                        {
                            buffElement.i[1] = intParameter1;
                            if (length >= 3)
                            {
                                buffElement.i[2] = intParameter2;
                                if (length >= 4)
                                {
                                    buffElement.i[3] = intParameter3;
                                    if (length >= 5)
                                    {
                                        buffElement.i[4] = intParameter4;
                                    }
                                }
                            }
                        }
                    }
                }

                // Bools go up to six slots, one more than the other two arrays.
                if (buffElement.b != null)
                {
                    var length = buffElement.b.Length;
                    if (length >= 1)
                    {
                        buffElement.b[0] = boolParameter0;
                        if (length >= 2)
                        {
                            buffElement.b[1] = boolParameter1;
                            if (length >= 3)
                            {
                                buffElement.b[2] = boolParameter2;
                                if (length >= 4)
                                {
                                    buffElement.b[3] = boolParameter3;
                                    if (length >= 5)
                                    {
                                        buffElement.b[4] = boolParameter4;
                                        if (length >= 6)
                                        {
                                            buffElement.b[5] = boolParameter5;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Called only after all three arrays are written, so DoStart runs with the
                // timeline values already in place. It receives the IBuffTarget found above.
                buffElement.DoStart(buffTarget);
            }
            return false;
        }
        /// <summary>
        /// When IsRunning is true, nothing is added here; otherwise Init adds and starts the buff
        /// now. The result is true either way, including when the target is missing.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {

            if (!IsRunning)
            {
                Init(cutsceneTimeline, timeline);
            }
            return true;
        }
    }

    public class CTE_BuffAdd_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 900;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {

            // Reads fixed indexes, so the event must carry at least six ints, five floats and six
            // bools. intValues[0] becomes buffId, and intValues[1..5] become the int parameters.
            return new CTE_BuffAdd(timelineEvent.intValues[0],
                timelineEvent.intValues[1],
                timelineEvent.intValues[2],
                timelineEvent.intValues[3],
                timelineEvent.intValues[4],
                timelineEvent.intValues[5],
                timelineEvent.floatValues[0],
                timelineEvent.floatValues[1],
                timelineEvent.floatValues[2],
                timelineEvent.floatValues[3],
                timelineEvent.floatValues[4],
                timelineEvent.boolValues[0],
                timelineEvent.boolValues[1],
                timelineEvent.boolValues[2],
                timelineEvent.boolValues[3],
                timelineEvent.boolValues[4],
                timelineEvent.boolValues[5]);
        }
    }
}
