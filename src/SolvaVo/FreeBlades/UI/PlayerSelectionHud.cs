/*
 * Drives the character selection HUD slot by slot. Each selection arrow is coloured by whether
 * GameInputManager has a character in that slot. Its miniature shows the HP fraction, tinted with
 * the controlling player's colour or NoPlayerColor. Per-player switch-request arrows are shown
 * too. Enabling rebuilds everything and subscribes to player add, remove and switch,
 * switch-request and character-death events. Add, remove and switch rerun Init in full, while a
 * death only refreshes switch prompts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades.UI
{
    public class PlayerSelectionHud : MonoBehaviour
    {
        [Tooltip("Strzałki wyboru postaci czy są aktywne czy nie postaci")]
        public UiGlow[] Buttons;
        [Tooltip("Strzałki wyboru postaci czy są aktywne czy nie postaci")]
        public UiGlow[] ButtonsSwitch;
        [Tooltip("Strzałki requestów aktualnych na zmianę postaci")]
        public Image[] Requests;
        /// <summary>
        /// Written on START at the player's id with the request index shown, so STOP can hide the
        /// same arrow. Needs an entry for every player id.
        /// </summary>
        [Tooltip("Idki postaci które chce się requestować a nie gracza")]
        public int[] RequestIds;
        [Tooltip("Miniaturki postaci graczy")]
        public HeroMiniature[] Miniatures;
        [Tooltip("Kolory graczy do pomalowania postaci przez nich wybranych")]
        public Color[] PlayerColors;
        [Tooltip("Kolor jak brak gracza dla postaci")]
        public Color NoPlayerColor;
        [Tooltip("Kolor strzałki wyboru jak postać aktywna")]
        public Color ButtonActive;
        [Tooltip("Kolor strzałki wyboru jak postać nieaktywna")]
        public Color ButtonInactive;

        /// <summary>
        /// Makes Generate's body run at most once per component lifetime.
        /// </summary>
        bool Generated = false;

        void Awake()
        {
        }

        /// <summary>
        /// Prompts are cleared before Init, so the RefreshSwitchPrompt call at Init's end starts
        /// from nothing. Listeners are added last.
        /// </summary>
        void OnEnable()
        {
            Generate();
            CleanSwitchPrompts();
            Init();
            AddGameInputManagerListeners();
        }

        void OnDisable()
        {
            RemoveGameInputManagerListeners();
        }

        /// <summary>
        /// Listeners are added on every enable and removed on disable and on destroy.
        /// </summary>
        public void OnDestroy()
        {
            RemoveGameInputManagerListeners();
        }

        void Generate()
        {
            if (Generated)
                return;
            Generated = true;
        }

        /// <summary>
        /// Copies anchors, pivot, local rotation and local position, but not size or scale.
        /// </summary>
        private void CopyRectTransform(RectTransform From, RectTransform To)
        {
            To.anchorMin = From.anchorMin;
            To.anchorMax = From.anchorMax;
            To.pivot = From.pivot;
            To.localRotation = From.localRotation;
            To.localPosition = From.localPosition;
        }

        /// <summary>
        /// Does nothing while GameInputManager.Instance is null. Miniatures is indexed by the same
        /// slot as Buttons, so it needs at least as many entries.
        /// </summary>
        public void Init()
        {
            if (GameInputManager.Instance == null)
                return;

            for (int i = 0; i < Buttons.Length; i++)
            {
                Miniatures[i].SetPlayerSelectionHud(this);

                GameCharacter gameCharacter = GameInputManager.GetGameCharacter(i);
                if (gameCharacter == null)
                {
                    Buttons[i].Images[0].NormalColor = ButtonInactive;
                    this.Buttons[i].Reset();

                    Miniatures[i].gameObject.SetActive(false);
                }
                else
                {
                    Buttons[i].Images[0].NormalColor = ButtonActive;
                    this.Buttons[i].Reset();

                    Miniatures[i].gameObject.SetActive(true);

                    float HP = gameCharacter.HP / gameCharacter.MaxHP;
                    GameInputManager.PlayerInput playerInput = GameInputManager.GetPlayerInputForGameCharacter(i);
                    // A character with no controlling player gets id -1, and RefreshSwitchPrompt
                    // acts only on miniatures whose PlayerID is non-negative.
                    if (playerInput == null)
                    {
                        Miniatures[i].SetPlayer(-1, gameCharacter, HP);
                        Miniatures[i].SetColor(NoPlayerColor);
                    }
                    else
                    {
                        Miniatures[i].SetPlayer(playerInput.id, gameCharacter, HP);
                        // PlayerColors is indexed by player id, so it needs an entry for every id
                        // that can appear.
                        Miniatures[i].SetColor(PlayerColors[playerInput.id]);
                    }
                }
            }
            RefreshSwitchPrompt();
        }

        private void AddGameInputManagerListeners()
        {
            GameInputManager.RegisterEventAddPlayer(EventAddPlayer);
            GameInputManager.RegisterEventRemovePlayer(EventRemovePlayer);
            GameInputManager.RegisterEventSwitchPlayer(EventSwitchPlayer);
            GameInputManager.RegisterEventSwitchRequest(EventSwitchRequest);
            GameCharacter.RegisterActionDeath(ActionDeath);
        }

        private void RemoveGameInputManagerListeners()
        {
            GameInputManager.UnregisterEventAddPlayer(EventAddPlayer);
            GameInputManager.UnregisterEventRemovePlayer(EventRemovePlayer);
            GameInputManager.UnregisterEventSwitchPlayer(EventSwitchPlayer);
            GameInputManager.UnregisterEventSwitchRequest(EventSwitchRequest);
            GameCharacter.UnregisterActionDeath(ActionDeath);

        }

        /// <summary>
        /// Add, remove and switch all ignore their argument and rebuild the whole HUD.
        /// </summary>
        void EventAddPlayer(GameInputManager.PlayerInput playerInput)
        {
            Init();
        }

        void EventRemovePlayer(GameInputManager.PlayerInput playerInput)
        {
            Init();
        }

        void EventSwitchPlayer(GameInputManager.PlayerInput playerInput)
        {
            Init();
        }

        /// <summary>
        /// START shows the arrow at the request index, tinted with the requester's colour. STOP
        /// hides the index stored by that player's latest START. UPDATE changes nothing.
        /// </summary>
        void EventSwitchRequest(GameInputManager.SwitchRequestState state, GameInputManager.PlayerInput playerInput)
        {
            switch (state)
            {
                case (GameInputManager.SwitchRequestState.START):
                    Requests[playerInput.requestId].gameObject.SetActive(true);
                    Requests[playerInput.requestId].color = PlayerColors[playerInput.id];
                    RequestIds[playerInput.id] = playerInput.requestId;
                    break;
                case (GameInputManager.SwitchRequestState.STOP):
                    Requests[RequestIds[playerInput.id]].gameObject.SetActive(false);
                    break;
                case (GameInputManager.SwitchRequestState.UPDATE):
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Only the death of a character shown in a slot triggers a refresh, which runs once for
        /// all slots.
        /// </summary>
        void ActionDeath(GameCharacter gameCharacter)
        {
            for (int i = 0; i < Buttons.Length; i++)
            {
                if (Miniatures[i].gameCharacter == gameCharacter)
                {
                    RefreshSwitchPrompt();
                    return;
                }
            }
        }

        /// <summary>
        /// Hides every request arrow and clears each miniature's prompts.
        /// </summary>
        public void CleanSwitchPrompts()
        {
            for (int i = 0; i < Miniatures.Length; i++)
            {
                Miniatures[i].CleanSwitchPrompts();
            }

            for (int i = 0; i < Requests.Length; i++)
            {
                Requests[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// For example, if player 1 controls a dead character, every miniature gets
        /// StartSwitchPrompt(1). If that character is alive, every miniature gets
        /// StopSwitchPrompt(1).
        /// </summary>
        public void RefreshSwitchPrompt()
        {
            for (int i = 0; i < Buttons.Length; i++)
            {
                if (Miniatures[i].gameCharacter != null && Miniatures[i].PlayerID >= 0)
                {
                    RefreshSwitchPrompt(Miniatures[i].PlayerID, Miniatures[i].gameCharacter.IsAlive());
                }
            }
        }

        private void RefreshSwitchPrompt(int PlayerID, bool isAlive)
        {
            if (!isAlive)
            {
                for (int i = 0; i < Buttons.Length; i++)
                    Miniatures[i].StartSwitchPrompt(PlayerID);
            }
            else
            {
                for (int i = 0; i < Buttons.Length; i++)
                {
                    Miniatures[i].StopSwitchPrompt(PlayerID);
                }
            }
        }
    }
}
