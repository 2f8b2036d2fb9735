/*
 * After a delay counted in physics steps, asks the owner's character to spawn the projectile
 * configured for attack AttackId, then routes the outcome to SuccessEvent or FailedEvent.
 * OnPreprocess enables fixed-update callbacks. OnEnter caches the AiController and zeroes the
 * timer, and OnFixedUpdate advances the timer until CheckSpawnProjectile fires once and finishes.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("AI")]
    [Tooltip("Spawnuje projectile z ataku z AttackConfig.")]
    public class AiSpawnAttackProjectile : FsmStateAction
    {
        [Tooltip("numer ataku z AttackConfig w którym jest config projectile")]
        public FsmInt AttackId;
        
        [Tooltip("Po tym czasie odpal projectile")]
        public FsmFloat AttackTime;
        
        [Tooltip("odpala się gdy projectile success")]
        public FsmEvent SuccessEvent;

        [Tooltip("odpala się gdy nie można odpalić projectile")]
        public FsmEvent FailedEvent;

        private AiController AiController;
        private float timer;

        public override void Reset()
        {
            AttackId = 0;
            SuccessEvent = null;
            FailedEvent = null;
        }

        void StartFsm(FsmEvent _event)
        {
            if (_event != null)
            {
                Fsm.Event(_event);
            }
        }

        public override void OnPreprocess()
        {
            // Without this flag the FSM does not call OnFixedUpdate, and the timer would never
            // advance past zero.
            Fsm.HandleFixedUpdate = true;
        }

        public override void OnEnter()
        {
            AiController = Fsm.GameObject.GetComponent<AiController>();
            timer = 0;
            // Checking on entry lets an AttackTime of zero or less spawn in the same frame, before
            // any fixed step.
            CheckSpawnProjectile();
        }
        
        public override void OnFixedUpdate()
        {
            // Example: AttackTime 0.5 with a fixed step of 0.02 fires after about 25 steps.
            timer += Time.fixedDeltaTime;
            CheckSpawnProjectile();
        }

        void CheckSpawnProjectile()
        {
            if (timer < AttackTime.Value) {
                return;
            }
            
            // A missing controller, a missing player or a refused spawn all end in FailedEvent.
            if (AiController != null) {
                GameCharacter player = AiController.GetPlayer();
                if (player != null) {
                    if (player.SpawnAttackProjectile(AttackId.Value)) {
                        StartFsm(SuccessEvent);
                    } else {
                        StartFsm(FailedEvent);
                    }
                } else {
                    StartFsm(FailedEvent);
                }
            } else {
                StartFsm(FailedEvent);
            }
            // Finish runs after every outcome, so each entry into the state spawns at most one
            // projectile.
            Finish();
        }
    }
}
