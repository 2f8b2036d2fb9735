/*
 * Mirror network behaviour that carries a Party's state and the story level difficulty between
 * server and clients. OnSerialize writes Mirror's own data first and then the party's data;
 * OnDeserialize reads them back in the same order. Party data can be a full state or a delta with
 * a 64-bit mask built from the party's dirty flags. SetParty must run first, because every party
 * path does nothing while the party is unset. The difficulty is sent as a SyncVar and also kept in
 * an offline copy that is restored into StoryData when the client stops. RefreshPartyAuthority
 * gives each of the four named characters either local-player or server authority.
 */
using Mirror;
using UnityEngine;
using SolvaVo;
using SolvaVo.FreeBlades;

namespace SolvaVo.Networking
{
	public class NetworkParty : MassNetworkBehaviour
	{
		/// <summary>
		/// Stays null until SetParty runs, and the party serialization and lifecycle calls skip
		/// their work while it is null.
		/// </summary>
		Party party;
		public GameObject networkPartyControllerPrefab;

		/// <summary>
		/// Set only on the server and received by clients; the hook pushes each new value into
		/// StoryData.
		/// </summary>
		[SyncVar(hook = nameof(OnChangeStoryLevelDifficulty)), Tooltip("sprawdza czy online level difficulty się zmieniło")]
		byte onlineStoryLevelDifficulty;

		/// <summary>
		/// Not synchronized. It holds the difficulty chosen while hosting or offline (0 if never
		/// set), and ResetStoryLevelDifficulty writes it back into StoryData when the client stops.
		/// </summary>
		byte offlineStoryLevelDifficulty;

		public bool ready;

		public void SetParty(Party party)
        {
			this.party = party;
			AddListeners();
        }

		public void SetNetworkDirty()
        {
			// Runs only on the server and only when the party reports changes, so Mirror includes
			// this behaviour in its next OnSerialize.
			if (party.IsNetworkDirty() && isServer)
            {
				SetDirtyBit(1);
            }
        }

		public override bool OnSerialize(NetworkWriter writer, bool initialState)
        {
			// The party block is written after the base data, so DeserializeCustomObjects must
			// read in the same order. The result is true if either part wrote anything.
			bool dirty = base.OnSerialize(writer, initialState);
			dirty |= SerializeCustomObjects(writer, initialState);
			return dirty;
		}

		public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
			base.OnDeserialize(reader, initialState);
			DeserializeCustomObjects(reader, initialState);
		}

		public bool SerializeCustomObjects(NetworkWriter writer, bool initialState)
        {
			if (party == null)
			{
				return false;
			}

			bool writeData = false;
			int pos;

			// A delta first writes a mask built by the party, with pos counting bit positions from
			// 0. The reader needs this mask before the party data. A zero mask makes the method
			// return false.
			if (!initialState)
			{
				ulong dirty = 0;

				pos = 0;
				party.NetworkDirtyBits(ref dirty, ref pos);
				writer.WriteUInt64(dirty);

				writeData = dirty != 0;

			}
			else
			{
				writeData = true;
			}

			pos = 0;
			// The party data is written even when the mask is zero. The party decides from the
			// mask and initialState which fields to include.
			party.NetworkSerialize(writer, ref pos, initialState);
			if (!initialState)
			{
				// Dirty flags are cleared only after a delta, so a full initial snapshot leaves
				// pending changes for the next delta.
				party.NetworkResetDirty();
			}
			return writeData;
		}

		void DeserializeCustomObjects(NetworkReader reader, bool initialState)
		{
			if (party == null)
			{
				return;
			}

			// A full state carries no mask, so 0 is passed and the party must use initialState to
			// read every field.
			ulong dirty = initialState ? 0 : reader.ReadUInt64();

			int pos = 0;
			party.NetworkDeserialize(reader, dirty, ref pos, initialState);
		}

		private void OnDisable()
        {

        }

        public void Clean()
        {
        }
        public void Spawn()
        {
			party?.OnNetworkSpawn();
		}

        public void UnSpawn()
        {
			party?.OnNetworkUnSpawn();
		}

        public override void OnStartServer()
        {
			// This runs before base.OnStartServer, so the SyncVar already holds the server's local
			// difficulty when clients first receive this object.
			ServerSetStoryLevelDifficulty();
			base.OnStartServer();
			party?.OnStartServer();
		}
		public override void OnStartClient()
		{
			base.OnStartClient();
		}
		public void RefreshPartyAuthority()
        {
			if (party == null)
			{
				return;
			}

			// Each flag records whether a local or remote player already controls that character.
			// Members with a NONE controller do not set a flag.
			bool tetsuoExist = false;
			bool aikoExist = false;
			bool bichikoExist = false;
			bool wilhelmExist = false;
			int playerName = -1;
			int tempC = party.members.Length;

            for (int i = 0; i < tempC; i++)
            {
				playerName = -1;
				switch (party.members[i].controllerType)
				{
					// A local member's GamePlayer also gets local-player authority here, if one
					// with that name exists.
					case PartyMember.ControllerType.LOCAL_PLAYER:
						GamePlayer tempGamePlayerNickname = GamePlayer.FindPlayerByName(party.members[i].playerName);
						if(tempGamePlayerNickname != null)
                        {
							FreeBladesNetworkPlayer.AssignLocalGamePlayerAuthority(SynchronizationType.FromLocalPlayer, tempGamePlayerNickname.gameObject);
						}
						playerName = (int)party.members[i].playerName;
						break;
					case PartyMember.ControllerType.REMOTE_PLAYER:
						playerName = (int)party.members[i].playerName;
						break;
					case PartyMember.ControllerType.NONE:
						break;
					default:
						break;
				}

				// For example, if Aiko is local and Wilhelm is remote, Aiko gets local authority.
				// Tetsuo and Bichiko then fall to server authority below, and Wilhelm is left
				// alone.
				if (playerName >= 0)
				{
					switch ((GamePlayer.PlayerName)playerName)
					{
						case GamePlayer.PlayerName.Tetsuo:
							tetsuoExist = true;
							break;
						case GamePlayer.PlayerName.Aiko:
							aikoExist = true;
							break;
						case GamePlayer.PlayerName.Bichiko:
							bichikoExist = true;
							break;
						case GamePlayer.PlayerName.Wilhelm:
							wilhelmExist = true;
							break;
						default:
							break;
					}
				}
            }

            // Each character no player controls is given server-only authority, as long as its
            // GamePlayer exists.
            if (!tetsuoExist)
            {
				GamePlayer tempGamePlayerNickname = GamePlayer.FindPlayerByName(GamePlayer.PlayerName.Tetsuo);
				if (tempGamePlayerNickname != null)
                {
					FreeBladesNetworkPlayer.AssignServerAuthority(SynchronizationType.FromServerOnly, tempGamePlayerNickname.gameObject);
				}
			}
			if (!aikoExist)
			{
				GamePlayer tempGamePlayerNickname = GamePlayer.FindPlayerByName(GamePlayer.PlayerName.Aiko);
				if (tempGamePlayerNickname != null)
                {
					FreeBladesNetworkPlayer.AssignServerAuthority(SynchronizationType.FromServerOnly, tempGamePlayerNickname.gameObject);
				}
			}
			if (!bichikoExist)
			{
				GamePlayer tempGamePlayerNickname = GamePlayer.FindPlayerByName(GamePlayer.PlayerName.Bichiko);
				if (tempGamePlayerNickname != null)
                {
					FreeBladesNetworkPlayer.AssignServerAuthority(SynchronizationType.FromServerOnly, tempGamePlayerNickname.gameObject);
				}
			}
			if (!wilhelmExist)
			{
				GamePlayer tempGamePlayerNickname = GamePlayer.FindPlayerByName(GamePlayer.PlayerName.Wilhelm);
				if (tempGamePlayerNickname != null)
                {
					FreeBladesNetworkPlayer.AssignServerAuthority(SynchronizationType.FromServerOnly, tempGamePlayerNickname.gameObject);
				}
			}

			Party.UpdateAction(party);
		}

		public override void OnStartLocalPlayer()
		{
			base.OnStartLocalPlayer();
		}
		public override void OnStopClient()
		{
			base.OnStopClient();
			RemoveListeners();
			party?.OnStopClient();
			// This runs after the party's own OnStopClient, so StoryData goes back to the offline
			// difficulty once the session ends.
			ResetStoryLevelDifficulty();
		}

		void AddListeners()
        {
        }
		void RemoveListeners()
        {
        }

		public void AddPartyMemberOnServer(NetworkConnection networkConnection, uint connectionId, int controllerId, int platformType, string platformId, string platformName, byte playerName)
		{
			// Requires SetParty to have run. A slot whose connection, controller, platform type
			// and platform id all match is reused, so adding the same member twice keeps one slot.
			// Otherwise the first slot with a NONE controller is used.
			int foundId = -1;
			int tempC = party.members.Length;
			for (int i = 0; i < tempC; i++)
			{
				if (party.members[i].connectionId == connectionId &&
					party.members[i].controllerId == controllerId &&
					party.members[i].platformType == platformType &&
					party.members[i].platformId == platformId)
				{
					foundId = i;
					break;
				}
			}
			if(foundId < 0)
            {
				for (int i = 0; i < tempC; i++)
				{
					if (party.members[i].controllerType == PartyMember.ControllerType.NONE)
					{
						foundId = i;
						break;
					}
				}
            }
			// If no slot matches and none is free, the member is not added.
			if (foundId < 0)
			{
				return;
			}
			party.AddPartyController(foundId, connectionId, controllerId, platformType, platformId, platformName, (GamePlayer.PlayerName)playerName);
		}

		public void AddPartyController(NetworkPartyController networkPartyController)
        {
		}

		public void RemovePartyController(NetworkPartyController networkPartyController)
        {
		}
        public static void RefreshLocalNetworkPartyController(int id)
        {
			MassPartyManager.GetLocalParty().members[id].IsControllerTypeLocal();
        }

        public void RefreshChangePlayerName(Party party, int id)
        {
            // Only members this machine controls send the rename; remote members' names arrive
            // from their owners.
            if (party.members[id].IsControllerTypeLocal())
            {
				FreeBladesNetworkPlayer.ChangePartyMemberName(SynchronizationType.FromLocalPlayer, id, party.members[id].playerName);
			}
		}

		public static void RefreshNetworkPartyController(int id)
        {
			MassPartyManager.GetLocalParty().members[id].IsControllerTypeNone();
        }

		public void RemovePartyMemberOnServer(byte playerId)
		{
			party?.RemovePlayer(playerId);
		}

		void OnChangeStoryLevelDifficulty(byte onlineStoryLevelDifficultyOld, byte onlineStoryLevelDifficulty)
        {
			// The value is applied only when it actually changed. On the host it also becomes the
			// offline copy, so stopping the client keeps the hosted choice.
			if (onlineStoryLevelDifficultyOld != onlineStoryLevelDifficulty)
			{
				this.onlineStoryLevelDifficulty = onlineStoryLevelDifficulty;
				StoryData.SetStoryLevelDiffculty(onlineStoryLevelDifficulty);
				if (isServer)
				{
					offlineStoryLevelDifficulty = onlineStoryLevelDifficulty;
				}
			}
		}

		void ServerSetStoryLevelDifficulty()
        {
			offlineStoryLevelDifficulty = (byte)StoryData.GetStoryLevelDiffculty();
			onlineStoryLevelDifficulty = offlineStoryLevelDifficulty;
		}

		public void RefreshStoryLevelDiffculty(int storyDifficulty)
        {
			// The change is accepted only on the server or when fully offline (neither server nor
			// client). A pure client's call changes nothing. The cast keeps the low byte, so 258
			// becomes 2.
			if (isServer)
			{
				offlineStoryLevelDifficulty = (byte)storyDifficulty;
				onlineStoryLevelDifficulty = offlineStoryLevelDifficulty;
			}
			else if (!isClient)
			{
				offlineStoryLevelDifficulty = (byte)storyDifficulty;
				onlineStoryLevelDifficulty = offlineStoryLevelDifficulty;
			}
        }

		void ResetStoryLevelDifficulty()
        {
			// The offline value is written into StoryData and also copied into the SyncVar field.
			StoryData.SetStoryLevelDiffculty(offlineStoryLevelDifficulty);
			onlineStoryLevelDifficulty = offlineStoryLevelDifficulty;
		}

	}
}
