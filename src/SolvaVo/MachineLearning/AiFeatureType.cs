/*
 * AI input features grouped by thousands: availability flags below 1000, enemy distance axes at
 * 1000 to 1002, and enemy states from 2000 in steps of ten.
 */
using UnityEngine;

namespace SolvaVo.MachineLearning
{
	public enum AiFeatureType
	{
		Invalid = -1,

		EnemyIsAvailable = 10,
		EnemyIsAttackAreaAvailable = 20,
		EnemyIsWaitAreaAvailable = 30,

		EnemyDistanceX = 1000,
		EnemyDistanceY = 1001,
		EnemyDistanceZ = 1002,

		EnemyStateKnockdownGetUp = 2000,
		EnemyStateKnockdown = 2010,
		EnemyStateGuardBreak = 2020,
		EnemyStateAttacking = 2030,
		EnemyStateGuarding = 2040,
		EnemyStateParryStandard = 2050,
		EnemyStateParryFinisher = 2060,
		EnemyStateParryStandardStagger = 2070,
		EnemyStateParryFinisherStagger = 2080
	}
}
