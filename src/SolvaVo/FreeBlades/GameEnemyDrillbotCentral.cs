/*
 * Armor part that stores its owner on reset and reports active and alive exactly as the owning
 * drillbot does.
 */
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class GameEnemyDrillbotCentral : GameCharacterPart<GameEnemyDrillbot>
	{
		public void ResetPart(GameEnemyDrillbot Owner)
		{
			SetOwner(Owner);
		}

		public override bool IsActive()
		{
			return Owner.IsActive();
		}

		public override bool IsAlive()
		{
			return Owner.IsAlive();
		}
	}
}
