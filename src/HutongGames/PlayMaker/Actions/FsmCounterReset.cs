/*
 * Sets every bound integer variable in counterVariables to 0 and finishes in the same frame.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategoryAttribute(ActionCategory.Variable)]
	[TooltipAttribute("Resetuje wszystkie countery z listy do 0")]
    public class FsmCounterReset : FsmStateAction
    {
        [RequiredFieldAttribute]
        [UIHintAttribute(UIHint.Variable)]
        public FsmInt[] counterVariables;

        public override void Reset()
        {
            this.counterVariables = null;    
        }

        public override void OnEnter()
        {
            this.DoCounterReset();
            Finish();
        }

        private void DoCounterReset()
		{
			// A null list does nothing, and an empty list leaves nothing to reset.
			if (counterVariables == null)
			{
				return;
			}
            for(int i = 0; i < counterVariables.Length; i++)
            {
                // Entries marked None are not tied to an FSM variable and are skipped.
                if(counterVariables[i].IsNone != true)
                { 
                    counterVariables[i].Value = 0;
                }
            }
		}
    }
}
