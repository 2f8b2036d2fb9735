/*
 * Hitbox owner and initializer that says whether it counts as an enemy.
 */
using Mirror;
using SolvaVo.Networking;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public interface IInitializedFaction : IWeaponHitboxOwner, IInitializer
	{
		bool IsEnemyCounted();
	}
}
