/*
 * Switches a transform's local scale between two serialized values depending on screen size, also
 * in edit mode. Refresh chooses lowScale when the selected screen dimension is at or below
 * lowResolution and defaultScale otherwise; it runs on enable and on each resolution-change event,
 * whose handler is registered on enable and removed on disable.
 */
using UnityEngine;

namespace BrataDor.Utils
{
    [ExecuteInEditMode]
    public class LowResolutionScaler : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Skala jak większa rozdzielczość od danej")]
        private Vector3 defaultScale = Vector3.one;

        [SerializeField]
        [Tooltip("Skala jak mniejsza rozdzielczość od danej")]
        private Vector3 lowScale = Vector3.one;

        [SerializeField]
        private ChangeType changeType;

        [SerializeField]
        [Tooltip("Poniżej rozmiaru tej rozdzielczości użyj skali lowScale")]
        private int lowResolution;
        private void OnEnable()
        {
            MassPack.AddEventResolutionChange(EventResolutionChange);
            Refresh();
        }

        private void OnDisable()
        {
            MassPack.RemoveEventResolutionChange(EventResolutionChange);
        }

        private void EventResolutionChange()
        {
            Refresh();
        }

        /// <summary>
        /// Example: lowResolution 720 with WidthOrHeight on a 1280x720 screen gives height 720
        /// &lt;= 720, so lowScale is applied; with the default of 0 no screen qualifies and
        /// defaultScale is kept.
        /// </summary>
        protected void Refresh()
        {
            bool isSmall = false;
            switch(changeType)
            {
                case ChangeType.Height:
                    if(Screen.height <= lowResolution)
                    {
                        isSmall = true;
                    }
                    break;
                case ChangeType.Width:
                    if(Screen.width <= lowResolution)
                    {
                        isSmall = true;
                    }
                    break;
                case ChangeType.WidthOrHeight:
                    if(Screen.height <= lowResolution || Screen.width <= lowResolution)
                    {
                        isSmall = true;
                    }
                    break;
            }

            Vector3 localScale = transform.localScale;
            if (isSmall)
            {

                // The scale is written only when a component differs exactly, so repeated
                // refreshes leave an unchanged transform untouched.
                if (localScale.x != lowScale.x || localScale.y != lowScale.y || localScale.z != lowScale.z)
                {
                    transform.localScale = lowScale;
                }
            }
            else
            {
                if (localScale.x != defaultScale.x || localScale.y != defaultScale.y || localScale.z != defaultScale.z)
                {
                    transform.localScale = defaultScale;
                }
            }
        }

        public enum ChangeType
        {
            Height,
            Width,
            WidthOrHeight
        }
    }
}
