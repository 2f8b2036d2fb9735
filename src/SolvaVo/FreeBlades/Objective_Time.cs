/*
 * Float-counter objective that accumulates elapsed game time while it is running. It registers no
 * events: the counter is zeroed on RUNNING and NONE, and Update adds GameTimer's delta each frame.
 */
using SolvaVo.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class Objective_Time : ObjectiveFloatCounter
    {
        protected override void DoStartState()
        {
            switch (state)
            {
                case State.RUNNING:
                    SetCounter(0);
                    break;
                case State.NONE:
                    SetCounter(0);
                    break;
                case State.SUCCESS:
                    break;
                case State.FAILURE:
                    break;
                case State.CANCELED:
                    break;
            }
        }

        private void Update()
        {
            if (IsRunning())
            {
                // Accumulated from GameTimer.DeltaTime rather than frame counts. For example, 60
                // frames with a delta of 1/60 add about 1.0.
                float deltaTime = GameTimer.DeltaTime();
                AddCounter(deltaTime);
            }
        }
    }
}
