/*
 * Drives a single AI attack from a PlayMaker state. OnEnter asks the owner's AiController to start
 * the attack with the configured options, and fires FailedEvent and finishes if the controller is
 * absent or refuses. While the attack runs, each update first checks whether a combo window or the
 * attack's end should leave the state, then advances the controller by the frame time.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("AI")]
    [Tooltip("Wykonuje jeden atak z AttackConfig z anticipation.")]
    public class AiAttack : FsmStateAction
	{
		public override void Reset()
        {
            this.AttackId = 0;
            this.Anticipation = (FsmFloat)0f;
            this.Stand = (FsmBool)true;
            this.Move = (FsmBool)true;
            this.Run = (FsmBool)true;
            this.Guard = (FsmBool)false;
            this.Air = (FsmBool)false;
            this.ParryFinisher = 0;
            this.FinishedEvent = null;
            this.FailedEvent = null;
            this.StartNextComboHitEvent = null;
            this.StartNewComboEvent = null;
        }

        /// <summary>
        /// Sends the event only when it is set, so optional events left null are simply skipped.
        /// </summary>
        private void StartFsm(FsmEvent _event)
        {
            if (_event != null)
            {
                this.Fsm.Event(_event);
            }
        }

        public override void OnEnter()
        {
            this.AiController = base.Fsm.GameObject.GetComponent<AiController>();
            if (this.AiController != null)
            {
                // A false result means the attack could not begin, so the state leaves through
                // FailedEvent instead of staying active to be updated.
                if (!this.AiController.StartAttack(this.AttackId.Value, this.Anticipation.Value, this.Stand.Value, this.Move.Value, this.Run.Value, this.Guard.Value, this.Air.Value, ParryFinisher.Value))
                {
                    this.StartFsm(this.FailedEvent);
                    this.Finish();
                }
            }
            else
            {
                this.StartFsm(this.FailedEvent);
                this.Finish();
            }
        }
        
        /// <summary>
        /// Checks run in priority order: a next-combo-hit window wins over a new-combo window, and
        /// the attack's end is reported only when neither of those fires; an unset combo event
        /// skips its check entirely.
        /// </summary>
        private void CheckComboProgress()
        { 
            if (StartNextComboHitEvent != null && this.AiController.CanStartNextComboHit())
            {
                this.StartFsm(StartNextComboHitEvent);
                this.Finish();
            }
            else if (StartNewComboEvent != null && this.AiController.CanStartNewCombo())
            {
                this.StartFsm(StartNewComboEvent);
                this.Finish();
            }
            else if (!this.AiController.IsAttackActive())
            {
                this.StartFsm(this.FinishedEvent);
                this.Finish();
            }
        }

        public override void OnUpdate()
        {
            // Exit conditions are tested against the controller state left by the previous frame,
            // before Run advances it by this frame's delta.
            this.CheckComboProgress();
			float deltaTime = Time.deltaTime;
			this.AiController.Run(deltaTime);
        }

        [Tooltip("numer ataku z AttackConfig")]
        public FsmInt AttackId;
        
		[Tooltip("czas trwania Anticipation dla ataku")]
		public FsmFloat Anticipation;
		
		[Tooltip("Stand: parametr kiedy można zacząć atak (to samo znaczenie co w ComboConfig)")]
		public FsmBool Stand;
		
		[Tooltip("Move: parametr kiedy można zacząć atak (to samo znaczenie co w ComboConfig)")]
		public FsmBool Move;
		
		[Tooltip("Run: parametr kiedy można zacząć atak (to samo znaczenie co w ComboConfig)")]
		public FsmBool Run;

		[Tooltip("Guard: parametr kiedy można zacząć atak (to samo znaczenie co w ComboConfig)")]
		public FsmBool Guard;

		[Tooltip("ParryFinisher: parametr kiedy można zacząć atak (to samo znaczenie co w ComboConfig)")]
		public FsmInt ParryFinisher;
		
		[Tooltip("Air: parametr kiedy można zacząć atak (to samo znaczenie co w ComboConfig)")]
		public FsmBool Air;

		[RequiredField]
		[Tooltip("odpala się gdy atak zostaje ukończony,\nw dowolny sposób, też np. po jego przerwaniu")]
		public FsmEvent FinishedEvent;
		
		[RequiredField]
		[Tooltip("odpala się gdy nie można zacząć ataku")]
		public FsmEvent FailedEvent;
		
        [Tooltip("odpala się w czasie ataku gdy można odpalić NextComboHit.\nPrzydatne jak chce się zrobić płynne combo.")]
        public FsmEvent StartNextComboHitEvent;
        
        [Tooltip("odpala się w czasie ataku gdy można odpalić NewCombo.\nPrzydatne jak chce się zrobić płynne combo.")]
        public FsmEvent StartNewComboEvent;
        
        /// <summary>
        /// Fetched in OnEnter; OnUpdate uses it without a null check, relying on OnEnter having
        /// finished the action when the component is missing.
        /// </summary>
        private AiController AiController;
	}
}
