/*
 * A timeline event that lets the player skip a cutscene by holding a button. The hold time is
 * counted in unscaled real time and compared with a maximum taken from GameInputManager. Static
 * callbacks report the start of a hold, its progress, a release and a successful skip to whoever
 * subscribes. When the hold exceeds the maximum, the timeline jumps to this event's end on this
 * machine and the skip is sent over the network. RunEvent returns true only when the timeline
 * passes the event's end; a successful skip itself returns false.
 */
using System;
using SolvaVo.FreeBlades;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades
{
    public class CTE_Skip : CutsceneTimelineEvent
    {

        /// <summary>
        /// Static hooks, shared by every instance, that drive skip feedback. Each one is checked
        /// for null before it is called.
        /// </summary>
        public static Action<string> actionSkipStart;
        public static Action<float> actionSkipProgress;
        public static Action actionSkipStop;
        public static Action actionSkipSuccess;


        /// <summary>
        /// Captured by the factory at creation. IsValid fails without it, and it is the timeline
        /// that gets skipped.
        /// </summary>
        CutsceneTimeline cutsceneTimeline;

        /// <summary>
        /// The button whose hold is being timed. It is empty when no hold is in progress.
        /// </summary>
        string SkipBtn = "";
        float skipTimer = 0;
        float skipTimerMax = 0;

        public CTE_Skip(CutsceneTimeline cutsceneTimeline)
        {
            this.cutsceneTimeline = cutsceneTimeline;
        }

        public override string Info()
        {
            return "CTE_Skip";
        }

        /// <summary>
        /// Both hold values are reset on every start, so progress from an earlier run is not
        /// carried over.
        /// </summary>
        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            skipTimer = 0;
            skipTimerMax = SolvaVo.Collections.SingletonDestroyable<GameInputManager>.Instance.GetSkipTimerMax();

            ResetTimer(start, length);
            if (length <= 0)
            {
                return true;
            }
            return false;
        }

        public override bool IsValid()
        {
            return cutsceneTimeline != null;
        }

        /// <summary>
        /// Skip input counts only while the game has input focus and time is not frozen.
        /// </summary>
        bool IsInputActivated()
        {
            return MainMenuCanvas.IsGameInput() && Time.timeScale > 0;
        }


        public override bool RunEvent(float _timer, float time)
        {
            timer = _timer - start;
            // When the event's time runs out, any skip feedback still showing is closed before the
            // event finishes.
            if (timer >= length)
            {
                if (skipTimer > 0)
                {
                    SkipStop();
                }

                return true;
            }

            bool skip = false;

            // A positive frame time is replaced with unscaled delta time, so the hold lasts the
            // same real time under slow motion. A zero frame time adds nothing.
            if (time > 0)
            {
                time = Time.unscaledDeltaTime;
            }

            // A new hold starts from the first pressed button, checked in the order Use, Jump,
            // Special 1, Provocation. Only this branch runs while no hold is active.
            if ((string.IsNullOrEmpty(SkipBtn) || skipTimer <= 0) && IsInputActivated())
            {
                if (InputModuleManager.ButtonPressed("Use"))
                {
                    SkipBtn = "Use";
                    SkipStart(time);
                }
                else if (InputModuleManager.ButtonPressed("Jump"))
                {
                    SkipBtn = "Jump";
                    SkipStart(time);
                }
                else if (InputModuleManager.ButtonPressed("Special 1"))
                {
                    SkipBtn = "Special 1";
                    SkipStart(time);
                }
                else if (InputModuleManager.ButtonPressed("Provocation"))
                {
                    SkipBtn = "Provocation";
                    SkipStart(time);
                }
            }
            else if (skipTimer > 0 && InputModuleManager.ButtonHold(SkipBtn))
            {
                skipTimer += time;
                // If the maximum is zero or less, the progress reported is a full 1 instead of a
                // division by zero.
                SkipProgress( skipTimerMax <= 0 ? 1 : skipTimer/skipTimerMax);
            }
            else if (skipTimer > 0)
            {
                SkipStop();
                skipTimer = 0;
            }

            // The comparison is strict. With a maximum of 1.5 and steps of 0.5 s, totals of 0.5,
            // 1.0 and 1.5 do not skip, and 2.0 does. A maximum of 0 skips on the first frame the
            // button counts time.
            if (skipTimer > skipTimerMax)
            {
                SkipBtn = "";
                SkipSuccess();
                skip = true;
            }

            if (skip)
            {
                // Skips locally to the end of this event, then sends the same skip over the
                // network as coming from the local player.
                cutsceneTimeline.SkipCutscene(start + length);
                FreeBladesNetworkPlayer.SkipCutscene(SynchronizationType.FromLocalPlayer, cutsceneTimeline, start + length);
            }

            return false;
        }

        /// <summary>
        /// The first frame's time counts toward the hold, and subscribers are told which button
        /// started it.
        /// </summary>
        void SkipStart(float time)
        {
            skipTimer += time;
            SkipProgress(skipTimerMax <= 0 ? 1 : skipTimer/skipTimerMax);
            if (actionSkipStart != null)
            {
                actionSkipStart(SkipBtn);
            }
        }

        void SkipProgress(float progress)
        {
            if (actionSkipProgress != null)
            {
                actionSkipProgress(progress);
            }
        }

        /// <summary>
        /// Clears the button but not skipTimer. The caller resets the timer where that is needed.
        /// </summary>
        void SkipStop()
        {
            SkipBtn = "";
            if (actionSkipStop != null)
            {
                actionSkipStop();
            }
        }

        void SkipSuccess()
        {
            if (actionSkipSuccess != null)
            {
                actionSkipSuccess();
            }
        }

        /// <summary>
        /// A skip does nothing here, because skip feedback only exists while the event is running.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            return true;
        }

        public override bool IsWhileRunning(bool IsRunning)
        {
            return  false;
        }
    }


    public class CTE_Skip_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 0x00000154;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_Skip(cutsceneTimeline);
        }
    }
}
