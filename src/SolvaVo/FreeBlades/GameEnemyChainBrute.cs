/*
 * Enemy type that adds nothing to GameEnemy and inherits all of its behaviour.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class GameEnemyChainBrute : GameEnemy
	{
	}
}
