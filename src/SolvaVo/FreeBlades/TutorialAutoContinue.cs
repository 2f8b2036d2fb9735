/*
 * Shows a tutorial splash whose progress bars fill by themselves in unscaled time and, once full,
 * hand play back. Character control stays off while the splash is up. When the fill reaches
 * HoldTime, StartGameHud either re-enables control and leaves the menu or, for lore menus, walks
 * the queued unlocks before returning to the game HUD. The lore helpers are public and static and
 * take the owning menu as a parameter.
 */
using System.Collections.Generic;
using SolvaVo.Networking;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    public class TutorialAutoContinue : StandardMenuView
    {
        public float HoldTime = 2f;

        [System.Obsolete("Use progressBars array")]
        public Image FillImage;
        public Image[] progressBars = new Image[] { };
        public bool IsLore;

        /// <summary>
        /// Seconds of fill accumulated so far. Progress is lerp / HoldTime, so with HoldTime 2 and
        /// 0.5 s elapsed every bar shows 0.25.
        /// </summary>
        float lerp;

        /// <summary>
        /// Resetting on enable restarts the countdown each time the splash is shown, and control
        /// stays off until StartGameHud runs.
        /// </summary>
        void OnEnable()
        {
            ResetFill();
            GameManager.DisableControlForAllGameCharacters();
        }

        // LORE
        public static void ShowUnlockMenuQueque(Queue<StoryData.UnlockedElement> unlockElementsQueue)
        {
            // Walks the queue the same way as the summary menu, except that an empty queue resumes
            // the game. ReturnToGameInLore gets null here because StartLoreUnlocks has already
            // hidden the owner.
            if (unlockElementsQueue.Count > 0)
            {
                StoryData.UnlockedElement unlockData = unlockElementsQueue.Dequeue();
                switch (unlockData.type)
                {
                    default:
                    case StoryData.UnlockedElementType.SkinTetsuo:
                    case StoryData.UnlockedElementType.SkinAiko:
                    case StoryData.UnlockedElementType.SkinBichiko:
                    case StoryData.UnlockedElementType.SkinWilhelm:
                        MainMenuCanvas.StartUnlockMenu(unlockData.type, delegate (PopupMenu errorPopupMenu)
                        { // back
                            MenuSounds.PlaySound("ButtonBack");
                            MainMenuCanvas.HideMenu(errorPopupMenu,
                                delegate ()
                                { // hide end

                                    ShowUnlockMenuQueque(unlockElementsQueue);
                                });
                        });
                        break;

                    case StoryData.UnlockedElementType.Lore:
                        // Pomiń, nie tym zajmuje się to menu
                        ShowUnlockMenuQueque(unlockElementsQueue);
                        break;

                    case StoryData.UnlockedElementType.Challenge:
                    case StoryData.UnlockedElementType.TimeAttack:
                    case StoryData.UnlockedElementType.Survival:
                        ShowUnlockMenuQueque(unlockElementsQueue);
                        break;
                }
            }
            else
            {
                ReturnToGameInLore(null);
            }
        }

        // DUP_TAG:BACK_TO_FLOW
        // LORE
        public static void ReturnToGameInLore(CustomMenu fromMenu)
        {
            // The game is resumed before the HUD prefab load starts, and the transition runs only
            // in the load callback, once the prefab is available.
            GameFlowFsm.ResumeGame();
            MainMenuCanvas.LoadMenuPrefab(MainMenuCanvas.GameHudMenuAsset, delegate (GameObject _menuPrefab)
            {
                MainMenuCanvas.TransitBetweenMenus(fromMenu, _menuPrefab, null, null, null);
            });
        }

        // LORE
        public static void StartLoreUnlocks(CustomMenu owner)
        {
            // With nothing queued, the owner transitions straight to the HUD. Otherwise the owner
            // is hidden first, and the HUD is reached when the queue walk runs empty.
            Queue<StoryData.UnlockedElement> unlockElementsQueue = StoryData.GetUnlockElementsQueue();
            if (unlockElementsQueue.Count > 0)
            {
                MainMenuCanvas.HideMenu(owner);
                ShowUnlockMenuQueque(unlockElementsQueue);
            }
            else
                ReturnToGameInLore(owner);
        }

        // DUP_TAG:BACK_TO_FLOW
        void StartGameHud()
        {
            if (IsLore)
                StartLoreUnlocks(this);
            else
            {
                // Restores the character control that OnEnable turned off, before leaving this
                // menu.
                GameManager.EnableControlForAllGameCharacters();
                MainMenuCanvas.TransitBetweenMenus(this, null, null, null, null);
            }
        }

        void Update()
        {
            if (!AllowUpdate()) return; // Jak menu biega animacja, to nic nie rób

            // Once lerp reaches HoldTime this guard stops further fills, so StartGameHud fires
            // once per enable.
            if (lerp < HoldTime)
                AddFill(Time.unscaledDeltaTime);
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
            float progress = lerp / HoldTime;
            SetFillProgress(progress);
        }
        void SetFillProgress(float progress)
        { // wszystkie, multiplayer
            // Every assigned bar gets the same value, and unassigned slots are skipped.
            for (int i = 0, ii = progressBars.Length; i < ii; i++)
            {
                if (progressBars[i])
                    progressBars[i].fillAmount = progress;
            }
        }
    }
}
