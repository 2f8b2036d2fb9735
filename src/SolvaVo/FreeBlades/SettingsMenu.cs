/*
 * Drives the settings screen from one player's controller and keyboard, the player in
 * Settings.player. Update forwards submit, cancel, paging and left/right moves to the Settings UI.
 * Up/down navigation arrives through an axis callback that is registered with the input manager
 * only while the menu is enabled. Held left or right repeats: the two directions share the hold
 * flags, step counter and countdown, and DoStep shortens the gap between repeats from 0.5 s down
 * to 0.03 s. No input is handled while the UI waits for a key to map, and the menu closes itself
 * if no player is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades
{
    public class SettingsMenu : StandardMenuView
    {
        public Settings SettingsUi;

        /// <summary>
        /// Hold state shared by both directions. Switching direction resets the step count and the
        /// countdown, so the new direction fires at once.
        /// </summary>
        bool HoldButtonLeft;
        bool HoldButtonRight;
        int HoldButtonStep;
        /// <summary>
        /// Seconds left until the next repeat. A value of 0 makes the next DoStep call fire
        /// immediately.
        /// </summary>
        float holdButtonTime;

        private void OnEnable()
        {
            // Registered here and removed in OnDisable, so axis events reach this menu only while
            // it is active.
            InputModuleManager.Instance.RegisterActionHitTarget(AxisEvent);
        }

        private void OnDisable()
        {
            InputModuleManager.Instance.UnregisterActionHitTarget(AxisEvent);
        }

        private void Update()
        {
            if (!AllowUpdate())
                return;

            if (Settings.player == null)
            {
                MainMenuCanvas.HideMenu(this, null, false);
                return;
            }

            // While the UI waits for a new key binding, the pressed key must not also act as menu
            // input.
            if (SettingsUi.IsMappingInputWait())
                return;

            // All button checks below read only this player's controller.
            int playerNumber = Settings.player.controllerId;

            if (InputModuleManager.ButtonPressed("Submit", playerNumber))
            {
                SettingsUi.Submit();
            }
            else
            {
                if (InputModuleManager.ButtonPressed("Cancel", playerNumber))
                    MainMenuCanvas.HideMenu(this, null, false);
            }

            if (InputModuleManager.ButtonPressed("Next Page", playerNumber)
                || InputModuleManager.ButtonPressed("Switch Next", playerNumber))
            {
                SettingsUi.NextPage();
            }
            else
            {
                if (InputModuleManager.ButtonPressed("Previous Page", playerNumber)
                || InputModuleManager.ButtonPressed("Switch Previous", playerNumber))
                {
                    SettingsUi.PreviousPage();
                }
            }

            // A stick pushed more than half way left counts the same as holding the button.
            if ((InputModuleManager.ButtonHold("Move Left", playerNumber) || InputModuleManager.GetLeftStickX(playerNumber) < -0.5f))
            {
                // Starting a left hold, or switching over from right, restarts the repeat so the
                // first move happens this frame.
                if (!HoldButtonLeft || HoldButtonRight)
                {
                    HoldButtonStep = 0;
                    holdButtonTime = 0;
                    HoldButtonRight = false;
                    HoldButtonLeft = true;
                }

                if (DoStep(Time.unscaledDeltaTime))
                {
                    SettingsUi.MoveLeft();
                }
            }
            else
            {
                // Releasing clears the counters, so the next press starts at the slow rate again.
                if (HoldButtonLeft)
                {
                    HoldButtonLeft = false;
                    HoldButtonStep = 0;
                    holdButtonTime = 0;
                }
            }


            if ((InputModuleManager.ButtonHold("Move Right", playerNumber) || InputModuleManager.GetLeftStickX(playerNumber) > 0.5f))
            {
                if (!HoldButtonRight || HoldButtonLeft)
                {
                    HoldButtonStep = 0;
                    holdButtonTime = 0;
                    HoldButtonRight = true;
                    HoldButtonLeft = false;
                }

                if (DoStep(Time.unscaledDeltaTime))
                {
                    SettingsUi.MoveRight();
                    return;
                }
            }
            else
            {
                if (HoldButtonRight)
                {
                    HoldButtonRight = false;
                    HoldButtonStep = 0;
                    holdButtonTime = 0;
                }
            }
        }
        /// <summary>
        /// Counts holdButtonTime down in unscaled seconds, so it keeps running while game time is
        /// paused. When it reaches zero it returns true and sets the next delay from the step
        /// count. Step 0 gives Lerp(0.5, 0.03, 0) = 0.5 s. Step 1 gives 0.1^0.4545 ≈ 0.35, which is
        /// about 0.34 s. Step 10 and above give 0.03 s, because Mathf.Lerp clamps its factor to 1.
        /// The first call after a reset fires at once, since the countdown starts at 0.
        /// </summary>
        bool DoStep(float deltaTime)
        {
            holdButtonTime -= deltaTime;
            if (holdButtonTime <= 0f)
            {
                holdButtonTime = Mathf.Lerp(0.5f, 0.03f, Mathf.Pow(HoldButtonStep / 10f, 0.4545f));
                HoldButtonStep++;
                return true;
            }
            return false;
        }

        void AxisEvent(AxisEventData axisEventData)
        {
            if (!AllowUpdate())
                return;

            if (SettingsUi.IsMappingInputWait())
                return;

            // Acts only when the settings player is also the party member with the latest input.
            if (Settings.player == null || Settings.player != SolvaVo.Networking.Party.GetPlayerMemberWithLastInput())
                return;

            // Left and right do nothing here; Update handles them with its hold-repeat logic.
            if (axisEventData.moveDir == MoveDirection.Left)
            {
                return;
            }
            else
            {
                if (axisEventData.moveDir == MoveDirection.Right)
                {
                    return;
                }
                else
                {
                    if (axisEventData.moveDir == MoveDirection.Up)
                    {
                        SettingsUi.MovePrevious();
                    }
                    else if (axisEventData.moveDir == MoveDirection.Down)
                    {
                        SettingsUi.MoveNext();
                    }
                }
            }
        }
    }
}
