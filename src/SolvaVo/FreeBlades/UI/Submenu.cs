/*
 * Animates a UI panel in or out along a chosen direction. Its position and alpha come from curves
 * driven by a progress value, Lerp, which runs from 0 (hidden) to 1 (shown) over Length seconds.
 * Show and Hide register UpdateAnim with UiManager, and UpdateAnim moves Lerp by the time it is
 * passed until it reaches an end, then unregisters itself. A hide deactivates the GameObject when
 * it finishes; ForceShow and ForceHide jump straight to the end pose.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades.UI
{
    public class Submenu : MonoBehaviour
    {
        public enum Direction
        {
            Left,
            Right,
            Up,
            Down
        }

        /// <summary>
        /// Unit direction that the Position curve value is multiplied by to get the panel's local
        /// offset.
        /// </summary>
        Vector3 DirVector = Vector3.right;

        /// <summary>
        /// Progress 0..1; it can step past that range for one update and is clamped back on stop.
        /// </summary>
        float Lerp;
        bool Showing;
        bool _Animating;

        /// <summary>
        /// Unregisters the update callback so a disabled panel is not left animating.
        /// </summary>
        void OnDisable()
        {
            StopUpdate();
        }

        public RectTransform RectTr;
        public CanvasGroup Grp;

        public float Length;
        public AnimationCurve Visibility;
        public AnimationCurve Position;

        public bool Active
        {
            get { return Showing; }
        }

        public bool Animating
        {
            get { return _Animating; }
        }

        //===========================================================================================================================================
        // Logic
        //===========================================================================================================================================

        public void Show(Direction Dir)
        {
            // Clamping first lets a new Show start from wherever an interrupted animation stopped.
            Lerp = Mathf.Clamp01(Lerp);

            gameObject.SetActive(true);
            Showing = true;
            SetVector(Dir);

            StartUpdate();
        }

        public void Hide(Direction Dir)
        {
            Lerp = Mathf.Clamp01(Lerp);
            Showing = false;
            SetVector(Dir);

            StartUpdate();
        }

        public void ForceShow()
        {
            Showing = true;
            gameObject.SetActive(true);
            Lerp = 1f;

            // A zero delta applies the pose for the current Lerp without advancing it; because
            // Lerp is 1, this also unregisters any running animation.
            UpdateAnim(0f);
        }

        public void ForceHide()
        {
            Showing = false;
            Lerp = 0f;

            // With Lerp at 0 this also stops any running animation and deactivates the GameObject.
            UpdateAnim(0f);
        }

        void SetVector(Direction Dir)
        {
            switch (Dir)
            {
                case Direction.Left:
                    DirVector = Vector3.left;
                    break;

                case Direction.Right:
                    DirVector = Vector3.right;
                    break;

                case Direction.Up:
                    DirVector = Vector3.up;
                    break;

                case Direction.Down:
                    DirVector = Vector3.down;
                    break;
            }
        }

        void StartUpdate()
        {
            // Guards the division in UpdateAnim; a zero Length becomes 0.1 s.
            if (Length == 0f)
            {
                Length = 0.1f;
            }
            
            // Removing before adding keeps UpdateAnim from being registered twice when Show or
            // Hide is called mid-animation.
            if (Animating)
            {
                StopUpdate();
            }

            if (_Animating)
            {
                UiManager.RemoveUpdate(UpdateAnim);
            }

            _Animating = true;
            UiManager.AddUpdate(UpdateAnim);
        }

        void StopUpdate()
        {
            Lerp = Mathf.Clamp01(Lerp);
            _Animating = false;
            UiManager.RemoveUpdate(UpdateAnim);
        }

        void UpdateAnim(float DeltaTime)
        {
            if (Showing)
            {
                // E.g. Length 0.5 and DeltaTime 0.1 add 0.2, so the panel is fully shown after
                // five updates.
                if (DeltaTime != 0f) Lerp += DeltaTime / Length;
                if (Lerp >= 1f)
                {
                    // StopUpdate clamps Lerp before the pose below is applied, so the last update
                    // lands exactly on the curve end.
                    StopUpdate();
                }
            }
            else if(!Showing)
            {
                if (DeltaTime != 0f) Lerp -= DeltaTime / Length;
                if (Lerp <= 0f)
                {
                    StopUpdate();
                    gameObject.SetActive(false);
                }
            }
            RectTr.localPosition = DirVector * Position.Evaluate(Lerp);
            Grp.alpha = Visibility.Evaluate(Lerp);

            // The panel accepts input only when fully shown.
            if (Lerp < 1f)
            {
                if (Grp.interactable)
                    Grp.interactable = false;
            }
            else
            {
                if (!Grp.interactable)
                    Grp.interactable = true;
            }
        }
    }
}
