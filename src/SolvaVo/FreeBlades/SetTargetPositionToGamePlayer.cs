/*
 * Keeps a chosen Transform on one party member's character. It first keeps the current member if
 * still usable; otherwise it tries a random member with a controller, then falls back to the first
 * such member. Every LateUpdate then copies that player's ground or plain position onto the
 * Transform. Selection is re-evaluated on enable, whenever the party's update action fires, and
 * when the followed player turns inactive outside a switch cutscene. New picks go to
 * FreeBladesNetworkPlayer.RefreshRandomPartyMember with server-only synchronization. The index and
 * player are also this child's full network state, written and read in the same order.
 */
using Mirror;
using SolvaVo.Networking;
using System;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class SetTargetPositionToGamePlayer : MonoBehaviour, INetworkChildBehaviour
    {
        [SerializeField]
        [TooltipAttribute("Pozycja dla zmiany pozycji na pozycję gracza")]
        private Transform movePositionTransform;
        [SerializeField]
        [TooltipAttribute("Czy użyć pozycji gracza na ziemi")]
        private bool useGroundPosition = true;

        /// <summary>
        /// Index into party.members of the followed member. -1 means nothing is selected and forces
        /// a new pick on the next refresh.
        /// </summary>
        private int selectedMember = -1;
        private GamePlayer selectedGamePlayer;

        private NetworkChild networkChild_;

        private bool initializedComponents = false;
        /// <summary>
        /// netServer and netClient are set by the start callbacks and both cleared on network
        /// destroy. IsOffline is true only while neither is set.
        /// </summary>
        private bool netServer = false;
        private bool netClient = false;

        /// <summary>
        /// Resolves the sibling NetworkChild on first access. Once InitializeComponents has run, a
        /// missing component stays null and is not looked up again through this property.
        /// </summary>
        public NetworkChild NetworkChild
        {
            get
            {
                if (!initializedComponents)
                {
                    InitializeComponents();
                }
                return networkChild_;
            }
        }
        public void InitializeComponents()
        {
            if (networkChild_ == null)
            {
                networkChild_ = GetComponent<NetworkChild>();
            }

            initializedComponents = true;
        }
        public bool IsOffline()
        {
            return !netServer && !netClient;
        }
        public void OnChildNetworkDestroy()
        {
            netServer = false;
            netClient = false;
        }
        public void OnChildStartServer()
        {
            netServer = true;
        }
        public void OnChildStartClient()
        {
            netClient = true;
        }
        public void OnChildStartLocalPlayer()
        {
        }
        public void OnChildStartAuthority()
        {
        }
        public void OnChildStopAuthority()
        {
        }
        /// <summary>
        /// Here the child never reports itself dirty and the delta hooks are empty, so the
        /// selection reaches peers only through the full serialize and deserialize pair.
        /// </summary>
        public virtual bool IsChildDirty()
        {
            return false;
        }
        public virtual void ClearChildDirty()
        {
        }
        public virtual void SetChildDirty()
        {
        }
        public void OnChildSerializeAll(NetworkWriter writer)
        {
            // Writes the member index, then the selected player's GameObject (null when nothing is
            // selected). OnChildDeserializeAll reads them back in this exact order, so both
            // methods must change together.
            writer.WriteInt32(selectedMember);
            GameObject selectedPlayerGameObject = null;
            if (selectedGamePlayer != null)
            {
                selectedPlayerGameObject = selectedGamePlayer.gameObject;
            }
            NetworkChild.NetworkWrite(writer, selectedPlayerGameObject);
        }
        public void OnChildDeserializeAll(NetworkReader reader)
        {
            selectedMember = reader.ReadInt32();
            selectedGamePlayer = NetworkChild.NetworkReadComponent<GamePlayer>(reader);
        }
        public void OnChildSerializeDelta(NetworkWriter writer)
        {
        }
        public void OnChildDeserializeDelta(NetworkReader reader)
        {
        }

        private void OnEnable()
        {
            // Peers that are not client-only drop the selection before picking. A client-only peer
            // keeps the value it received over the network.
            if (!MassPartyManager.IsClientOnly())
            {
                selectedGamePlayer = null;
                selectedMember = -1;
            }
            Party party = MassPartyManager.GetLocalPartyWithoutInit();
            // Registering before the first refresh means later party changes also re-run the
            // selection. OnDisable removes the same delegate.
            Party.RegisterUpdateAction(UpdatePartyAction);
            RefreshRandomPartyMember(party);
        }

        private void OnDisable()
        {
            Party.UnregisterUpdateAction(UpdatePartyAction);
            // Cleared so that a later enable does not start from a stale player.
            selectedGamePlayer = null;
            selectedMember = -1;
        }
        private void UpdatePartyAction(Party party)
        {
            RefreshRandomPartyMember(party);
        }
        /// <summary>
        /// Picks a new member only when there is no selection or the selected slot has no
        /// controller or no active, living player. An index past the end of members returns without
        /// a change.
        /// </summary>
        private void RefreshRandomPartyMember(Party party)
        {
            if (party == null)
            {
                return;
            }
            // Decides whether the current pick must be replaced. An index beyond the member array
            // leaves everything as it is.
            bool needRefresh = false;
            if (selectedMember < 0)
            {
                needRefresh = true;
            }
            else if (selectedMember >= 0 && selectedMember < party.members.Length)
            {
                if (party.members[selectedMember].IsControllerTypeNone())
                {
                    needRefresh = true;
                }
                else if (selectedGamePlayer == null || !selectedGamePlayer.IsActive() || !selectedGamePlayer.IsAlive())
                {
                    needRefresh = true;
                }
            }
            else
            {
                return;
            }
            if (!needRefresh)
            {
                return;
            }
            int playerCount = party.GetPlayerCount();
            // With no players, a cleared selection of -1 and null is passed on.
            if (playerCount == 0)
            {
                FreeBladesNetworkPlayer.RefreshRandomPartyMember(SynchronizationType.FromServerOnly, this, -1, null);
                return;
            }
            // rndMember is a position among members whose controller type isn't none, not an array
            // index. Random.Range with ints excludes the upper bound, so for 3 players it is 0, 1
            // or 2.
            int rndMember = UnityEngine.Random.Range(0, playerCount);
            GamePlayer gamePlayer = null;
            // Before choosing anew, keep the current member if its player is alive and either
            // active or inside a switch show or hide cutscene. In that case only the local
            // reference is updated, with no synchronization call.
            if (selectedMember >= 0 && selectedMember < party.members.Length && !party.members[selectedMember].IsControllerTypeNone())
            {
                gamePlayer = GamePlayer.FindPlayerByName(party.members[selectedMember].playerName);
                if (gamePlayer != null && gamePlayer.IsAlive())
                {
                    if (gamePlayer.IsActive() || CutsceneBase.IsCutsceneRunning(gamePlayer.switchShowCutscene) || CutsceneBase.IsCutsceneRunning(gamePlayer.switchHideCutscene))
                    {
                        selectedGamePlayer = gamePlayer;
                        return;
                    }
                }
            }
            selectedMember = -1;
            int activeMemberNumber = 0;
            // Random pick counting only members with a controller. For members [A, none, B, C] and
            // rndMember 1, A is number 0 and B (array index 2) is number 1, so B is tried. If B
            // isn't alive and active, the loop stops and the fallbacks run.
            for (int member = 0, memberCount = party.members.Length; member < memberCount; member++)
            {
                if (!party.members[member].IsControllerTypeNone())
                {
                    if (activeMemberNumber == rndMember)
                    {
                        gamePlayer = GamePlayer.FindPlayerByName(party.members[member].playerName);
                        if (gamePlayer != null && gamePlayer.IsAlive() && gamePlayer.IsActive())
                        {
                            FreeBladesNetworkPlayer.RefreshRandomPartyMember(SynchronizationType.FromServerOnly, this, member, gamePlayer);
                            return;
                        }
                        break;
                    }
                    activeMemberNumber++;
                }
            }

            // First fallback: only the first member with a controller is checked, because the loop
            // breaks after it whether or not it qualifies. That player must be alive and active.
            for (int member = 0, memberCount = party.members.Length; member < memberCount; member++)
            {
                if (!party.members[member].IsControllerTypeNone())
                {
                    gamePlayer = GamePlayer.FindPlayerByName(party.members[member].playerName);
                    if (gamePlayer != null && gamePlayer.IsAlive() && gamePlayer.IsActive())
                    {
                        FreeBladesNetworkPlayer.RefreshRandomPartyMember(SynchronizationType.FromServerOnly, this, member, gamePlayer);
                        return;
                    }
                    break;
                }
            }
            // Last fallback: the same first member, now accepted when active even if not alive. If
            // this fails too, selectedMember stays -1.
            for (int member = 0, memberCount = party.members.Length; member < memberCount; member++)
            {
                if (!party.members[member].IsControllerTypeNone())
                {
                    gamePlayer = GamePlayer.FindPlayerByName(party.members[member].playerName);
                    if (gamePlayer != null && gamePlayer.IsActive())
                    {
                        FreeBladesNetworkPlayer.RefreshRandomPartyMember(SynchronizationType.FromServerOnly, this, member, gamePlayer);
                        return;
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Stores the given pair as it is, with no check against the party.
        /// </summary>
        public void SynchronizeRefreshRandomPartyMember(int selectedPartyMember, GamePlayer selectedGamePlayer)
        {
            this.selectedMember = selectedPartyMember;
            this.selectedGamePlayer = selectedGamePlayer;
        }
        private void LateUpdate()
        {
            // Nothing moves until both a player and a target Transform exist.
            if (selectedGamePlayer != null && movePositionTransform != null)
            {
                if (!selectedGamePlayer.IsActive())
                {
                    // While the player's switch show or hide cutscene runs, the Transform keeps
                    // its last position instead of re-picking.
                    if (CutsceneBase.IsCutsceneRunning(selectedGamePlayer.switchShowCutscene) || CutsceneBase.IsCutsceneRunning(selectedGamePlayer.switchHideCutscene))
                    {
                        return;
                    }
                    // Otherwise pick again. Movement resumes on the next frame, following the new
                    // player.
                    RefreshRandomPartyMember(MassPartyManager.GetLocalPartyWithoutInit());
                    return;
                }
                // LateUpdate runs after every Update of the frame, so this reads the player's
                // position after its own movement for that frame.
                Vector3 position = useGroundPosition ? selectedGamePlayer.GetGroundPosition() : selectedGamePlayer.GetPosition();
                movePositionTransform.position = position;
            }
        }
    }
}
