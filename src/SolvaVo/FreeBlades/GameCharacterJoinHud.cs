/*
 * Drives the join prompt for one player slot through a small show and hide state machine. SetInput
 * records the input module type, passes it to joinKeyImage and enters SHOWING, which starts
 * showMenuCutscene. Update polls RunState each frame and, once that cutscene reports finished,
 * moves to SHOWED and sets the CanvasGroup alpha to 1. HIDING and HIDDEN mirror this with
 * hideMenuCutscene and alpha 0. Disabling the component drops back to NONE with alpha 0, and
 * destroying it asks Hud to rebuild its layouts.
 */
using UnityEngine;
using UnityEngine.UI;
using BrataDor.InputControl;

namespace SolvaVo.FreeBlades
{
    public class GameCharacterJoinHud : MonoBehaviour
    {

        /// <summary>
        /// NONE and HIDDEN both leave the prompt at alpha 0, while SHOWING and HIDING are the
        /// states that wait on a cutscene before moving on.
        /// </summary>
        public enum  State
        {
            NONE,
            SHOWING,
            SHOWED,
            HIDING,
            HIDDEN,
        }

        private RectTransform rectTransform_;
        /// <summary>
        /// Caches the RectTransform on first read, so GetComponent runs only while the cached
        /// reference is null.
        /// </summary>
        private RectTransform rectTransform
        {
            get
            {
                if(rectTransform_ == null)
                {
                    rectTransform_ = GetComponent<RectTransform>();
                }
                return rectTransform_;
            }
        }
        private CanvasGroup canvasGroup_;
        /// <summary>
        /// Cached lazily like rectTransform; the CanvasGroup may be missing, so each alpha change
        /// in StartState checks it for null.
        /// </summary>
        private CanvasGroup canvasGroup
        {
            get
            {
                if(canvasGroup_ == null)
                {
                    canvasGroup_ = GetComponent<CanvasGroup>();
                }
                return canvasGroup_;
            }
        }
        public KeyImage keyImage;
        public UI.InputKeyImageBase joinKeyImage;
        public CutsceneBase showMenuCutscene;
        public CutsceneBase hideMenuCutscene;
        /// <summary>
        /// Starts at NONE, where RunState does nothing, so the prompt stays idle until SetInput is
        /// called.
        /// </summary>
        private State state = State.NONE;
        private InputModuleType inputModuleType;

        public void ShowMenuCutscene()
        {
            CutsceneBase.StartCutscene(showMenuCutscene, gameObject);
        }
        public void HideMenuCutscene()
        {
            CutsceneBase.StartCutscene(hideMenuCutscene, gameObject);
        }





        public InputModuleType InputModuleType()
        {
            return inputModuleType;
        }



        /// <summary>
        /// Stores the module type before joinKeyImage is updated and before SHOWING starts, so
        /// InputModuleType() already returns the new value while the show cutscene plays.
        /// </summary>
        public void SetInput(int id, InputModuleType inputModuleType)
        {
            this.inputModuleType = inputModuleType;

            if(joinKeyImage != null)
            {
                joinKeyImage.SetInputModuleType(inputModuleType, -1);
            }

            // showing
            StartState(State.SHOWING);
        }





        /// <summary>
        /// Resetting to NONE hides the prompt at once and stops any pending SHOWING or HIDING
        /// check; the prompt shows again only after another SetInput.
        /// </summary>
        void OnDisable()
        {
            StartState(State.NONE);
        }

        void OnDestroy()
        {
            Hud.RebuildLayouts();
        }



        /// <summary>
        /// Assigns the new state first and then runs its entry action: cutscenes for the two
        /// transitional states, alpha changes for the settled ones.
        /// </summary>
        private void StartState(State state)
        {
            this.state = state;
            switch(state)
            {
                default:
                    break;

                case State.NONE:
                    // invisible
                    {
                        CanvasGroup canvasGroup = this.canvasGroup;
                        if(canvasGroup != null)
                        {
                            canvasGroup.alpha = 0f;
                        }
                    }
                    break;

                case State.SHOWING:
                    // showing
                    ShowMenuCutscene();
                    break;

                case State.SHOWED:
                    // visible
                    {
                        CanvasGroup canvasGroup = this.canvasGroup;
                        if(canvasGroup != null)
                        {
                            canvasGroup.alpha = 1f;
                        }
                    }
                    break;

                case State.HIDING:
                    // hiding
                    HideMenuCutscene();
                    break;

                case State.HIDDEN:
                    // invisible
                    {
                        CanvasGroup canvasGroup = this.canvasGroup;
                        if(canvasGroup != null)
                        {
                            canvasGroup.alpha = 0f;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Only SHOWING and HIDING advance, each to its settled state once its cutscene reports
        /// finished; the other states have nothing to poll.
        /// </summary>
        private void RunState(float time)
        {
            switch(state)
            {
                default:
                    break;

                case State.SHOWING:
                    // showing
                    if(CutsceneBase.IsCutsceneFinished(showMenuCutscene))
                    {
                        StartState(State.SHOWED);
                    }
                    break;

                case State.SHOWED:
                    // visible
                    break;

                case State.HIDING:
                    // hiding
                    if(CutsceneBase.IsCutsceneFinished(hideMenuCutscene))
                    {
                        StartState(State.HIDDEN);
                    }
                    break;

                case State.HIDDEN:
                    // invisible
                    break;
            }
        }

        void Update()
        {
            RunState(Time.deltaTime);
        }




    }
}
