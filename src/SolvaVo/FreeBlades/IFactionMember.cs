/*
 * Faction member that reports its PlayerMood faction and whether another member is an enemy.
 */
using SolvaVo.Networking;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public interface IFactionMember : IBuffTarget, INetworkChildBehaviour
	{
		bool IsEnemy(IFactionMember _factionMember);
		GameCharacter.PlayerMood Faction();
	}
}
