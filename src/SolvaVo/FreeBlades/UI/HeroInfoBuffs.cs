/*
 * Shows the character's active buffs as a column of HeroInfoBuffLine rows. DoOnEnable clears every
 * row, subscribes to the character's buff updates and seeds rows from the cached buffs. Each buff
 * event for one of five types is routed to UpdateBuffUseCount, which puts the use count into that
 * type's row or into the first free row. Update then ticks every row with unscaled time and moves
 * later rows up into empty slots, so filled rows stay packed at the top.
 */
using System;
using System.Linq;
using UnityEngine;


namespace SolvaVo.FreeBlades.UI
{
	public class HeroInfoBuffs : MonoBehaviour
	{
		private void ResetData()
		{
			int i = 0;
			int lineCount = this.buffLines.Length;
			while (i < lineCount)
			{
				this.buffLines[i].ResetData();
				i++;
			}
		}

		private void OnEnable()
		{
		}

		/// <summary>
		/// A missing character leaves the rows cleared and subscribes to nothing, so OnDisable's
		/// matching check also skips unregistering. Only types whose cached element is non-null are
		/// seeded, with immediate set to true.
		/// </summary>
		public void DoOnEnable()
		{
			this.ResetData();
			GameCharacter gameCharacter = this.gameCharacterMainHud.GameCharacter;
			if (!gameCharacter)
			{
				return;
			}
			BuffComponent buffComponent = gameCharacter.buffComponent;
			buffComponent.RegisterActionUpdateBuff(new Action<BuffElement>(this.ActionUpdateBuff));
			BuffElement buffCached = buffComponent.GetBuffCached(72);
			if (buffCached != null)
			{
				this.UpdateElectrifiedWeaponUseCount(buffCached, true);
			}
			BuffElement buffCached2 = buffComponent.GetBuffCached(87);
			if (buffCached2 != null)
			{
				this.UpdateEvadeGrenadeUseCount(buffCached2, true);
			}
			BuffElement buffCached3 = buffComponent.GetBuffCached(74);
			if (buffCached3 != null)
			{
				this.UpdateFortifyUseCount(buffCached3, true);
			}
			BuffElement buffCached4 = buffComponent.GetBuffCached(76);
			if (buffCached4 != null)
			{
				this.UpdateHasteUseCount(buffCached4, true);
			}
			BuffElement buffCached5 = buffComponent.GetBuffCached(78);
			if (buffCached5 != null)
			{
				this.UpdateOverchargeUseCount(buffCached5, true);
			}
		}

		private void OnDisable()
		{
			GameCharacter gameCharacter = this.gameCharacterMainHud.GameCharacter;
			if (!gameCharacter)
			{
				return;
			}
			gameCharacter.buffComponent.UnregisterActionUpdateBuff(new Action<BuffElement>(this.ActionUpdateBuff));
		}

		/// <summary>
		/// Types 73, 75, 77 and any unlisted type fall through without touching the rows; only 72,
		/// 87, 74, 76 and 78 reach an updater, with immediate false.
		/// </summary>
		private void ActionUpdateBuff(BuffElement buffElement)
		{
			switch (buffElement.type)
			{
			case 72:
				this.UpdateElectrifiedWeaponUseCount(buffElement, false);
				return;
			case 87:
				this.UpdateEvadeGrenadeUseCount(buffElement, false);
				return;
			case 73:
			case 75:
			case 77:
				break;
			case 74:
				this.UpdateFortifyUseCount(buffElement, false);
				return;
			case 76:
				this.UpdateHasteUseCount(buffElement, false);
				return;
			case 78:
				this.UpdateOverchargeUseCount(buffElement, false);
				break;
			default:
				return;
			}
		}

		/// <summary>
		/// Each updater reads a different slot of the element's i array (3 here, 1 for evade
		/// grenade, 0 for the rest) and pairs it with its own config and row type.
		/// </summary>
		private void UpdateElectrifiedWeaponUseCount(BuffElement buffElement, bool immediate)
		{
			this.UpdateBuffUseCount(buffElement.i[3], this.electrifiedWeaponConfig, HeroInfoBuffLine.BuffType.ElectrifiedWeapon, immediate);
		}

		private void UpdateEvadeGrenadeUseCount(BuffElement buffElement, bool immediate)
		{
			this.UpdateBuffUseCount(buffElement.i[1], this.evadeGrenadeConfig, HeroInfoBuffLine.BuffType.EvadeGrenade, immediate);
		}

		private void UpdateFortifyUseCount(BuffElement buffElement, bool immediate)
		{
			this.UpdateBuffUseCount(buffElement.i[0], this.fortifyConfig, HeroInfoBuffLine.BuffType.Fortify, immediate);
		}

		private void UpdateHasteUseCount(BuffElement buffElement, bool immediate)
		{
			this.UpdateBuffUseCount(buffElement.i[0], this.hasteConfig, HeroInfoBuffLine.BuffType.Haste, immediate);
		}

		private void UpdateOverchargeUseCount(BuffElement buffElement, bool immediate)
		{
			this.UpdateBuffUseCount(buffElement.i[0], this.overchargeConfig, HeroInfoBuffLine.BuffType.Overcharge, immediate);
		}

		/// <summary>
		/// Row choice: a row already holding this type wins and ends the scan, otherwise the first
		/// None row is used. For rows [Haste, None, Fortify], Fortify goes to row 2 and Overcharge
		/// to row 1. With no match and no free row the update is dropped.
		/// </summary>
		private void UpdateBuffUseCount(int useCount, HeroInfoBuffs.BuffConfig buffConfig, HeroInfoBuffLine.BuffType buffType, bool immediate)
		{
			int lineIndex = -1;
			int i = 0;
			int lineCount = this.buffLines.Length;
			while (i < lineCount)
			{
				if (this.buffLines[i].buffType == buffType)
				{
					lineIndex = i;
					break;
				}
				if (lineIndex < 0 && this.buffLines[i].buffType == HeroInfoBuffLine.BuffType.None)
				{
					lineIndex = i;
				}
				i++;
			}
			if (lineIndex < 0)
			{
				return;
			}
			// Counts of -100 or lower become 1000, and other negatives become 0; for example -150
			// gives 1000 and -5 gives 0.
			useCount = ((useCount <= -100) ? 1000 : useCount);
			if (useCount < 0)
			{
				useCount = 0;
			}
			this.buffLines[lineIndex].AddBuffUpdateUseCount(buffConfig, buffType, useCount, immediate);
			if (this.gameCharacterMainHud != null)
			{
				// The achievement receives the number of non-None rows, counted after this row was
				// filled.
				AchievementsManager.UnlockAchievementSuperVegetableMan(this.buffLines.Where((HeroInfoBuffLine x) => x.buffType != HeroInfoBuffLine.BuffType.None).Count<HeroInfoBuffLine>(), this.gameCharacterMainHud.GameCharacter);
			}
		}

		private void Update()
		{
			float unscaledDeltaTime = Time.unscaledDeltaTime;
			int lineCount = this.buffLines.Length;
			for (int i = 0; i < lineCount; i++)
			{
				this.buffLines[i].DoUpdate(unscaledDeltaTime);
			}
			// For each empty slot j, only the first non-empty row after it is considered. It is
			// copied into j only if it reports CanChangeLine; otherwise the search for that slot
			// stops.
			for (int j = 0; j < lineCount - 1; j++)
			{
				if (this.buffLines[j].buffType == HeroInfoBuffLine.BuffType.None)
				{
					int k = j + 1;
					while (k < lineCount)
					{
						if (this.buffLines[k].buffType != HeroInfoBuffLine.BuffType.None)
						{
							if (!this.buffLines[k].CanChangeLine())
							{
								break;
							}
							this.buffLines[j].CopyLine(this.buffLines[k]);
							break;
						}
						else
						{
							k++;
						}
					}
				}
			}
		}

        [Serializable]
        public class BuffConfig
        {
            /// <summary>
            /// Rounds up to whole stacks and then caps the result. With countPerStack 3, a count of
            /// 7 gives 2 with remainder 1, so 3 stacks; with maxStackSize 2 it returns 2.
            /// countPerStack is a divisor and must not be zero.
            /// </summary>
            public int GetStackCount(int useCount, int maxStackSize)
            {
                int stackCount = useCount / this.countPerStack;
                if (useCount % this.countPerStack != 0)
                {
                    stackCount++;
                }
                if (stackCount > maxStackSize)
                {
                    stackCount = maxStackSize;
                }
                return stackCount;
            }

            /// <summary>
            /// Fill fraction of the top, partly used stack: 7 with countPerStack 3 leaves 1, so
            /// about 0.33. An exact multiple such as 6 returns 1, meaning a full stack.
            /// </summary>
            public float GetStackPercent(int useCount, int maxStackSize)
            {
                int remainder = useCount % this.countPerStack;
                if (remainder > 0)
                {
                    return (float)remainder / (float)this.countPerStack;
                }
                return 1f;
            }
            [Tooltip("Ilośc buffów (np. granatów) na jednego stacka")]
            public int countPerStack = 3;

            [Tooltip("Kolor dla tyłu stacka")]
            public Color backColor;

            [Tooltip("Kolor dla przodu stacka")]
            public Color frontColor;
        }
        [SerializeField]
		private GameCharacterMainHud gameCharacterMainHud;

		[SerializeField]
		private HeroInfoBuffLine[] buffLines;


		[SerializeField]
		private HeroInfoBuffs.BuffConfig electrifiedWeaponConfig;

		[SerializeField]
		private HeroInfoBuffs.BuffConfig evadeGrenadeConfig;

		[SerializeField]
		private HeroInfoBuffs.BuffConfig fortifyConfig;

		[SerializeField]
		private HeroInfoBuffs.BuffConfig hasteConfig;

		[SerializeField]
		private HeroInfoBuffs.BuffConfig overchargeConfig;
	}
}
