/*
 * Hides this game object when the given platform type matches the current user's platform and
 * shows it otherwise, so the icon appears only for other platforms.
 */
using UnityEngine;
using UnityEngine.UI;

using SolvaVo;
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades
{
    public class PlatformNameIcon : MonoBehaviour
    {
        public Image image;
        public void SetPlatformType(int platformType)
        {
            if (UserData.GetCurrentPlatformType() == platformType)
            {
                MassUtils.SetActive(gameObject, false);
            }
            else
            {
                MassUtils.SetActive(gameObject, true);
            }
        }
    }
}
