/*
 * Shows a name indicator HUD element above this player's character, named and colored from the
 * local party, and hides it after a timeout. A small state machine drives it. StartState enters a
 * state, creating or destroying the element, and RunState, called each frame from Update, advances
 * the timer. Party, HUD-menu, control-enable and show-info callbacks all go through StartState.
 * Party updates pass through the two UPDATING states, which wait briefly before Updating re-reads
 * party membership and settles on RUNNING or NONE.
 */
using SolvaVo.Collections;
using SolvaVo.Networking;
using SolvaVo.FreeBlades.UI;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [RequireComponent(typeof(GamePlayer))]
    public class GamePlayerNameIndicatorListener : MonoBehaviour
    {
        /// <summary>
        /// NONE means no element is shown and RUNNING means one is. Each UPDATING variant remembers
        /// which of the two was current when a party update arrived, so Updating knows whether to
        /// restore it.
        /// </summary>
        public enum State
        {
            NONE,
            RUNNING,
            UPDATING_NONE,
            UPDATING_RUNNING
        }
        private State state;
        [Tooltip("domyślny czas na jaki pojawia się opcjonalnie")]
        public float time;
        [Tooltip("prefab dynamichudelement")]
        public GameObject prefab;
        [Tooltip("layer dynamic hud element")]
        public int layer = 1000;
        [Tooltip("priority dynamic hud element")]
        public int priority;
        [Tooltip("offset id, który użyć z postaci")]
        public int offsetId;
        [Tooltip("offset dodatkowe przesunięcie")]
        public Vector3 offset;

        /// <summary>
        /// Last party member id seen by Updating; -1 means unknown or not in the party, so the next
        /// Updating treats membership as changed and re-reads the show-always flag.
        /// </summary>
        private int previousPartyMember = -1;
        private GamePlayer gamePlayer_;
        /// <summary>
        /// Resolves the GamePlayer component on first use and caches it in gamePlayer_;
        /// RequireComponent ensures one is on this object.
        /// </summary>
        private GamePlayer gamePlayer
        {
            get
            {
                if (gamePlayer_ == null)
                    gamePlayer_ = GetComponent<GamePlayer>();
                return gamePlayer_;
            }
        }
        private float timer;
        /// <summary>
        /// Copy of the controlling input's showInfoAlways flag; while true the RUNNING timer is
        /// held at zero so the indicator does not time out.
        /// </summary>
        private bool showAlways;
        /// <summary>
        /// Set by StartState(RUNNING); RunState leaves RUNNING as soon as this is null.
        /// </summary>
        private DynamicHudElement playerNameIndicatorHudElement;

        private void OnEnable()
        {
            // Tries to show the indicator at once; if no element can be created StartState drops
            // straight to NONE.
            StartState(State.RUNNING);
            AddListeners();
        }
        private void OnDisable()
        {
            // Entering NONE destroys a shown element, so the indicator does not outlive the
            // disabled component.
            if (state != State.NONE)
                StartState(State.NONE);
            RemoveListeners();
            previousPartyMember = -1;
        }
        private void AddListeners()
        {
            gamePlayer.RegisterControlEnableChange(ControlChangedActions);
            Party.RegisterUpdateAction(UpdatePartyAction);
            Hud.RegisterStartHudMenuAction(StartHudMenuAction);
            GameInputManager.RegisterEventShowPlayerInfo(EventShowPlayerInfo);
        }
        private void RemoveListeners()
        {
            Party.UnregisterUpdateAction(UpdatePartyAction);
            Hud.UnregisterStartHudMenuAction(StartHudMenuAction);
            GameInputManager.UnregisterEventShowPlayerInfo(EventShowPlayerInfo);

            // Control-change unregistration is skipped when GameInputManager is gone or the player
            // was never resolved; reading the backing field avoids a GetComponent lookup while
            // disabling.
            if (GameInputManager.InstanceOnDisable == null || gamePlayer_ == null)
                return;
            gamePlayer_.UnregisterControlEnableChange(ControlChangedActions);
        }
        private void StartHudMenuAction()
        {
            if (gamePlayer.IsControlEnabled)
                StartState(State.RUNNING);
        }
        private void UpdatePartyAction(Party party)
        {
            // StartState zeroes the timer even when the state is unchanged, so a burst of party
            // updates is handled once, 0.05 s after the last one.
            switch (state)
            {
                default:
                    return;
                case State.NONE:
                    StartState(State.UPDATING_NONE);
                    return;
                case State.RUNNING:
                    StartState(State.UPDATING_RUNNING);
                    return;
                case State.UPDATING_NONE:
                    StartState(State.UPDATING_NONE);
                    return;
                case State.UPDATING_RUNNING:
                    StartState(State.UPDATING_RUNNING);
                    return;
            }
        }
        /// <summary>
        /// Called from RunState once an UPDATING state has waited 0.05 s; running tells whether the
        /// indicator was shown before the party update.
        /// </summary>
        private void Updating(bool running)
        {
            int activePartyMember = MassPartyManager.GetLocalParty().GetActivePartyMemberId(gamePlayer.playerName);
            // A changed membership re-reads showInfoAlways from the input that controls this
            // character, or uses false when none does.
            if (previousPartyMember != activePartyMember)
            {
                GameInputManager.PlayerInput playerInput = GameInputManager.GetPlayerInputForGameCharacter(gamePlayer);
                if (playerInput != null)
                    showAlways = playerInput.showInfoAlways;
                else
                    showAlways = false;
                previousPartyMember = activePartyMember;
                // A negative id means the player is not an active party member: the indicator is
                // kept only when show-always is on, otherwise it is removed.
                if (previousPartyMember < 0)
                {
                    if (showAlways)
                        StartState(State.RUNNING);
                    else
                        StartState(State.NONE);
                }
                else
                {
                    StartState(State.RUNNING);
                    // StartState(RUNNING) falls back to NONE when no element was created, so the
                    // id is cleared to make the next party update retry as a change.
                    if (state == State.NONE)
                        previousPartyMember = -1;
                }
            }
            else
            {
                // Unchanged membership restores the previous visibility: shown again only if it
                // was running and the player is in the party.
                if (running && previousPartyMember >= 0)
                    StartState(State.RUNNING);
                else
                    StartState(State.NONE);
            }
        }
        /// <summary>
        /// Gaining control shows the indicator; losing control is handled by RunState, which ends
        /// RUNNING when IsControlEnabled is false.
        /// </summary>
        private void ControlChangedActions(GameCharacter gameCharacter, bool enabled)
        {
            if (enabled)
                StartState(State.RUNNING);
        }
        private void EventShowPlayerInfo(GameInputManager.PlayerInput playerInput)
        {
            // Only the input that controls this player toggles it, and only while control is
            // enabled; the flag is written back to the input so Updating later reads the same
            // value.
            if (playerInput.controlledCharacter == gamePlayer && gamePlayer.IsControlEnabled)
            {
                playerInput.showInfoAlways = !playerInput.showInfoAlways;
                showAlways = playerInput.showInfoAlways;

                if (showAlways)
                {
                    if (state == State.RUNNING)
                        timer = 0f;
                    else
                        StartState(State.RUNNING);
                }
                else
                {
                    // Setting the timer to time makes the next RunState reach timer >= time and
                    // hide the indicator at once.
                    if (state == State.RUNNING)
                        timer = time;
                }
            }
        }
        private void Update()
        {
            RunState(Time.deltaTime);
        }
        void StartState(State state_)
        {
            state = state_;
            timer = 0f;

            GamePlayer target = gamePlayer;

            switch (state)
            {
                default:
                    return;
                // Destroys by the target's transform with this component's layer and priority, the
                // same keys used to create the element.
                case State.NONE:
                    if (playerNameIndicatorHudElement != null && target != null)
                        Hud.DestroyDynamicHudElement(target.transform, layer, priority);
                    playerNameIndicatorHudElement = null;
                    return;
                case State.RUNNING:
                    break;
                case State.UPDATING_NONE:
                    return;
                case State.UPDATING_RUNNING:
                    return;
            }
            if (target != null)
            {
                Party party = MassPartyManager.GetLocalParty();
                if (party != null)
                {
                    int partyMemberId = party.GetActivePartyMemberId(target.playerName);
                    // Only an active party member gets an element; its name and color come from
                    // that member's party slot.
                    if (partyMemberId >= 0)
                    {
                        playerNameIndicatorHudElement = Hud.CreateDynamicHudElement(target.transform, prefab, offset, layer, priority, offsetId);
                        if (playerNameIndicatorHudElement != null)
                        {
                            PlayerNameIndicator playerNameIndicator = playerNameIndicatorHudElement.GetComponent<PlayerNameIndicator>();
                            if (playerNameIndicator != null)
                            {
                                playerNameIndicator.SetName(party.GetPlatformDisplayName(partyMemberId));
                                playerNameIndicator.SetColor(party.Color(partyMemberId));
                            }
                        }
                    }
                }
            }
            // Any RUNNING entry that leaves no element, such as no party, a non-member or a failed
            // creation, becomes NONE at once.
            if (playerNameIndicatorHudElement == null)
                StartState(State.NONE);
        }
        void RunState(float _time)
        {
            GamePlayer target = gamePlayer;

            timer += _time;
            switch (state)
            {
                default:
                    return;
                case State.NONE:
                    // A target that is active but not alive gets its indicator shown again without
                    // waiting for a party update.
                    if (target.IsActive() && !target.IsAlive())
                    {
                        StartState(State.RUNNING);
                    }
                    break;
                case State.RUNNING:
                    if (target.IsActive() && !target.IsAlive())
                        timer = 0f;
                    if (showAlways)
                        timer = 0f;
                    // With time 3 and no hold applying, the element is destroyed on the first
                    // frame the timer reaches 3; losing the element or control ends RUNNING at
                    // once.
                    if (timer >= this.time || playerNameIndicatorHudElement == null || target == null || !target.IsControlEnabled)
                        StartState(State.NONE);
                    break;
                case State.UPDATING_NONE:
                    if (timer >= 0.05f)
                    {
                        Updating(false);
                    }
                    break;
                case State.UPDATING_RUNNING:
                    if (timer >= 0.05f)
                    {
                        Updating(true);
                    }
                    break;
            }
        }
    }
}
