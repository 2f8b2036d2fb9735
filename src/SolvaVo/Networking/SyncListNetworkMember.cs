/*
 * A plain serializable record of one member's controller, platform identity, character and skin
 * id, plus a Mirror SyncList type that can replicate a list of these records.
 */
using Mirror;
using System;
using UnityEngine;



namespace SolvaVo.Networking
{
	[Serializable]
	public struct NetworkPartyMember
	{
		public int controllerId;
		public int platformType;
		public string platformId;
		public string platformName;
		public byte playerName;
		public int playerSkinId;

		public string Print()
		{
			string tempText = "";

			tempText += "\ncontrollerId: " + controllerId;
			tempText += "\nplatformType: " + platformType;
			tempText += "\nplatformId: " + platformId;
			tempText += "\nplatformName: " + platformName;
			tempText += "\nplayerName: " + playerName;
			tempText += "\nplayerSkinId: " + playerSkinId;
			return tempText;
		}
	}

	/// <summary>
	/// Mirror SyncList that copies adds, removals and changes to its entries from the server to
	/// clients.
	/// </summary>
	public class SyncListNetworkPartyMember : SyncList<NetworkPartyMember>
    {
	}
}
