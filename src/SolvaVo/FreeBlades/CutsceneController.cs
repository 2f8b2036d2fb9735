/*
 * Keeps a state and timer alongside the CutsceneBase on the same GameObject, which
 * RequireComponent makes Unity add. Enabling the component resets it to NONE with a zero timer,
 * each frame adds the frame time, and entering SKIPPED passes a skip on to the cutscene.
 */
using UnityEngine;
using Mirror;
using SolvaVo.FreeBlades;

namespace SolvaVo.FreeBlades
{
    [RequireComponent(typeof(CutsceneBase))]
    public class CutsceneController: MonoBehaviour
    {
        public float skipTime = 1.0f;
        private CutsceneBase cutscene_;
        /// <summary>
        /// Looked up on first use and cached in cutscene_.
        /// </summary>
        private CutsceneBase cutscene
        {
            get
            {
                if (cutscene_ == null)
                {
                    cutscene_ = this.GetComponent<CutsceneBase>();
                }
                return cutscene_;
            }
        }

        public enum State
        {
            NONE,
            SHOWING,
            SKIPPED
        }

        private State state = State.NONE;
        private float timer = 0.0f;

        #region main

        void OnEnable()
        {
            StartState(State.NONE);
        }

        void OnDisable()
        {
        }

        void Update()
        {
            RunState(Time.deltaTime);
        }

        #endregion

        #region State

        private void StartState(State _state)
        {
            // Every state change restarts the timer, so it measures time spent in the current
            // state.
            this.timer = 0.0f;
            this.state = _state;

            switch (this.state)
            {
            case State.SKIPPED:
                cutscene.SkipCutscene();
                break;
            }
        }

        private void RunState(float time)
        {
            this.timer += time;
        }

        #endregion
    }
}
