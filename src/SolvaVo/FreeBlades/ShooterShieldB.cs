/*
 * A shield that, when its HP runs out, refills and switches off for disabledTime seconds, then
 * comes back on if its owner is alive. While it is off, it plays charge effects at a pivot on the
 * owner. These start chargeStartTime into the downtime and repeat at a gap that moves from
 * chargeIdleStartTime to chargeIdleEndTime. DisableShield and DestroyShield switch it off on
 * demand, the latter with the disable effect, and both restart the downtime when the shield is
 * already off.
 */
using SFX;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class ShooterShieldB : ShooterShield
    {
        public float disabledTime = 1f;

        [Header("Shield Charge")]
        [Tooltip("czas po jakim zaczyna pojawiać się charge")]
        public float chargeStartTime = 0.5f;
        [Tooltip("ile będzie trwała przerwa między odpalaniem fxów na starcie charge")]
        public float chargeIdleStartTime = 0.1f;
        [Tooltip("ile będzie trwała przerwa między odpalaniem fxów na końcu charge")]
        public float chargeIdleEndTime;
        [Tooltip("Id dla FX Charge")]
        public int chargeFxId = 0;
        [Tooltip("Pivot dla FX Charge")]
        public int chargeFxPivot = 0;

        public GameObject disableFx = null;

        private float chargeTimer = 0;

        public override void InitBuffs()
        {
            base.InitBuffs();
        }

        protected override void DoUpdateStateEnabled(float _time)
        {
            UpdateShieldLansalix();
            AttackEnemy(_time);

            // Set on every enabled frame, so the owner ignores hits while the shield is up.
            Owner.IgnoreTakeHit = true;

            if (!IsAlive())
            {
                SetHp(MaxHP, HpChangeTypes.Reset);
                StartState(Shield.State.DISABLED);
                ShowDisableFx();
            }
            else if (!Owner.IsAlive())
            {
                StartState(Shield.State.DYING);
            }

            // Runs even on a frame that has just switched to DISABLED or DYING.
            RecoverHP(_time);
        }

        public override void DisableShield()
        {
            if (state == State.ENABLED)
            {
                StartState(Shield.State.DISABLED);
            }
            else if (state == Shield.State.DISABLED)
            {
                timer = 0;
            }
        }

        public override void DestroyShield()
        {
            if (state == State.ENABLED)
            {
                StartState(Shield.State.DISABLED);
                ShowDisableFx();
            }
            else if (state == Shield.State.DISABLED)
            {
                timer = 0;
            }
        }

        protected override void DoStartStateDisabled()
        {
            base.DoStartStateDisabled();
            // Zero makes the first charge effect fire on the first frame inside the charge window.
            chargeTimer = 0;
        }

        protected override void DoUpdateStateDisabled(float _time)
        {
            timer += _time;

            UpdateCharge(_time);

            // A dead owner keeps the shield disabled however long the timer runs.
            if ((timer >= disabledTime) && Owner.IsAlive())
            {
                StartState(Shield.State.ENABLED);
            }
        }

        public void ShowDisableFx()
        {
            if (disableFx == null) {
                return;
            }

            // Uses no synchronization offline and all clients otherwise.
            FreeBladesNetworkPlayer.ActivateGameObjectSynchronized(IsOffline() ? SynchronizationType.None : SynchronizationType.AllClients, disableFx, true);
        }

        void UpdateCharge(float _time)
        {
            // lerp is the progress through the charge window. With the defaults 0.5 and 1, timer
            // 0.75 gives 0.5, so with gaps of 0.1 and 0 the next gap is 0.05 s. If disabledTime
            // equals chargeStartTime, the division yields infinity or NaN and no effect plays.
            float lerp = (timer - chargeStartTime) / (disabledTime - chargeStartTime);
            if ((lerp > 0) && (lerp < 1))
            {
                chargeTimer -= _time;
                if (chargeTimer <= 0)
                {
                    chargeTimer = Mathf.Lerp(chargeIdleStartTime, chargeIdleEndTime, lerp);
                    PlayChargeFx();
                }
            }
        }

        void PlayChargeFx()
        {
            Owner.GetCharacterFxManager().PlayAtPivot(chargeFxPivot, chargeFxId);
        }
    }

}
