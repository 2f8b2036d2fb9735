using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades.UI
{
    /// <summary>
    /// Shows the sprite of the key bound to inputKey in slot inputKeyNumber; the image is hidden
    /// when nothing is bound or no sprite is known.
    /// </summary>
    public class InputKeyImage : InputKeyImageBase
    {
        public Image image;
        public int inputKeyNumber;
        public string optionalKey;

        public override void OnUpdate(bool Forced = false)
        {
            if (image == null)
            {
                image = GetComponent<Image>();
            }
            if (image == null)
            {
                return;
            }

            image.sprite = InputKeys.Instance.GetKey(inputKey, inputKeyNumber, optionalKey, GetInputModuleType(), playerNumber);
            image.enabled = image.sprite != null;
        }
    }
}
