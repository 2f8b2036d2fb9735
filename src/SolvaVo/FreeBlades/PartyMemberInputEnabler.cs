/*
 * Keeps a block of input hints matched to one party member's current device. While the component
 * is enabled, it listens for device changes. SetPartyMember, OnEnable and a change for the watched
 * member all call Refresh. Refresh points every child KeyImage at the member and shows either the
 * keyboard-and-mouse group or the pad group.
 */
using BrataDor.InputControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Shows the objects that fit the input device of one party member (keyboard and mouse, or a
    /// pad) and points the key images below it at that member; -1 means no member.
    /// </summary>
    public class PartyMemberInputEnabler : MonoBehaviour
    {
        public GameObject[] KeyboardAndMouse;
        public GameObject[] GamePad;

        /// <summary>
        /// Stays -1 until SetPartyMember is called, and Refresh passes that value on unchanged.
        /// </summary>
        private int partyMember = -1;

        public void SetPartyMember(int partyMember)
        {
            this.partyMember = partyMember;
            Refresh();
        }

        private void OnEnable()
        {
            InputModuleManager.RegisterActionPlayerInputChange(ActionPlayerInputChange);
            // Refreshing on enable picks up any device change that happened while the listener was
            // unregistered.
            Refresh();
        }

        private void OnDisable()
        {
            InputModuleManager.UnregisterActionPlayerInputChange(ActionPlayerInputChange);
        }

        private void ActionPlayerInputChange(int playerNumber, InputModuleType inputModuleType)
        {
            // Device changes of other players are ignored.
            if (playerNumber == partyMember)
            {
                Refresh();
            }
        }

        private void Refresh()
        {
            // Passing true also reaches inactive children, so hidden hints are ready when they are
            // shown.
            foreach (KeyImage keyImage in GetComponentsInChildren<KeyImage>(true))
            {
                keyImage.SetPlayerNumber(partyMember);
            }
            InputModuleType inputModuleType = InputModuleManager.GetInputModuleType(partyMember);
            bool keyboard = inputModuleType == InputModuleType.KeyboardAndMouse;
            SetActive(KeyboardAndMouse, keyboard);
            // A member with device type None gets neither group, so both groups are hidden.
            SetActive(GamePad, !keyboard && inputModuleType != InputModuleType.None);
        }

        private static void SetActive(GameObject[] objects, bool active)
        {
            if (objects == null)
            {
                return;
            }
            foreach (GameObject o in objects)
            {
                MassUtils.SetActive(o, active);
            }
        }
    }
}
