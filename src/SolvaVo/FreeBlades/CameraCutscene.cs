/*
 * Drives the letterbox bars of cinematic cutscenes. The static Show and Hide record a shared mode
 * and show flag, pass the request to HudElementHiding, and, for ALL or CAMERA_BARS, raise the
 * static OnShow event. Each enabled instance answers that event by animating its two bar
 * RectTransforms with a MoverTimer. Game-flow callbacks registered in Awake reset the state with
 * no animation when a game loads. Network sync writes the mode and flag, and reading them replays
 * the same state through Show or Hide with zero duration.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class CameraCutscene : MonoBehaviour
    {
        /// <summary>
        /// Shared by every instance and written by OnChildSerializeAll. Hide always sets it back to
        /// NONE, whatever mode it was given.
        /// </summary>
        public static CameraCutsceneMode globalGameCutsceneMode = CameraCutsceneMode.NONE;
        public static bool globalShow = false;

        public RectTransform upImage;
        public RectTransform downImage;

        /// <summary>
        /// Created on first use by the moverTimer getter and reused afterwards, so each new
        /// animation goes to the same mover.
        /// </summary>
        MoverTimer moverTimer_;
        MoverTimer moverTimer {
            get {
                if (moverTimer_ == null) {
                    moverTimer_ = MoverTimer.GetMover(gameObject, MoverTimer.TimeType.DeltaTime);
                }
                return moverTimer_;
            }
        }

        /// <summary>
        /// Each enabled instance adds its private Show(bool, float) here in OnEnable, so one static
        /// call animates the bars in all of them.
        /// </summary>
        static System.Action<bool, float> OnShow;
        const float PROPORTIONS = 2.33333333f;
        const int CUTSCENE_BAR_HEIGHT_MIN = 20;
        /// <summary>
        /// Normalized bar progress from 0 (hidden) to 1 (full). SetImageHeight scales it by
        /// BAR_HEIGHT, and new animations start from its current value.
        /// </summary>
        float cutsceneBarHeight;
        float cutsceneBarHeightMax = 0;
        /// <summary>
        /// Fraction of the screen height each bar covers at full progress: 1.0 * 0.1 puts the top
        /// bar's anchorMin.y at 0.9 and the bottom bar's anchorMax.y at 0.1.
        /// </summary>
        const float BAR_HEIGHT = 0.1f;

        /// <summary>
        /// Each callback registered here is unregistered in OnDestroy, so the two lists must stay
        /// in step.
        /// </summary>
        void Awake () {
            GameFlowFsm.RegisterActionLoadGame(ActionLoadGame);
            GameFlowFsm.RegisterActionLoadingStarted(ActionLoadingStarted);
            GameFlowFsm.RegisterActionResumeGame(ActionResumeGame);
            GameFlowFsm.RegisterActionPauseGame(ActionPauseGame);
        }

        void OnDestroy () {
            GameFlowFsm.UnregisterActionLoadGame(ActionLoadGame);
            GameFlowFsm.UnregisterActionLoadingStarted(ActionLoadingStarted);
            GameFlowFsm.UnregisterActionResumeGame(ActionResumeGame);
            GameFlowFsm.UnregisterActionPauseGame(ActionPauseGame);
        }

        /// <summary>
        /// Resets the shared state and hides this instance's bars at once. It calls DeactivateImage
        /// directly and does not raise OnShow, so no animation runs.
        /// </summary>
        void ActionLoadGame (bool restart) {
            globalGameCutsceneMode = CameraCutsceneMode.NONE;
            globalShow = false;
            HudElementHiding.Hide(BAR_HEIGHT, CameraCutsceneMode.ALL);
            cutsceneBarHeight = 0;
            DeactivateImage();
        }
        void ActionLoadingStarted () {
            ActionLoadGame(false);
        }

        void ActionPauseGame () {
        }

        void ActionResumeGame () {
        }

        /// <summary>
        /// Bars are animated only for ALL or CAMERA_BARS. Other modes still clear the shared flags
        /// and reach HudElementHiding.
        /// </summary>
        public static void Hide (float time, CameraCutsceneMode cutsceneMode = CameraCutsceneMode.ALL) {
            globalGameCutsceneMode = CameraCutsceneMode.NONE;
            globalShow = false;
            HudElementHiding.Hide(time, cutsceneMode);

            if (cutsceneMode == CameraCutsceneMode.ALL || cutsceneMode == CameraCutsceneMode.CAMERA_BARS) {
                if (OnShow != null) {
                    OnShow(false, time);
                }
            }
        }

        /// <summary>
        /// Stores the requested mode as the shared mode before notifying the HUD and, for ALL or
        /// CAMERA_BARS, the bars.
        /// </summary>
        public static void Show (float time, CameraCutsceneMode cutsceneMode = CameraCutsceneMode.ALL) {
            globalGameCutsceneMode = cutsceneMode;
            globalShow = true;
            HudElementHiding.Show(time, cutsceneMode);

            if (cutsceneMode == CameraCutsceneMode.ALL || cutsceneMode == CameraCutsceneMode.CAMERA_BARS) {
                if (OnShow != null) {
                    OnShow(true, time);
                }
            }
        }

        /// <summary>
        /// Wire format: one byte for the mode, then one bool for the show flag.
        /// OnChildDeserializeAll reads them in the same order.
        /// </summary>
        public static void OnChildSerializeAll (NetworkWriter writer) {
            writer.WriteByte((byte)globalGameCutsceneMode);
            writer.WriteBoolean(globalShow);
        }

        public static void OnChildDeserializeAll (NetworkReader reader) {
            byte modeByte = reader.ReadByte();
            // The byte is compared with NONE's truncated byte form, so NONE comes back as NONE
            // even if its underlying value does not fit in a byte.
            CameraCutsceneMode globalGameCutsceneModeSocket = modeByte == unchecked((byte)CameraCutsceneMode.NONE) ? CameraCutsceneMode.NONE : (CameraCutsceneMode)modeByte;
            bool globalShowSocket = reader.ReadBoolean();

            if(globalShowSocket) {
                Show(0, globalGameCutsceneModeSocket);
            } else {
                // Hide with NONE would skip the bars, so NONE is turned into ALL and both the HUD
                // and the bars get restored.
                Hide(0, globalGameCutsceneModeSocket == CameraCutsceneMode.NONE ? CameraCutsceneMode.ALL : globalGameCutsceneModeSocket);
            }

        }


        /// <summary>
        /// Removing before adding means a repeated OnEnable never subscribes the same handler
        /// twice.
        /// </summary>
        void OnEnable () {
            OnShow -= Show;
            OnShow += Show;
        }
        void OnDisable () {
            OnShow -= Show;
        }

        /// <summary>
        /// Each animation starts from the current height, so a reversal mid-way goes on smoothly.
        /// Hiding at height 0.4 lerps 0.4 down to 0.
        /// </summary>
        void Show (bool show, float time) {
            SetCutsceneBarHeightMax();
            ActivateImage();
            float startCutsceneBarHeight = cutsceneBarHeight;

            if (show) {
                // The mover drives progress from 0 to 1 over time, and each step lerps the bars
                // toward the full height.
                moverTimer.MoveTo(time, 0, 1, () => {

                }, (progress) => {
                    cutsceneBarHeight = Mathf.Lerp(startCutsceneBarHeight, cutsceneBarHeightMax, progress);
                    SetImageHeight(cutsceneBarHeight);
                });
            } else {
                // Once the hide animation ends, the height is zeroed and the bar objects are
                // switched off.
                moverTimer.MoveTo(time, 0, 1, () => {
                    cutsceneBarHeight = 0;
                    DeactivateImage();
                }, (progress) => {
                    cutsceneBarHeight = Mathf.Lerp(startCutsceneBarHeight, 0, progress);
                    SetImageHeight(cutsceneBarHeight);
                });
            }
        }

        void SetCutsceneBarHeightMax () {
            cutsceneBarHeightMax = 1.0f;
        }

        /// <summary>
        /// Height is in the range 0 to 1. For 0.5, the top bar's anchorMin.y becomes 0.95 and the
        /// bottom bar's anchorMax.y becomes 0.05.
        /// </summary>
        void SetImageHeight (float height) {
            if (upImage == null || downImage == null) {
                return;
            }

            upImage.anchorMin = new Vector2(upImage.anchorMin.x, 1f - height * BAR_HEIGHT);
            downImage.anchorMax = new Vector2(downImage.anchorMax.x, height * BAR_HEIGHT);
        }

        /// <summary>
        /// Does nothing if either bar is unassigned.
        /// </summary>
        void ActivateImage () {
            if (upImage == null || downImage == null) {
                return;
            }
            MassUtils.SetActive(upImage.gameObject, true);
            MassUtils.SetActive(downImage.gameObject, true);
        }

        void DeactivateImage () {
            if (upImage == null || downImage == null) {
                return;
            }
            MassUtils.SetActive(upImage.gameObject, false);
            MassUtils.SetActive(downImage.gameObject, false);
        }

    }
}
