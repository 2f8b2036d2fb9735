/*
 * Stores a random integer between min and max, drawing without replacement so that, for a fixed
 * range, each value appears once before any repeats. remainingValues is filled with the whole
 * range whenever it is empty, and each draw removes one entry. lastIndex remembers the previous
 * result, so the first draw from a refilled pool differs from the last draw of the pool before it.
 * Ranges with fewer than two possible values skip the pool and go straight to Random.Range.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
	[TooltipAttribute("Sets an Integer Variable to a random value between Min/Max. But new until all are chosen")]
	[ActionCategoryAttribute(HutongGames.PlayMaker.ActionCategory.Math)]
	public class UniqueRandomInt : FsmStateAction
	{
		[RequiredFieldAttribute]
		[TooltipAttribute("Minimum value for the random number.")]
		public FsmInt min;
		[RequiredFieldAttribute]
		[TooltipAttribute("Maximim value for the random number.")]
		public FsmInt max;
		[RequiredFieldAttribute]
		[TooltipAttribute("Store the result in an Integer variable.")]
		[UIHintAttribute(UIHint.Variable)]
		public FsmInt storeResult;
		[TooltipAttribute("Should the Max value be included in the possible results?")]
		public bool inclusiveMax;

		private int randomIndex = 0;
		/// <summary>
		/// Holds the value stored by the previous pooled draw and starts at -1.
		/// </summary>
		private int lastIndex = -1;
		private List<int> remainingValues = new List<int>();

		public override void Reset()
		{
			min = 0;
			max = 100;
			storeResult = null;
			inclusiveMax = false;
		}

		private void InitRandomList(int minValue, int maxValue)
		{
			// The pool is refilled only when it is empty, so values left over from earlier entries
			// are drawn first. Example: bounds 0 and 3 add 0, 1 and 2.
			if (remainingValues.Count <= 0) {
				for (int i = minValue; i < maxValue; ++i) {
					remainingValues.Add(i);
				}
			}
		}

		private int GetUniqueRandomInt(int lastIndex) {
			int indexToPick = 0;
			int pickedValue = 0;
			// Draws again while the pick equals the previous value; the rejected entry stays in
			// the pool for a later draw.
			do {
				indexToPick = Random.Range(0, remainingValues.Count);
				pickedValue = remainingValues[indexToPick];
			} while (pickedValue == lastIndex) ;
			remainingValues.RemoveAt(indexToPick);
			return pickedValue;
		}
		
		public override void OnEnter()
		{
			PickRandom();

			Finish();
		}

		private void PickRandom()
		{
			// The pool is used only when at least two values are possible. Example: min 0 and max
			// 1 with an exclusive max has a single value, so the else branch runs and always
			// stores 0; with inclusiveMax, both 0 and 1 qualify.
			if ((inclusiveMax && max.Value >= min.Value + 1) || (!inclusiveMax && max.Value > min.Value + 1))
			{
				// InitRandomList treats its upper bound as exclusive, so inclusiveMax adds 1 to
				// bring max into the pool.
				InitRandomList(min.Value, inclusiveMax ? max.Value + 1 : max.Value);
				randomIndex = GetUniqueRandomInt(lastIndex);
				lastIndex = randomIndex;
				storeResult.Value = randomIndex;
			}
			else
			{
				// Unity's integer Random.Range excludes its upper bound, hence the +1 when max is
				// inclusive.
				randomIndex = inclusiveMax ? 
					Random.Range(min.Value, max.Value + 1) :
					Random.Range(min.Value, max.Value);
				storeResult.Value = randomIndex;
			}
		}

	}
}
