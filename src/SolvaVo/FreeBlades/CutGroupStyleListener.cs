/*
 * Scores a timed chain of cuts of the one SkinCutType that each subclass sets. Every matching cut
 * must come within timeIntervalLimit of the previous one, and the whole chain must finish within
 * timeLimit of its first cut. RepeatComponent counts the cuts, and success or failure resets all
 * three components so the next cut starts a new chain.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{


    public abstract class CutGroupStyleListener : GroupStyleListener
    {
        protected abstract SkinCutType cutType { get; }
        public TimeLimitComponent timeIntervalLimit;
        public TimeLimitComponent timeLimit;
        public RepeatComponent repeatComponent;

        public override void OnCut(SkinCutType skinCutType)
        {
            if (skinCutType == cutType)
            {
                // Example with repeat 3: the first cut stamps both timers and counts 1, and the
                // second counts 2. The third counts 3, and only then is timeLimit checked, against
                // the stamp of the first cut.
                if (repeatComponent.RepeatCounter == 0)
                {
                    timeIntervalLimit.SetStartTimeStamp();
                    timeLimit.SetStartTimeStamp();
                }
                if (timeIntervalLimit.CheckTime())
                {
                    if (repeatComponent.CheckRepeats())
                    {
                        if (timeLimit.CheckTime())
                        {
                            Success();
                        }
                        else
                        {
                            Fail();
                        }
                    }
                    else
                    {
                        timeIntervalLimit.SetStartTimeStamp();
                    }
                }
                else
                {
                    Fail();
                }

            }
        }

        protected override void Success()
        {
            base.Success();
            timeIntervalLimit.Reset();
            timeLimit.Reset();
            repeatComponent.Reset();
        }

        public override void Fail()
        {
            base.Fail();
            timeIntervalLimit.Reset();
            timeLimit.Reset();
            repeatComponent.Reset();
        }
    }

    public class DecapitatorGroupStyleListener : CutGroupStyleListener
    {
        protected override SkinCutType cutType { get { return SkinCutType.HeadCut; } }
    }
}
