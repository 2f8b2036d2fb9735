/*
 * Character states from Any (0) to Unknown (6), numbered consecutively.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public enum GroupStyleCharacterState
	{
		Any = 0,
		Air = 1,
		AirKnockdown = 2,
		Knockdown = 3,
		NearDeath = 4,
		Death = 5,
		Unknown = 6
	}
}
