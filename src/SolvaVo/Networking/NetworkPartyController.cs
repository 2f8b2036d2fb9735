/*
 * Network object for one party slot that carries a member's controller and platform identity as
 * SyncVars. On every start or authority change it registers with the local party's NetworkParty,
 * and it unregisters when the client stops or the object is destroyed. Every hook copies its value
 * and then writes the whole controller into the local party member at index id, firing the member
 * and party update actions. The owner sends changes through RefreshData(PartyMember). A client
 * applies them locally and sends a Command. The server applies them and sends a ClientRpc so every
 * client copies the same values.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.Networking
{
    public class NetworkPartyController : MassDontDestroyOnLoadNetworkBehaviour
    {
        /// <summary>
        /// Set by SetNetworkParty or taken from the local party in the start and authority
        /// callbacks. The stop and destroy paths check it for null.
        /// </summary>
        NetworkParty networkParty;
        [SyncVar(hook = nameof(OnChangeId))]
        public byte id;
        [SyncVar(hook = nameof(OnChangeControllerId))]
        public int controllerId;
        [SyncVar(hook = nameof(OnChangePlatformType))]
        public int platformType;
        [SyncVar(hook = nameof(OnChangePlatformId))]
        public string platformId;
        [SyncVar(hook = nameof(OnChangePlatformName))]
        public string platformName;
        [SyncVar(hook = nameof(OnChangePlayerName))]
        public byte playerName;

		public void SetNetworkParty(NetworkParty networkParty, byte id)
        {
			this.networkParty = networkParty;
			this.id = id;
		}

		public override void OnStartServer()
		{
			base.OnStartServer();
			Party tempParty = MassPartyManager.GetLocalParty();
			networkParty = tempParty.networkParty;
			networkParty.AddPartyController(this);
		}
		public override void OnStartClient()
		{
			base.OnStartClient();
			Party tempParty = MassPartyManager.GetLocalParty();
			networkParty = tempParty.networkParty;
			networkParty.AddPartyController(this);
		}

		public override void OnStartAuthority()
		{
			base.OnStartAuthority();
			Party tempParty = MassPartyManager.GetLocalParty();
			networkParty = tempParty.networkParty;
			networkParty.AddPartyController(this);
		}

		public override void OnStopAuthority()
		{
			base.OnStopAuthority();
			Party tempParty = MassPartyManager.GetLocalParty();
			networkParty = tempParty.networkParty;
			networkParty.AddPartyController(this);
		}

		public override void OnStopClient()
		{
			if (networkParty != null)
			{
				networkParty.RemovePartyController(this);
			}
			base.OnStopClient();
		}

		protected override void OnDestroy()
        {
			if (networkParty != null)
			{
				networkParty.RemovePartyController(this);
			}
			base.OnDestroy();
		}

        public bool IsLocal()
        {
			// True only where this machine holds Mirror authority over the object.
			return hasAuthority;
		}

		/// <summary>
		/// These hooks copy the new value and push it into the local party member
		/// at index id. id must be a valid member index.
		/// </summary>
		void OnChangeId(byte idOld, byte id)
        {
			// The value is copied into the field before RefreshData runs, because RefreshData
			// reads every field, including id as the member index.
			this.id = id;
			RefreshData();
		}

		void OnChangeControllerId(int controllerIdOld, int controllerId)
		{
			this.controllerId = controllerId;
			RefreshData();
		}

		void OnChangePlatformType(int platformTypeOld, int platformType)
		{
			this.platformType = platformType;
			RefreshData();
		}

		void OnChangePlatformId(string platformIdOld, string platformId)
		{
			this.platformId = platformId;
			RefreshData();
		}

		void OnChangePlatformName(string platformNameOld, string platformName)
		{
			this.platformName = platformName;
			RefreshData();
		}

		void OnChangePlayerName(byte playerNameOld, byte playerName)
		{
			this.playerName = playerName;
			RefreshData();
		}

		public string Print()
		{
			// Each field starts on a new line, so the text begins with a newline. id is not
			// included.
			string tempText = "";

			tempText += "\ncontrollerId: " + controllerId;
			tempText += "\nplatformType: " + platformType;
			tempText += "\nplatformId: " + platformId;
			tempText += "\nplatformName: " + platformName;
			tempText += "\nplayerName: " + playerName;
			return tempText;
		}

		void RefreshData()
        {
			Party tempParty = MassPartyManager.GetLocalParty();
			// An id outside the members array throws IndexOutOfRangeException.
			tempParty.members[id].SetFromNetworkController(this);
			PartyMember.UpdateAction(id, tempParty.members[id]);
			Party.UpdateAction(tempParty);
		}

		public void RefreshData(PartyMember partyMember)
        {
			// Only the owner may push changes; on any other machine the call does nothing.
			if (hasAuthority)
            {
				if (isServer)
                {
					RefreshDataOnServer(
						partyMember.controllerId,
						partyMember.platformType,
						partyMember.platformId,
						partyMember.platformName,
						(byte)partyMember.playerName);
				}
				else
				{
					// The client applies the values locally at once and then sends them to the
					// server.
					RefreshData(
						partyMember.controllerId,
						partyMember.platformType,
						partyMember.platformId,
						partyMember.platformName,
						(byte)partyMember.playerName);

					CmdRefreshData(
						partyMember.controllerId,
						partyMember.platformType,
						partyMember.platformId,
						partyMember.platformName,
						(byte)partyMember.playerName);
				}
			}
        }

		[Command]
		public void CmdRefreshData(int controllerId, int platformType, string platformId, string platformName, byte playerName)
		{
			// Runs on the server, which applies the values and then sends them to all clients.
			RefreshDataOnServer(controllerId, platformType, platformId, platformName, playerName);
		}

		[ClientRpc]
		void RpcRefreshData(int controllerId, int platformType, string platformId, string platformName, byte playerName)
		{
			RefreshData(controllerId, platformType, platformId, platformName, playerName);
		}
		void RefreshDataOnServer(int controllerId, int platformType, string platformId, string platformName, byte playerName)
		{
			RefreshData(controllerId, platformType, platformId, platformName, playerName);
			// The server applies the values first and then sends them to every client through the
			// RPC.
			RpcRefreshData(controllerId, platformType, platformId, platformName, playerName);
		}
		void RefreshData(int controllerId, int platformType, string platformId, string platformName, byte playerName)
        {
			this.controllerId = controllerId;
			this.platformType = platformType;
			this.platformId = platformId;
			this.platformName = platformName;
			this.playerName = playerName;
			RefreshData();
		}

    }
}
