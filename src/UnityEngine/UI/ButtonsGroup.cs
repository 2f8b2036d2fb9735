/*
 * Keeps one selected index over an array of EnchancedButton components and shows it on screen,
 * either by forcing each button's Pressed/Normal state or by setting an animator bool. Buttons
 * report their own state changes and clicks through OnButtonState and OnClicked, which move the
 * index via SwitchTo and then fire OnSwitch and OnClick. SetSelection, MoveNext, MovePrevious and
 * MoveTo change the index from code. Input-change callbacks from InputModuleManager pass the
 * current button to it again. CurrentId is -1 until Defaults has run.
 */
using System;
using SolvaVo.FreeBlades;
using BrataDor.InputControl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// The negative order makes Unity run this Awake and OnEnable before default-order scripts, so
    /// CurrentId is already set when they start.
    /// </summary>
    [DefaultExecutionOrder(-100)]
    public class ButtonsGroup : MonoBehaviour
    {
        // UI
        public int DefaultButton;
        /// <summary>
        /// When set, Defaults keeps the existing CurrentId and loads DefaultButton only while
        /// CurrentId is still negative.
        /// </summary>
        [Tooltip("Don clear last selection")]
        public bool DontResetOnEnable;
        /// <summary>
        /// Lets a highlight move the selection even when the button's navigation mode is None; see
        /// OnButtonState.
        /// </summary>
        [Tooltip("Click on button when highlighted")]
        public bool SwitchOnHighlight;
        /// <summary>
        /// Read in SetButtonSelection, which then leaves the button's forced state transitions
        /// alone.
        /// </summary>
        [Tooltip("Instead of changing state of the button, it change 'Selected' bool property in animator")]
        public bool SendSelectionBool;

        // List
        public EnchancedButton[] Buttons;
        public ClickAction OnClick;
        /// <summary>
        /// Receives the previous and new index; SetSelection passes the new index for both.
        /// </summary>
        public SwitchAction OnSwitch;

        // Sounds
        public string SwitchSound;
        public string HighlightSound;

        [Serializable]
        public class ClickAction : UnityEvent<int> { }

        [Serializable]
        public class SwitchAction : UnityEvent<int, int> { }
        
        /// <summary>
        /// Hashed once so each SetBool call skips the string lookup.
        /// </summary>
        private static int ANIMATOR_SELECTION = Animator.StringToHash("Selected");

        /// <summary>
        /// Most members index Buttons with this directly, so they expect Defaults to have run.
        /// </summary>
        public int CurrentId { get; private set; } = -1;

        /// <summary>
        /// Defaults runs again in OnEnable; with DontResetOnEnable that second call keeps the index
        /// chosen here.
        /// </summary>
        private void Awake()
        {
            Defaults();
        }

        public void OnEnable()
        {
            InputModuleManager.RegisterActionInputChange(ActionInputChange);
            InputModuleManager.RegisterActionLastPlayerInputChange(ActionLastPlayerInputChange);

            Defaults();
        }

        void OnDisable()
        {
            InputModuleManager.UnregisterActionInputChange(ActionInputChange);
            InputModuleManager.UnregisterActionLastPlayerInputChange(ActionLastPlayerInputChange);
        }

        void ActionInputChange(InputModuleType inputModuleType)
        {
            UpdateCurrentButton();
        }

        /// <summary>
        /// The player number is not used; any player's change refreshes the selection the same way.
        /// </summary>
        void ActionLastPlayerInputChange(int playerNumber, InputModuleType inputModuleType)
        {
            ActionInputChange(inputModuleType);
        }

        /// <summary>
        /// Passes the current button's GameObject to InputModuleManager only when the button takes
        /// part in navigation (mode not None). An empty list is skipped.
        /// </summary>
        void UpdateCurrentButton()
        {
            if (Buttons.Length != 0)
            {
                if (Buttons[CurrentId].navigation.mode != Navigation.Mode.None)
                {
                    InputModuleManager.SelectButton(Buttons[CurrentId].gameObject);
                }
            }
        }

        public EnchancedButton CurrentButton
        {
            get
            {
                if (Buttons.Length == 0)
                {
                    return null;
                }
                return Buttons[CurrentId];
            }
        }

        /// <summary>
        /// Clamps into [0, Length-1] before refreshing. Example: DefaultButton 5 with 3 buttons
        /// gives CurrentId 2. With an empty array the clamp gives -1.
        /// </summary>
        public void Defaults()
        {
            if ((!DontResetOnEnable) || (CurrentId < 0))
            {
                CurrentId = DefaultButton;
            }

            if (CurrentId < 0)
            {
                CurrentId = 0;
            }
            else if (CurrentId >= Buttons.Length)
            {
                CurrentId = Buttons.Length - 1;
            }

            UpdateCurrentButton();
            UpdateGraphics();
        }

        /// <summary>
        /// Acts only when the current button is not interactable. It probes the other buttons in
        /// wrap-around order and stops at the first interactable one. Example: with 4 buttons and
        /// CurrentId 3 it probes 0, 1 and 2. If none qualifies, CurrentId stays.
        /// ForceStateTransition calls this when a button ends up disabled.
        /// </summary>
        public void SelectNextInteractable()
        {
            if (Buttons[CurrentId].interactable == false)
            {
                for (int i = 1, l = Buttons.Length; i < l; ++i)
                {
                    if (Buttons[(CurrentId + i) % l].interactable == true)
                    {
                        CurrentId = (CurrentId + i) % l;
                        UpdateCurrentButton();

                        UpdateGraphics();
                        break;
                    }
                }
            }
        }

        public void OnButtonState(EnchancedButton Source, EnchancedButton.ForcedSelectionState NewState, bool WasForced)
        {
            // Forced transitions come from SetButtonSelection. Reacting to them would reach
            // SwitchTo and UpdateGraphics again, which force states anew, and the calls would
            // recurse.
            if (WasForced == true)
            {
                return;
            }

            switch (NewState)
            {
                case EnchancedButton.ForcedSelectionState.Highlighted:
                    {
                        if ((Source.navigation.mode != Navigation.Mode.None) || (SwitchOnHighlight == true))
                        {
                            SwitchTo(Source);
                            // Passing false leaves the current button in the state it just
                            // reported and resets only the others.
                            UpdateGraphics(false);
                        }
                    }
                    break;

                case EnchancedButton.ForcedSelectionState.Pressed:
                    {
                        SwitchTo(Source);
                        UpdateGraphics(false);
                    }
                    break;

                // For Normal and the remaining states, a button with None or Explicit navigation
                // loses the EventSystem selection, and then all visuals are applied again.
                default:
                    {
                        if ((Source.navigation.mode == Navigation.Mode.None) ||
                            (Source.navigation.mode == Navigation.Mode.Explicit))
                        {
                            RemoveEventSelection(Source);
                        }
                        UpdateGraphics();
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns false when id already equals CurrentId or the list is empty. Otherwise the old
        /// button is cleared and id is clamped (-3 becomes 0).
        /// </summary>
        public bool SetSelection(int id)
        {
            if ((CurrentId == id) ||
                (Buttons.Length == 0))
            {
                return false;
            }

            // Before Defaults, CurrentId is -1 and there is no old button to clear.
            if (CurrentId >= 0)
            {
                RemoveEventSelection(Buttons[CurrentId]);
                SetButtonSelection(Buttons[CurrentId], false);
            }

            if (id < 0)
            {
                id = 0;
            }
            else if (id >= Buttons.Length)
            {
                id = Buttons.Length - 1;
            }
            CurrentId = id;

            SetButtonSelection(Buttons[CurrentId], true);

            OnSwitch.Invoke(CurrentId, CurrentId);
            MenuSounds.PlaySound(SwitchSound);
            return true;
        }

        /// <summary>
        /// Scans forward without wrap-around and returns from when nothing qualifies, so callers
        /// compare the result with from. With Interactible false only activeSelf is checked.
        /// Example: 4 buttons, from 1, button 2 inactive, button 3 usable gives 3.
        /// </summary>
        public int GetNextAvailable(int from, bool Interactible = true)
        {
            for (int i = from + 1; i < Buttons.Length; ++i)
            {
                if (Interactible == true ? (Buttons[i] != null) && (Buttons[i].isActiveAndEnabled == true) && (Buttons[i].interactable == true) : Buttons[i].gameObject.activeSelf == true)
                {
                    return i;
                }
            }

            return from;
        }

        /// <summary>
        /// Returns false at the last available button. Otherwise it clears the EventSystem
        /// selection from the old button, swaps the visual selection, and fires OnSwitch(prev, new)
        /// and the switch sound.
        /// </summary>
        public bool MoveNext()
        {
            int id = GetNextAvailable(CurrentId);
            if (id == CurrentId)
            {
                return false;
            }

            RemoveEventSelection(Buttons[CurrentId]);
            int prev = CurrentId;

            SetButtonSelection(Buttons[CurrentId], false);
            CurrentId = id;

            SetButtonSelection(Buttons[CurrentId], true);

            OnSwitch.Invoke(prev, CurrentId);
            MenuSounds.PlaySound(SwitchSound);
            return true;
        }

        /// <summary>
        /// Same as GetNextAvailable but scans down towards index 0.
        /// </summary>
        public int GetPreviousAvailable(int from, bool Interactible = true)
        {
            for (int i = from - 1; i >= 0; --i)
            {
                if (Interactible == true ? (Buttons[i] != null) && (Buttons[i].isActiveAndEnabled == true) && (Buttons[i].interactable == true) : Buttons[i].gameObject.activeSelf == true)
                {
                    return i;
                }
            }

            return from;
        }

        public bool MovePrevious()
        {
            int id = GetPreviousAvailable(CurrentId);
            if (id == CurrentId)
            {
                return false;
            }

            RemoveEventSelection(Buttons[CurrentId]);
            int prev = CurrentId;

            SetButtonSelection(Buttons[CurrentId], false);
            CurrentId = id;

            SetButtonSelection(Buttons[CurrentId], true);

            OnSwitch.Invoke(prev, CurrentId);
            MenuSounds.PlaySound(SwitchSound);
            return true;
        }

        /// <summary>
        /// Same steps as MoveNext, with id used as given; only an unchanged id returns false.
        /// </summary>
        public bool MoveTo(int id)
        {
            if (id == CurrentId)
            {
                return false;
            }

            RemoveEventSelection(Buttons[CurrentId]);
            int prev = CurrentId;

            SetButtonSelection(Buttons[CurrentId], false);
            CurrentId = id;

            SetButtonSelection(Buttons[CurrentId], true);

            OnSwitch.Invoke(prev, CurrentId);
            MenuSounds.PlaySound(SwitchSound);
            return true;
        }

        /// <summary>
        /// Clears the EventSystem selection only when it points at Source, so a selection held by
        /// another object stays. EventSystem.current may be absent.
        /// </summary>
        private void RemoveEventSelection(EnchancedButton Source)
        {
            if ((EventSystem.current) &&
                (EventSystem.current.currentSelectedGameObject == Source.gameObject))
            {
                InputModuleManager.UnselectButton();
            }
        }

        /// <summary>
        /// Called from EnchancedButton.Press. A click on a different button first moves the
        /// selection there, and then Press decides whether OnClick fires.
        /// </summary>
        public void OnClicked(EnchancedButton Source)
        {
            if (Buttons[CurrentId] != Source)
            {
                SwitchTo(Source);

                UpdateGraphics();
            }
            Press();
        }

        /// <summary>
        /// If Source is already current, only the highlight sound plays. A button not found in
        /// Buttons changes nothing.
        /// </summary>
        private void SwitchTo(EnchancedButton Source)
        {
            if (Buttons[CurrentId] == Source)
            {
                MenuSounds.PlaySound(HighlightSound);
                return;
            }

            int prevId = CurrentId;
            for (int i = 0; i < Buttons.Length; ++i)
            {
                if (Buttons[i] == Source)
                {
                    SetButtonSelection(Buttons[CurrentId], false);
                    CurrentId = i;
                    SetButtonSelection(Buttons[CurrentId], true);

                    MenuSounds.PlaySound(SwitchSound);
                    OnSwitch.Invoke(prevId, CurrentId);
                    return;
                }
            }
        }

        /// <summary>
        /// The current index is marked selected and every other button cleared; the two flags
        /// restrict the update to one side.
        /// </summary>
        public void UpdateGraphics(bool UpdateCurrent = true, bool UpdateOthers = true)
        {
            for (int i = 0; i < Buttons.Length; ++i)
            {
                if (i == CurrentId)
                {
                    if (UpdateCurrent == true)
                    {
                        SetButtonSelection(Buttons[i], true);
                    }
                }
                else
                {
                    if (UpdateOthers == true)
                    {
                        SetButtonSelection(Buttons[i], false);
                    }
                }
            }
        }

        /// <summary>
        /// Null entries are skipped. Selection is shown as the Pressed state and deselection as
        /// Normal. With SendSelectionBool set, the animator's Selected bool is used instead, and
        /// only while the animator is active and enabled.
        /// </summary>
        private void SetButtonSelection(EnchancedButton button, bool selected, bool instant = false)
        {
            if (button == null)
            {
                return;
            }

            if (SendSelectionBool == true)
            {
                if ((button.animator != null) &&
                    (button.animator.isActiveAndEnabled == true))
                {
                    button.animator.SetBool(ANIMATOR_SELECTION, selected);
                }
            }
            else
            {
                if (selected == true)
                {
                    button.ForceStateTransition(EnchancedButton.ForcedSelectionState.Pressed, instant);
                }
                else
                {
                    button.ForceStateTransition(EnchancedButton.ForcedSelectionState.Normal, instant);
                }
            }
        }

        /// <summary>
        /// Buttons with navigation mode None fire OnClick at once; navigated buttons fire only
        /// while their state is Highlighted.
        /// </summary>
        public void Press()
        {
            if (Buttons[CurrentId].navigation.mode == Navigation.Mode.None)
            {
                OnClick.Invoke(CurrentId);
            }
            else
            {
                if ((Buttons[CurrentId].CurrentState == EnchancedButton.ForcedSelectionState.Highlighted))
                {
                    OnClick.Invoke(CurrentId);
                }
            }
        }
    }
}
