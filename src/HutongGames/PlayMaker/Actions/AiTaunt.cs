/*
 * Plays one randomly chosen animation from Taunts as a stagger animation and keeps the state
 * active until that entry's time in Times has elapsed. OnEnter draws a single index and uses it
 * for all three arrays, so Times and Crossfades need at least as many entries as Taunts. OnUpdate
 * then holds the AI in place, counts frame time and advances the controller until the chosen time
 * is reached.
 */
using UnityEngine;
using SolvaVo.FreeBlades;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{

    [ActionCategory("AI")]
    [Tooltip("Odpala losową animację z wybranych. Więc można używać nie tylko dla taunta, ale też dla innych animacji")]
    public class AiTaunt : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Lista nazw animacji do wylosowania.\nPowinna być tej samej wielkości co lista Times")]
        public string[] Taunts;
        
        [Tooltip("Lista czasów staggerów dla poszczególnych animacji.\nPowinna być tej samej wielkości co lista Taunts")]
        public float[] Times;
        
        [Tooltip("Lista crossfadów dla poszczególnych animacji.\nPowinna być tej samej wielkości co lista Taunts")]
        public float[] Crossfades;
        
        [Tooltip("Event: odpala się po wylosowanym czasie z listy Times.")]
        public FsmEvent FinishEvent;

        private int Randomed;
        float timer;
        private AiController AiController;

        public override void Reset()
        {
            this.AiController = null;
            this.Randomed = 0;
            this.FinishEvent = null;
        }

        public override void OnEnter()
        {
            this.AiController = Fsm.GameObject.GetComponent<AiController>();
            // Integer Random.Range excludes its upper bound, so the index lies between 0 and
            // Taunts.Length - 1; for example, three taunts give 0, 1 or 2.
            this.Randomed = Random.Range(0, Taunts.Length);
            FreeBladesNetworkPlayer.NetworkAiControllerPlayStaggerAnimation(
                SynchronizationType.FromServerOnly,
                this.AiController,
                Taunts[Randomed],
                Times[Randomed],
                Crossfades[Randomed]);
            this.timer = 0;
        }
    
        public override void OnUpdate()
        {
            this.timer += Time.deltaTime;
            // Called every frame so the character stays in place for the whole animation.
            this.AiController.StopWalking();
        
            // Finish
            if (this.timer >= this.Times[Randomed])
            {
                Finish();
                if (this.FinishEvent != null)
                {
                    Fsm.Event(this.FinishEvent);
                }
                return; // Ważne, żeby nie było dalej, bo inaczej crashuje ten action
            }

            // Run on animation update
            if (this.AiController != null) { 
                // The controller is advanced by hand with the frame's delta for as long as this
                // action holds the state.
                this.AiController.Run(Time.deltaTime);
            }
        }
    }
}
