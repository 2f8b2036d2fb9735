/*
 * Shows a splash that turns character control off and waits for input. Holding inputKeyCancel for
 * HoldTime leaves gameplay for the main menu, with progress bars showing how far the hold has
 * gone. Pressing inputKey instead calls BuyTheGame, which plays a click sound.
 */
using BrataDor.InputControl;
using SolvaVo.Collections;
using SolvaVo.Networking;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    public class TutorialDemoSplash : StandardMenuView
    {
        public float HoldTime = 2f;

        [System.Obsolete("Use progressBars array")]
        public Image FillImage;
        public Image[] progressBars = new Image[] { };

        public GameObject RequireActive;
        public bool IsLore;

        [Tooltip("Nazwa inputu z konfiga inputów; w zalżności od konfiga może gracz go zmienić")]
        public string inputKey;

        [Tooltip("Nazwa inputu z konfiga inputów; w zalżności od konfiga może gracz go zmienić")]
        public string inputKeyCancel;

        float lerp;

        void OnEnable()
        {
            ResetFill();
            GameManager.DisableControlForAllGameCharacters();
        }

        public void StartGameHud()
        {
            MenuSounds.PlaySound("ButtonBack");
            // Leaving goes through the loading transition from gameplay to the main menu, not
            // through a direct menu transit.
            MainMenuCanvas.StartLoadingMenuExitFromGameplayToMenu(this);
        }

        void Update()
        {
            if (!AllowUpdate()) return; // Jak menu biega animacja, to nic nie rób

            // A press of inputKey takes priority over the cancel hold in the same frame. Releasing
            // the cancel input resets the fill to zero, and a HoldTime of zero or below leaves on
            // the first held frame.
            if (InputModuleManager.ButtonPressed(inputKey))
            {
                BuyTheGame();
            }
            else if (InputModuleManager.ButtonHold(inputKeyCancel))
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
            // Progress is the held seconds divided by HoldTime; for example, 1 s of a 2 s hold
            // gives 0.5 on every bar.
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

        public void BuyTheGame()
        {
            MenuSounds.PlaySound("ButtonClick");
        }
    }
}
