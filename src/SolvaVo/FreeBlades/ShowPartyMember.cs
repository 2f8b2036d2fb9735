/*
 * Shows one party slot: the member's platform icon and name, with the leave key for local
 * controllers, or a hidden slot when the slot is empty. ShowPartyMenu calls one Refresh overload
 * per slot on each refresh. It also uses this type on its Join and Leave prompts to set their key
 * images and the hold-to-leave progress fill.
 */
using BrataDor.InputControl;
using SolvaVo.FreeBlades.UI;
using SolvaVo.Networking;
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    public class ShowPartyMember : MonoBehaviour
    {
        public GameObject platformType;
        public GameObject platformName;
        public PlatformNameIcon platformNameIcon;
        public TextMeshProWithOutline platformNameText;
        public GameObject emptySlot;

        [Tooltip("Do zapełniania podczas leave dla usuwania z party")]
        public Image[] progressBars = new Image[] { };

        public GameObject leave;
        public InputKeyImageBase leaveKeyImage;
        public GameObject join;
        public InputKeyImageBase joinKeyImage;
        public GameObject background;

        public void Refresh()
        {
            MassUtils.SetActive(platformType, false);
            MassUtils.SetActive(platformName, false);
            MassUtils.SetActive(gameObject, false);
        }

        /// <summary>
        /// Sets every assigned bar to progress and skips unassigned entries. ShowPartyMenu passes
        /// the hold time divided by its maximum, so half a second of a one-second hold gives 0.5.
        /// </summary>
        public void RefreshFill(float progress)
        {
            for (int i = 0, iMax = progressBars.Length; i < iMax; ++i)
            {
                if (progressBars[i])
                {
                    progressBars[i].fillAmount = progress;
                }
            }
        }

        public void RefreshJoin(InputModuleType inputModuleType)
        {
            if (joinKeyImage != null)
            {
                joinKeyImage.SetInputModuleType(inputModuleType);
            }
        }

        public void RefreshLeave(InputModuleType inputModuleType)
        {
            if (leaveKeyImage != null)
            {
                leaveKeyImage.SetInputModuleType(inputModuleType);
            }
        }

        /// <summary>
        /// Used for an empty slot that has an inactive controller available: it sets the join key
        /// image for that controller type, then hides the slot the same way Refresh() does.
        /// </summary>
        public void Refresh(InputModuleType inputModuleType)
        {
            MassUtils.SetActive(platformType, false);
            MassUtils.SetActive(platformName, false);
            if (joinKeyImage != null)
            {
                joinKeyImage.SetInputModuleType(inputModuleType);
            }
            MassUtils.SetActive(gameObject, false);
        }

        /// <summary>
        /// playerNumber indexes party.members directly, so it must be within that array. The leave
        /// key is bound to the member's controller only for local members.
        /// </summary>
        public void Refresh(Party party, int playerNumber)
        {
            var partyMember = party.members[playerNumber];
            platformNameIcon.SetPlatformType(partyMember.platformType);
            platformNameText.SetText(party.GetPlatformDisplayName(playerNumber));
            MassUtils.SetActive(platformName, true);
            if (partyMember.IsControllerTypeLocal())
            {
                if (leaveKeyImage != null)
                {
                    leaveKeyImage.SetPlayerNumber(partyMember.controllerId);
                }
            }

            MassUtils.SetActive(gameObject, true);
        }
    }
}
