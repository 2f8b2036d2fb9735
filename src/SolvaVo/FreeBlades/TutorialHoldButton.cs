/*
 * Shows a tutorial prompt that the player dismisses by holding inputKey for HoldTime, with
 * progress bars showing the fill and character control off meanwhile. In an online session that is
 * not lore, the bar also creeps up by itself at one tenth of real time, and that automatic part is
 * kept when the hold is released, so the prompt ends even without input. On completion it either
 * walks the queued lore unlocks, or clears the client ready state online, or re-enables control
 * offline, before leaving.
 */
using System.Collections.Generic;
using BrataDor.InputControl;
using SolvaVo.Collections;
using SolvaVo.Networking;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    public class TutorialHoldButton : StandardMenuView
    {
        public float HoldTime = 2f;

        [System.Obsolete("Use progressBars array")]
        public Image FillImage;
        public Image[] progressBars = new Image[] { };

        public GameObject RequireActive;
        public bool IsLore;

        [Tooltip("Nazwa inputu z konfiga inputów; w zalżności od konfiga może gracz go zmienić")]
        public string inputKey;

        float lerp;
        /// <summary>
        /// Fill earned by the automatic online creep. A released hold falls back to this value
        /// instead of zero.
        /// </summary>
        float minLerp;
        /// <summary>
        /// Rate of the automatic fill relative to real time: with HoldTime 2 and no input, the bar
        /// fills in 20 s.
        /// </summary>
        const float minLerpSpeed = 0.1f;

        void OnEnable()
        {
            // Passing true clears the automatic fill too, so each enable starts from an empty bar.
            ResetFill(true);
            GameManager.DisableControlForAllGameCharacters();
        }

        // LORE
        public static void ShowUnlockMenuQueque(Queue<StoryData.UnlockedElement> unlockElementsQueue)
        {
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
                // An empty queue resumes the game with a null source, since StartLoreUnlocks hid
                // the owner before the walk began.
                ReturnToGameInLore(null);
            }
        }

        // LORE
        public static void ReturnToGameInLore(CustomMenu fromMenu)
        {
            GameFlowFsm.ResumeGame();
            MainMenuCanvas.LoadMenuPrefab(MainMenuCanvas.GameHudMenuAsset, delegate (GameObject _menuPrefab)
            {
                MainMenuCanvas.TransitBetweenMenus(fromMenu, _menuPrefab, null, null, null);
            });
        }

        // LORE
        public static void StartLoreUnlocks(CustomMenu owner)
        {
            Queue<StoryData.UnlockedElement> unlockElementsQueue = StoryData.GetUnlockElementsQueue();
            if (unlockElementsQueue.Count > 0)
            {
                MainMenuCanvas.HideMenu(owner);
                ShowUnlockMenuQueque(unlockElementsQueue);
            }
            else
                ReturnToGameInLore(owner);
        }

        void StartGameHud()
        {
            if (IsLore)
                StartLoreUnlocks(this);
            else
            {
                // Online, the ready state is cleared instead of enabling control locally; offline,
                // the control turned off in OnEnable is restored.
                if (MassPartyManager.IsServer() || MassPartyManager.IsClient())
                    FreeBladesNetworkPlayer.ClientSetReadyStateNone();
                else
                    GameManager.EnableControlForAllGameCharacters();

                MainMenuCanvas.TransitBetweenMenus(this, null, null, null, null);
            }
        }

        void Update()
        {
            if (!AllowUpdate()) return; // Jak menu biega animacja, to nic nie rób

            if (InputModuleManager.ButtonHold(inputKey))
            {
                if (lerp < HoldTime)
                    AddFill(Time.unscaledDeltaTime);
            }
            else if (lerp > 0f)
            {
                ResetFill(false);
            }

            // The lerp < HoldTime check also skips this step when the hold has just filled the
            // bar, so StartGameHud is not triggered twice in one frame. While the input is held
            // online, both steps run, so lerp grows by 1.1 times the frame time.
            if ((lerp < HoldTime) && (MassPartyManager.IsServer() || MassPartyManager.IsClient()) && !IsLore)
                AddMinFill(Time.unscaledDeltaTime);
        }

        void ResetFill(bool resetMinLerp)
        {
            if (resetMinLerp)
                minLerp = 0f;

            // For example, 0.3 s of automatic fill plus 1.0 s of holding gives lerp 1.3. Releasing
            // the input resets it to 0.3, not 0.
            lerp = minLerp;
            Repaint();
        }

        void AddMinFill(float deltaTime)
        {
            float dT = deltaTime * minLerpSpeed;
            minLerp += dT;
            lerp += dT;
            Repaint();
            if (lerp >= HoldTime)
                StartGameHud();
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
            for (int i = 0, ii = progressBars.Length; i < ii; i++)
            {
                if (progressBars[i])
                    progressBars[i].fillAmount = progress;
            }
        }
    }
}
