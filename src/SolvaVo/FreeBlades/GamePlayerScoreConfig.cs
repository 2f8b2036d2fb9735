/*
 * Holds the tunable numbers for player scoring as an asset made from the editor menu. These cover
 * combo gains per action type, combo score tiers, rage limits, bark settings, and per-category and
 * per-style tables. All three combo lookups use the same rule to pick a tier from comboScore.
 */
using UnityEngine;
using System;

namespace SolvaVo.FreeBlades
{
	[CreateAssetMenu(menuName = "Gameplay/Score/GamePlayerScoreConfig")]
	public class GamePlayerScoreConfig : ScriptableObject
	{
		[Tooltip("Czas trwania combo od jego początku")]
		public float comboTimerMax = 3.0f;

		[Tooltip("Zwiększenie licznika combo po każdym hit")]
		public int comboPerHit = 1;
		
		[Tooltip("Zwiększenie licznika combo po każdym parry")]
		public int comboPerParry = 2;

		[Tooltip("Zwiększenie licznika combo po każdym provocation")]
		public int comboPerProvocation = 2;

		[Tooltip("Zwiększenie licznika combo po każdym guardhit (0 bo tylko przedłużenie czasu)")]
		public int comboPerGuardHit = 0;

		[Tooltip("Zwiększenie licznika combo po każdym evade (0 bo tylko przedłużenie czasu)")]
		public int comboPerEvade = 0;

		[Tooltip("Score dla combo, dla combo większego lub równego niż comboCounter score ma multimplier dany")]
		public ComboScore[] comboScore;

		[Tooltip("Mnożnik score dla combo countera")] 
		public float scorePerComboCounter = 1.0f;
		
		[Tooltip("Mnożnik score dla prowokacji/taunta")]
		public float provocationScoreMultiplier = 2.0f;
		
		[Tooltip("czas - Zabicie fastKillCount przeciwników poniżej czasu fastKillTime")]
		public float fastKillTime;
		[Tooltip("ilość - Zabicie fastKillCount przeciwników poniżej czasu fastKillTime")]
		public int fastKillCount;
		[Tooltip("bark - Zabicie fastKillCount przeciwników poniżej czasu fastKillTime")]
		public BarkConfig fastKillBark;

		[Tooltip("ilość - Zabicie finisherKillCount przeciwników jednym finisherem")]
		public int finisherKillCount;
		[Tooltip("bark - Zabicie finisherKillCount przeciwników jednym finisherem")]
		public BarkConfig finisherKillBark;

		[Tooltip("bark - Gracz za pomocą dasha uniknął ataku")]
		public BarkConfig evadeAttackBark;

		[Tooltip("bark - Gracz zabił przeciwnika")]
		public BarkConfig killEnemyBark;

		[Tooltip("bark - Gracz odbił pocisk przeciwnika")]
		public BarkConfig parryProjectileBark;
		
		[Tooltip("bark - Gracz zmienił postać na inną w trakcie walki")]
		public BarkConfig switchCharacterInFightBark;

		[Tooltip("Rage value max")] 
		public float rageMax = 100.0f;
		
		[Tooltip("Mnożnik rage dla zadawania damage")] 
		public float ragePerDamageMultiplier = 1.0f;
		[Tooltip("Mnożnik rage dla dostawania damage")] 
		public float ragePerDamageTakenMultiplier = 1.0f;
		[Tooltip("Po tylu sekundach rage zacznie się zerować jak będzie brak zadanego damage")] 
		public float rageDecreaseStartTime = 5.0f;
		[Tooltip("W tyle sekund rage się wyzeruje")] 
		public float rageDecreaseTime = 3.0f;

		public CategoryConfig[] categoryConfig;

		public StyleConfig[] styleConfig;

		[Serializable]
		public class BarkConfig
		{
			public string id;
			public TalkPriority priority;
			/// <summary>
			/// Limits the inspector value of probability to between 0 and 100.
			/// </summary>
			[Range(0, 100f)]
			public float probability = 100;
		}

		/// <summary>
		/// One tier of the combo table; the lookups below match its entries against the combo
		/// counter.
		/// </summary>
		[Serializable]
		public class ComboScore
		{
			public int comboCounter;
			public float multiplier;
			public BarkConfig comboBark;
		}


		[Serializable]
		public class CategoryConfig
		{
			[Tooltip("punkty za event z danej kategorii")]
			public int point;

			[Tooltip("maksyalna ilość punktów w kategorii")]
			public int maxPoints;
		}


		[Serializable]
		public class StyleConfig
		{	
			[Tooltip("punkty potrzebne do przeskoczenia do kolejnej kategorii stylu")]
			public float levelUpPoints;
			[Tooltip("mnożnik punktów stylu dla danych kategorii")]
			public float multiplier;
		}


		/// <summary>
		/// Returns the index of the reached combo tier, or -1 below every threshold. The scan
		/// starts from the last entry and stops at the first one whose comboCounter the counter
		/// reaches, so with entries in ascending order this is the highest tier reached. Example
		/// with thresholds 5, 10 and 20: a counter of 12 fails 20, passes 10 and returns 1, while a
		/// counter of 3 returns -1.
		/// </summary>
		public int GetComboCounterId(int comboCounter)
		{

			for (int i = comboScore.Length - 1; i >= 0; i--)
			{
				if (comboCounter >= comboScore[i].comboCounter)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Uses the same scan as GetComboCounterId; below every threshold the multiplier is 1,
		/// which leaves the score unchanged. With thresholds 5, 10 and 20, a counter of 25 takes
		/// the multiplier of the threshold-20 entry.
		/// </summary>
		public float GetComboScoreMultiplier(int comboCounter)
		{
			for(int i = comboScore.Length -1; i >=0; i --)
			{
				if (comboCounter >= comboScore[i].comboCounter)
				{
					return comboScore[i].multiplier;
				}
			}
			return 1;
		}

		/// <summary>
		/// Uses the same scan again; below every threshold there is no bark and null is returned,
		/// so callers must handle null.
		/// </summary>
		public BarkConfig GetComboBark(int comboCounter)
		{
			for (int i = comboScore.Length - 1; i >= 0; i--)
			{
				if (comboCounter >= comboScore[i].comboCounter)
				{
					return comboScore[i].comboBark;
				}
			}
			return null;
		}

	}


}
