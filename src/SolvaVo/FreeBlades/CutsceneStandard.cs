/*
 * Implements a cutscene that tracks progress with an integer state code and calls
 * MassUtils.SetActive on its GameObject at each state change, passing true only for RUNNING.
 * CutsceneBase.StartCutscene calls ResetCutscene, which enters RUNNING, and StopCutscene calls
 * FinishCutscene, which enters FINISHED. IsRunning and IsFinished just compare the code.
 */
using UnityEngine;
using Mirror;
using SolvaVo.FreeBlades;

namespace SolvaVo.FreeBlades
{
    public class CutsceneStandard: CutsceneBase
    {
        /// <summary>
        /// Starts at the int default 0, which equals INITIALIZED, but no StartState call runs for
        /// that initial value.
        /// </summary>
        public int state;

        public const int NOT_INITIALIZED = -10;
        public const int INITIALIZED = 0;
        public const int RUNNING = 10;
        public const int FINISHED = -100;

        #region main

        public override void ResetCutscene()
        {
            ResetSkipCutscene();
            StartState(RUNNING);
        }

        public override void FinishCutscene()
        {
            StartState(FINISHED);
        }

        public void StartState(int _state)
        {
            this.state = _state;

            // A code outside the four constants matches no case and only updates state.
            switch (this.state)
            {
                case NOT_INITIALIZED:
                    MassUtils.SetActive(this.gameObject, false);
                    break;
                case INITIALIZED:
                    MassUtils.SetActive(this.gameObject, false);
                    break;
                case RUNNING:
                    MassUtils.SetActive(this.gameObject, true);
                    break;
                case FINISHED:
                    MassUtils.SetActive(this.gameObject, false);
                    break;
            }
        }

        #endregion

        #region

        public override bool IsFinished()
        {
            return state == FINISHED;
        }

        public override bool IsRunning()
        {
            return state == RUNNING;
        }

        #endregion
    }
}
