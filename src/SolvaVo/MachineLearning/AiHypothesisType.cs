/*
 * AI actions grouped by hundreds: wait, attacks, taunt and moves; Invalid is -1.
 */
using UnityEngine;

namespace SolvaVo.MachineLearning
{
	public enum AiHypothesisType
	{
		Invalid = -1,

		Wait1 = 100,

		Attack1 = 200,
		Attack2 = 201,

		Taunt1 = 300,

		MoveToWaitArea = 400,
		MoveToAttackArea = 410
	}
}
