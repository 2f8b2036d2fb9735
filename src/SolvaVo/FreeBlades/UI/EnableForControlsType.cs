/*
 * Shows one of two sets of UI objects. The button-only set is used when the first local party
 * member uses a button-only layout: keyboard OnlyButtons, or gamepad LeftAnalogButtons. In every
 * other case the default set is shown.
 */
using UnityEngine;
using BrataDor.InputControl;
using SolvaVo.Networking;
using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades.UI
{
    /// <summary>
    /// The attribute makes the component's Unity callbacks also run outside play mode.
    /// </summary>
    [ExecuteInEditMode]
    public class EnableForControlsType : InputKeyImageBase
    {
        public GameObject[] ControlsDefault;
        public GameObject[] ControlsLeftAnalogButtons;

        public override void OnUpdate(bool Forced = false)
        {
            // Both sets are written on every call, so only one of them is active afterwards.
            bool active = SwitchToLeftAnalogButtons();
                
            for (int i = 0; i < ControlsDefault.Length; i++)
            {
                ControlsDefault[i].SetActive(!active);
            }

            for (int i = 0; i < ControlsLeftAnalogButtons.Length; i++)
            {
                ControlsLeftAnalogButtons[i].SetActive(active);
            }
        }

        /// <summary>
        /// Returns false when there is no local party or no local member, or when the member is a
        /// remote player, so the default controls are shown.
        /// </summary>
        private bool SwitchToLeftAnalogButtons()
        {
            Party party = MassPartyManager.GetLocalPartyWithoutInit();
            if (party == null)
            {
                return false;
            }

            PartyMember partyMember = party.GetFirstLocalPartyMember();

            if (partyMember == null || partyMember.controllerType == PartyMember.ControllerType.REMOTE_PLAYER)
            {
                return false;
            }

            // Any module other than keyboard and mouse is treated as a gamepad and checked against
            // the pad layout.
            InputModuleType inputModule = InputModuleManager.GetInputModuleType(partyMember.controllerId, true, true);
            
            if (inputModule == InputModuleType.KeyboardAndMouse)
            {
                if (InputModuleManager.GetKeyboardControlsType(partyMember.controllerId) == KeyboardAndMouseInputConfig.KeyboardControlTypes.OnlyButtons)
                {
                    return true;
                }
            }
            else if (inputModule != InputModuleType.KeyboardAndMouse)
            {
                if (InputModuleManager.GetGamePadControlsType(partyMember.controllerId) == GamePadInputConfig.PadControlTypes.LeftAnalogButtons)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
