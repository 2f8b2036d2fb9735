/*
 * Switches two groups of objects depending on whether a story extra level is set. It refreshes on
 * enable, on each game load and when loading starts, through GameFlowFsm callbacks that are
 * registered in OnEnable and removed in OnDisable.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class EnableInStoryMode : MonoBehaviour
    {
        [Tooltip("Te obiekty enabluje w story mode i disabluje w story extra")]
        [SerializeField]
        private GameObject[] enableOnlyInStoryMode = new GameObject[0];

        [Tooltip("Te obiekty disabluje w story mode i enabluje w story extra")]
        [SerializeField]
        private GameObject[] disableOnlyInStoryMode = new GameObject[0];

        private void OnEnable()
        {
            // Registered on every enable and removed on every disable, so a disabled object
            // receives no load callbacks.
            GameFlowFsm.RegisterActionLoadGame(ActionLoadGame);
            GameFlowFsm.RegisterActionLoadingStarted(ActionLoadingStarted);
            Refresh();
        }

        private void OnDisable()
        {
            GameFlowFsm.UnregisterActionLoadGame(ActionLoadGame);
            GameFlowFsm.UnregisterActionLoadingStarted(ActionLoadingStarted);
        }

        private void ActionLoadGame(bool restart)
        {
            Refresh();
        }

        private void ActionLoadingStarted()
        {
            Refresh();
        }

        private void Refresh()
        {
            // Story mode means the story extra level is null or empty. In that case the first
            // group is shown and the second is hidden, and when a level name is set the groups are
            // reversed.
            bool activate = string.IsNullOrEmpty(StoryData.GetStoryExtraLevel());
            foreach (GameObject gameObject in enableOnlyInStoryMode)
            {
                MassUtils.SetActive(gameObject, activate);
            }
            foreach (GameObject gameObject in disableOnlyInStoryMode)
            {
                MassUtils.SetActive(gameObject, !activate);
            }
        }
    }
}
