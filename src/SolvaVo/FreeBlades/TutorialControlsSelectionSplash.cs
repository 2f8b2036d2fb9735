/*
 * Lets the first local party member pick a control scheme before a tutorial, then moves on to that
 * scheme's tutorial page. When selection is possible, left/right buttons or UI axis events move
 * the ButtonsGroup selection, and Descriptions follow the selected index. Holding inputKey for
 * HoldTime confirms: StartGameHud writes the chosen scheme to local members and transits to the
 * matching page. Otherwise OnEnable transits at once to the page for the existing scheme, and
 * SkipMenu keeps Update idle and the canvas invisible. AllowControllsSelection runs first in
 * OnEnable because it sets the player field the rest reads.
 */
using BrataDor.InputControl;
using SolvaVo.Collections;
using SolvaVo.Networking;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    public class TutorialControlsSelectionSplash : StandardMenuView
    {
        public float HoldTime = 2f;

        [System.Obsolete("Use progressBars array")]
        public Image FillImage;
        public Image[] progressBars = new Image[] { };
        public GameObject TutorialControls_Default;
        public GameObject TutorialControls_LeftAnalogButtons;
        public GameObject TutorialControlsKeyboard_Default;
        public GameObject TutorialControlsKeyboard_OnlyButtons;

        /// <summary>
        /// As RefreshButtons shows, indices 0 and 1 serve non-keyboard input and 2 and 3 serve
        /// keyboard. StartGameHud treats index 0 as the button-only or left-analog scheme and any
        /// other index as default.
        /// </summary>
        public ButtonsGroup Buttons;

        [Tooltip("Nazwa inputu z konfiga inputów; w zalżności od konfiga może gracz go zmienić")]
        public string inputKey;

        /// <summary>
        /// Set in OnEnable. True means no selection is offered and this view only forwards to a
        /// tutorial page.
        /// </summary>
        bool SkipMenu;
        /// <summary>
        /// The first local party member, refreshed by AllowControllsSelection and StartGameHud; its
        /// controllerId decides which input module is checked.
        /// </summary>
        PartyMember player;
        float lerp;

        public GameObject[] Descriptions;

        void RefreshButtons()
        {
            // Keyboard users see buttons 2 and 3 with 2 selected. Everyone else, including the
            // case of a null player, sees 0 and 1 with 0 selected.
            if (player != null && InputModuleManager.GetInputModuleType(player.controllerId) == InputModuleType.KeyboardAndMouse)
            {
                MassUtils.SetActive(Buttons.Buttons[0].gameObject, false);
                MassUtils.SetActive(Buttons.Buttons[1].gameObject, false);
                MassUtils.SetActive(Buttons.Buttons[2].gameObject, true);
                MassUtils.SetActive(Buttons.Buttons[3].gameObject, true);
                Buttons.SetSelection(2);

            }
            else
            {
                MassUtils.SetActive(Buttons.Buttons[0].gameObject, true);
                MassUtils.SetActive(Buttons.Buttons[1].gameObject, true);
                MassUtils.SetActive(Buttons.Buttons[2].gameObject, false);
                MassUtils.SetActive(Buttons.Buttons[3].gameObject, false);
                Buttons.SetSelection(0);
            }
        }

        void OnEnable()
        {
            // AllowControllsSelection also refreshes player, which the skip branch below reads.
            if (AllowControllsSelection())
            {
                SkipMenu = false;

                Buttons.SetSelection(0);

                UpdateDescriptions();

                ResetFill();
                GameManager.DisableControlForAllGameCharacters();

                // The axis handler registered here is what routes UI left/right navigation into
                // the selection.
                SingletonDestroyable<InputModuleManager>.Instance.RegisterActionHitTarget(AxisEvent);
            }
            else
            {
                SkipMenu = true;

                // Skip path: the page is picked from the scheme already set. Keyboard chooses
                // between the two keyboard pages, and any other non-None module chooses between
                // the two gamepad pages. A None module, or no player, falls back to
                // TutorialControls_Default.
                if (player != null)
                {
                    InputModuleType inputModuleType = InputModuleManager.GetInputModuleType(player.controllerId);
                    if (inputModuleType == InputModuleType.KeyboardAndMouse)
                    {
                        if (InputModuleManager.GetKeyboardControlsType(player.controllerId) == KeyboardAndMouseInputConfig.KeyboardControlTypes.OnlyButtons)
                            MainMenuCanvas.TransitBetweenMenus(this, TutorialControlsKeyboard_OnlyButtons, null, null, null);
                        else
                            MainMenuCanvas.TransitBetweenMenus(this, TutorialControlsKeyboard_Default, null, null, null);
                    }
                    else if (inputModuleType != InputModuleType.None)
                    {
                        if (InputModuleManager.GetGamePadControlsType(player.controllerId) == GamePadInputConfig.PadControlTypes.LeftAnalogButtons)
                            MainMenuCanvas.TransitBetweenMenus(this, TutorialControls_LeftAnalogButtons, null, null, null);
                        else
                            MainMenuCanvas.TransitBetweenMenus(this, TutorialControls_Default, null, null, null);
                    }
                    else
                    {
                        MainMenuCanvas.TransitBetweenMenus(this, TutorialControls_Default, null, null, null);
                    }
                }
                else
                {
                    MainMenuCanvas.TransitBetweenMenus(this, TutorialControls_Default, null, null, null);
                }
            }
        }

        bool AllowControllsSelection()
        {
            // Fails when there is no first local member, when that member is remote, or when its
            // controller has no input module. Any of these sends OnEnable down the skip path.
            Party party = MassPartyManager.GetLocalParty();
            player = party.GetFirstLocalPartyMember();
            if (player == null || player.controllerType == PartyMember.ControllerType.REMOTE_PLAYER)
                return false;

            if (InputModuleManager.GetInputModuleType(player.controllerId) == InputModuleType.None)
                return false;

            return true;
        }

        void OnDisable()
        {
            SingletonDestroyable<InputModuleManager>.Instance.UnregisterActionHitTarget(AxisEvent);
        }

        /// <summary>
        /// Reads the player again, so a party change since enabling is taken into account. A
        /// missing or remote member makes confirmation do nothing.
        /// </summary>
        public void StartGameHud()
        {
            Party party = MassPartyManager.GetLocalParty();
            player = party.GetFirstLocalPartyMember();
            if (player == null || player.controllerType == PartyMember.ControllerType.REMOTE_PLAYER)
                return;

            InputModuleType inputModuleType = InputModuleManager.GetInputModuleType(player.controllerId);
            if (inputModuleType == InputModuleType.KeyboardAndMouse)
            {
                // Selection index 0 means the button-only keyboard scheme; any other index, such
                // as 2 or 3, means default.
                if (Buttons.CurrentId == 0)
                {
                    SetLocalPlayerControlsType(KeyboardAndMouseInputConfig.KeyboardControlTypes.OnlyButtons);
                    MainMenuCanvas.TransitBetweenMenus(this, TutorialControlsKeyboard_OnlyButtons, null, null, null);
                }
                else
                {
                    SetLocalPlayerControlsType(KeyboardAndMouseInputConfig.KeyboardControlTypes.Default);
                    MainMenuCanvas.TransitBetweenMenus(this, TutorialControlsKeyboard_Default, null, null, null);
                }
            }
            else if (inputModuleType != InputModuleType.KeyboardAndMouse)
            {
                // Non-keyboard modules follow the same rule: index 0 is left-analog-buttons and
                // every other index is default.
                if (Buttons.CurrentId == 0)
                {
                    SetLocalPlayerControlsType(GamePadInputConfig.PadControlTypes.LeftAnalogButtons);
                    MainMenuCanvas.TransitBetweenMenus(this, TutorialControls_LeftAnalogButtons, null, null, null);
                }
                else
                {
                    SetLocalPlayerControlsType(GamePadInputConfig.PadControlTypes.Default);
                    MainMenuCanvas.TransitBetweenMenus(this, TutorialControls_Default, null, null, null);
                }
            }
        }

        /// <summary>
        /// Walks every party member and acts only for local ones whose module is neither keyboard
        /// nor None. The scheme is written and the input config reset to defaults only when the
        /// stored gamepad scheme differs, so confirming an unchanged choice leaves the existing
        /// config alone.
        /// </summary>
        void SetLocalPlayerControlsType(GamePadInputConfig.PadControlTypes changeType)
        {
            Party party = MassPartyManager.GetLocalParty();
            for (int i = 0; i < party.members.Length; i++)
            {
                PartyMember local = party.members[i];

                if (local.IsControllerTypeLocal())
                {
                    InputModuleType inputModuleType = InputModuleManager.GetInputModuleType(local.controllerId);
                    if (inputModuleType != InputModuleType.KeyboardAndMouse && inputModuleType != InputModuleType.None)
                    {
                        if (InputModuleManager.GetGamePadControlsType(player.controllerId) != changeType)
                        {
                            InputModuleManager.SetGamePadControlsType(changeType, player.controllerId);
                            InputModuleManager.ResetInputConfigToDefault(player.controllerId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keyboard counterpart of the gamepad overload. The scheme is written and the config reset
        /// only when it differs, so re-confirming the current scheme keeps the current config.
        /// </summary>
        void SetLocalPlayerControlsType(KeyboardAndMouseInputConfig.KeyboardControlTypes changeType)
        {
            Party party = MassPartyManager.GetLocalParty();
            for (int i = 0; i < party.members.Length; i++)
            {
                PartyMember local = party.members[i];

                if (local.IsControllerTypeLocal())
                {
                    InputModuleType inputModuleType = InputModuleManager.GetInputModuleType(local.controllerId);
                    if (inputModuleType == InputModuleType.KeyboardAndMouse)
                    {
                        if (InputModuleManager.GetKeyboardControlsType(player.controllerId) != changeType)
                        {
                            InputModuleManager.SetKeyboardControlsType(changeType, player.controllerId);
                            InputModuleManager.ResetInputConfigToDefault(player.controllerId);
                        }
                    }
                }
            }
        }

        void Update()
        {
            if (!AllowUpdate()) return; // Jak menu biega animacja, to nic nie rób

            // In skip mode OnEnable has already transited away, so no input is read.
            if (SkipMenu)
                return;

            // Holding fills the bar, and releasing with any progress drops it back to zero, so the
            // hold must be continuous. With HoldTime at zero or below, holding confirms without
            // filling.
            if (InputModuleManager.ButtonHold(inputKey))
            {
                if (HoldTime <= 0f)
                    StartGameHud();
                else if (lerp < HoldTime)
                    AddFill(Time.unscaledDeltaTime);
            }
            else if (lerp > 0f)
            {
                ResetFill();
            }

            // Button-based left/right works alongside AxisEvent, and only one direction is applied
            // per frame, with left checked first.
            if (InputModuleManager.ButtonPressed("Move Left"))
                MoveLeft();
            else if (InputModuleManager.ButtonPressed("Move Right"))
                MoveRight();
        }

        void LateUpdate()
        {
            // Setting alpha to zero on every LateUpdate keeps the view hidden for as long as skip
            // mode lasts.
            if (SkipMenu)
                canvasGroup.alpha = 0f;
        }

        void ResetFill()
        {
            lerp = 0f;
            Repaint();
        }

        void AddFill(float deltaTime)
        {
            lerp += deltaTime;
            Repaint();
            if (lerp >= HoldTime)
                StartGameHud();
        }

        void Repaint()
        {
            // With HoldTime 2 and 1.5 s held, each bar is set to 0.75.
            float progress = lerp / HoldTime;
            SetFillProgress(progress);
        }

        void SetFillProgress(float progress)
        { // wszystkie, multiplayer
            for (int i = 0, ii = progressBars.Length; i < ii; i++)
            {
                if (progressBars[i])
                    progressBars[i].fillAmount = progress;
            }
        }

        public void OnClick(int id)
        {
            MenuSounds.PlaySound("ButtonClick");
            UpdateDescriptions();
        }

        /// <summary>
        /// Both the click and the switch callbacks refresh the descriptions so they track the new
        /// selection.
        /// </summary>
        public void OnSwitch(int from, int to)
        {
            MenuSounds.PlaySound("ButtonClick");
            UpdateDescriptions();
        }

        void AxisEvent(AxisEventData axisEventData)
        {
            // Axis moves are ignored unless this view is the top menu.
            if (isTopMenu())
            {
                if (axisEventData.moveDir == MoveDirection.Left)
                    MoveLeft();
                else if (axisEventData.moveDir == MoveDirection.Right)
                    MoveRight();
            }
        }

        void UpdateDescriptions()
        {
            // Only the description at the selected index stays active: with selection 1,
            // Descriptions[1] shows and the rest hide.
            for (int i = 0; i < Descriptions.Length; i++)
                Descriptions[i].SetActive((Buttons.CurrentId == i));
        }

        void MoveLeft()
        {
            Buttons.MovePrevious();
        }

        void MoveRight()
        {
            Buttons.MoveNext();
        }
    }
}
