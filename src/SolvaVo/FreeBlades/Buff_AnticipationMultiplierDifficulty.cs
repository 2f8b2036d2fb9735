/*
 * Scales the enemy anticipation multiplier by a factor chosen by difficulty. The four float slots
 * hold one factor each, and StoryData's level difficulty is used directly as the index.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades {
	public class Buff_AnticipationMultiplierDifficulty : BuffRun {
		public const int ID = 172;
		
		public const int difficulty0FloatParameter = 0;
		public const int difficulty1FloatParameter = 1;
		public const int difficulty2FloatParameter = 2;
		public const int difficulty3FloatParameter = 3;

		public override int floatArrayLength {
			get {
				return 4;
			}
		}

		internal override int FloatParameterType() {
			return FieldParameter.EnemyAnticipationMultiplier;
		}
		public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target, IBuffTarget owner) {
			if(parameterType == FieldParameter.EnemyAnticipationMultiplier) {
				int diff = StoryData.GetLevelDiffculty();
				// Difficulty must be 0 to 3 to fit the four slots. For example, difficulty 2 with
				// startValue 1.5 and f[2] = 0.8 returns 1.2.
				return startValue * buff.f[diff];
			}
			return startValue;
		}
	}
}
