/*
 * Compares an integer counter against a list of values, sends the event paired with the first
 * match, and adds 1 to the counter. compareTo and sendEvent form one compound array in the editor,
 * so index i of one pairs with index i of the other. A counter with no matching value sends
 * failedEvent instead.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategoryAttribute(HutongGames.PlayMaker.ActionCategory.Variable)]
	[TooltipAttribute("Sprawdza counter a po nim robi switcha pomiędzy wartościami, a potem dodaje 1 do wartości")]
    public class FsmCounterSwitch : FsmStateAction
    {
        [RequiredFieldAttribute]
        [UIHintAttribute(UIHint.Variable)]
        public FsmInt counterVariable;

        [CompoundArray("Int Switches", "Compare Counter", "Send Event")]
        public FsmInt[] compareTo;
        [RequiredFieldAttribute]
        public FsmEvent[] sendEvent;
        [RequiredFieldAttribute]
        [TooltipAttribute("Odpala jak counter nie trafił w żadną wartość")]
        public FsmEvent failedEvent;


        public override void Reset()
        {
            this.counterVariable = null;
            this.compareTo = new FsmInt[1];
            this.sendEvent = new FsmEvent[1];
        }

        public override void OnEnter()
        {
            this.DoCounterSwitch();
            this.Finish();
        }
        private void DoCounterSwitch()
		{
            // An unbound counter sends failedEvent and is not incremented.
            if (this.counterVariable.IsNone == true)
            {
                this.Fsm.Event(this.failedEvent);
            }
            else
            {
                for (int i = 0; i < this.compareTo.Length; i++)
                {
                    // The counter is compared before it is incremented. Example: counter 2 and
                    // compareTo [0, 2, 2] match at index 1, the counter becomes 3 and sendEvent[1]
                    // is sent; the later duplicate is never reached.
                    if (this.counterVariable.Value == this.compareTo[i].Value)
                    {
                        this.counterVariable.Value = this.counterVariable.Value + 1;
                        this.Fsm.Event(this.sendEvent[i]);
                        return;
                    }
                }
                // The increment also happens on a miss, so an unmatched counter keeps rising by 1
                // on each entry.
                this.counterVariable.Value = this.counterVariable.Value + 1;
                this.Fsm.Event(this.failedEvent);
            }
		}
    }
}
