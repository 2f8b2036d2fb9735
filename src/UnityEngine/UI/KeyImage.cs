/*
 * An Image that redraws itself whenever InputModuleManager reports an input change, either a
 * global one or one for the player number set through SetPlayerNumber.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using BrataDor.InputControl;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Image Key", 11)]
    public class KeyImage : Image
    {
        public static HashSet<KeyImage> AllKeyImages = new HashSet<KeyImage>();
        public string ButtonKey;
        public float ScaleSize = 1;
        /// <summary>
        /// Only player changes for this number trigger a redraw; it starts at 0.
        /// </summary>
        private int playerNumber;

        public void SetPlayerNumber(int playerNumber)
        {
            this.playerNumber = playerNumber;
            UpdateImage();
        }

        /// <summary>
        /// Draws once on enable, then listens until OnDisable unregisters both callbacks.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            UpdateImage();
            InputModuleManager.RegisterActionInputChange(ActionInputChange);
            InputModuleManager.RegisterActionPlayerInputChange(ActionPlayerInputChange);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            InputModuleManager.UnregisterActionInputChange(ActionInputChange);
            InputModuleManager.UnregisterActionPlayerInputChange(ActionPlayerInputChange);
        }

        void ActionInputChange(InputModuleType inputModuleType)
        {
            UpdateImage();
        }

        void ActionPlayerInputChange(int playerNumber, InputModuleType inputModuleType)
        {
            if (this.playerNumber == playerNumber)
            {
                UpdateImage();
            }
        }

        /// <summary>
        /// A ScaleSize of 0 is reset to 1. The image then loses its sprite, is tinted red, and gets
        /// a fixed 50 by 50 size after SetNativeSize.
        /// </summary>
        public void UpdateImage()
        {
            if (ScaleSize == 0)
            {
                ScaleSize = 1;
            }

            sprite = null;
            color = Color.red;

            SetNativeSize();
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 50);
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50);
        }
    }
}
