/*
 * An enemy with several directional shields that can absorb weapon hits. AddToHitted finds the
 * shield nearest the hitbox, then uses that shield's angle table on the hitbox's local X rotation
 * to pick which shield, if active, takes the hit. The chosen index is kept in shieldHittedId, and
 * AddDamage then returns zero. Energy damage instead triggers a timed destroy of all shields
 * through FreeBladesNetworkPlayer, while stone damage bypasses shields. Shields are ticked from
 * the state machine, reset with the player, and toggled by custom action IDs or cutscene events.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace SolvaVo.FreeBlades
{
    public class GameEnemyPmzShieldBearer : GameEnemy
    {
        private const int SHIELD_DOWN_ID = 0;
        private const int SHIELD_MIDDLE_ID = 1;
        private const int SHIELD_UP_ID = 2;

        /// <summary>
        /// One row of a shield's hit table. A hit whose normalized X angle lies in [angleMin,
        /// angleMax], inclusive and in degrees, is routed to the shield at shieldId.
        /// </summary>
        [System.Serializable]
        public class AngleConfig
        {
            [Tooltip("kąt min ciosu aby trafił")]
            public float angleMin;
            public float angleMax;
            [Tooltip("Id shielda w który trafia się z danymi kątami")]
            public int shieldId;
        }

        [System.Serializable]
        public class ShieldConfig
        {
            [Tooltip("dany shield")]
            public BearerShield shield;
            [Tooltip("konfig kątów ataku")]
            public AngleConfig[] angles;

            public void EnableShield()
            {
                shield.EnableShield();
            }

            public void DisableShield()
            {
                shield.DisableShield();
            }

        }

        [Header("Shield Bearer")]
        public ShieldConfig[] shields;

        /// <summary>
        /// These IDs encode a shield index and an operation. The tens digit minus one is the index;
        /// a ones digit of 0 enables and any other value disables. For example, 21 means index 1,
        /// disable.
        /// </summary>
        public const int CUSTOM_ACTION_ENABLE_SHIELD_DOWN = 10;
        public const int CUSTOM_ACTION_DISABLE_SHIELD_DOWN = 11;
        public const int CUSTOM_ACTION_ENABLE_SHIELD_MIDDLE = 20;
        public const int CUSTOM_ACTION_DISABLE_SHIELD_MIDDLE = 21;
        public const int CUSTOM_ACTION_ENABLE_SHIELD_UP = 30;
        public const int CUSTOM_ACTION_DISABLE_SHIELD_UP = 31;
        /// <summary>
        /// Set on every AddToHitted and read later by AddDamage; −1 means no shield caught the hit.
        /// </summary>
        private int shieldHittedId = -1;

        [Tooltip("Tyle będą nieaktywne shieldy")]
        public float destroyShieldsTime = 10.0f;


        /// <summary>
        /// Out-of-range indices are ignored. For example, 5 gives index −1, and 45 gives index 3,
        /// which does nothing unless there are at least four shields.
        /// </summary>
        public override void CustomAction(GameObject target, int actionID)
        {
            var shieldId = actionID / CUSTOM_ACTION_ENABLE_SHIELD_DOWN;
            shieldId--;
            var enable = actionID % CUSTOM_ACTION_ENABLE_SHIELD_DOWN;
            if (shieldId >= 0 && shieldId < shields.Length)
            {
                if (enable == 0)
                {
                    shields[shieldId].EnableShield();
                }
                else
                {
                    shields[shieldId].DisableShield();
                }
            }
        }


        /// <summary>
        /// Returns t such that linePoint + t·lineDirection is the projection of point onto the
        /// line. For example, point (2,0,0) with line origin (0,0,0) and direction (4,0,0) gives
        /// 8/16 = 0.5.
        /// </summary>
        public static float PointOnLineParameter(Vector3 point, Vector3 linePoint, Vector3 lineDirection)
        {
            return Vector3.Dot(lineDirection, point - linePoint) / lineDirection.sqrMagnitude;
        }

        private struct ShieldHitted
        {
            public int id;
            public float parameter;
        }

        /// <summary>
        /// A scratch buffer reused across hits and reallocated only when the shield count changes.
        /// </summary>
        ShieldHitted[] shieldHitted;

        /// <summary>
        /// Picks the shield closest by squared distance, with ties keeping the lower index. The
        /// first angle row containing the hitbox's X rotation then decides: that row's shield if it
        /// is active, otherwise −1, without trying later rows.
        /// </summary>
        private int GetShieldHittedFirst(WeaponHitbox LastDamageHitbox)
        {
            if (shieldHitted == null || shieldHitted.Length != shields.Length)
            {
                shieldHitted = new ShieldHitted[shields.Length];
            }
            if(LastDamageHitbox.HitBox == null)
            {
                return -1;
            }
            var hitPos = LastDamageHitbox.HitBox.transform.position;
            for (int i = 0; i < shields.Length; i++)
            {
                shieldHitted[i].id = i;
                shieldHitted[i].parameter = Vector3.SqrMagnitude(shields[i].shield.transform.position - hitPos);
            }
            var TargettedId = 0;
            var tareget = shieldHitted[0].parameter;
            for (int i = 1; i < shields.Length; i++)
            {
                if(tareget > shieldHitted[i].parameter)
                {
                    TargettedId = i;
                    tareget = shieldHitted[i].parameter;
                }
            }
            // Adding 360 and taking % 360 maps the angle into [0, 360) before the range test.
            var angleX = (LastDamageHitbox.HitBox.transform.localEulerAngles.x + 360) % 360;
            var shieldFounded = shields[TargettedId];
            var count = shieldFounded.angles.Length;
            for (int i = 0; i < count; i++)
            {
                var el = shieldFounded.angles[i];
                if (angleX >= el.angleMin && angleX <= el.angleMax)
                {
                    if (shields[el.shieldId].shield.IsActive())
                    {
                        return el.shieldId;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// When a shield catches the hit, the shield's object is recorded on the hitbox instead of
        /// this enemy and false is returned. Otherwise the base handling applies.
        /// </summary>
        public override bool AddToHitted(WeaponHitbox LastDamageHitbox)
        {
            shieldHittedId = GetShieldHittedFirst(LastDamageHitbox);
            if (shieldHittedId >= 0)
            {
                LastDamageHitbox.AddToHited(shields[shieldHittedId].shield.gameObject);
                return false;
            }
            return base.AddToHitted(LastDamageHitbox);
        }

        public bool IsShieldActive(int shieldNUmber)
        {
            if (shieldNUmber < 0 || shieldNUmber >= shields.Length)
            {
                return false;
            }
            return shields[shieldNUmber].shield.IsActive();
        }

        public bool IsAnyShieldActive()
        {
            for (int i = shields.Length - 1; i >= 0; --i)
            {
                if (shields[i].shield.IsActive())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Energy and stone damage both go through base damage regardless of shields, and energy
        /// also starts the timed destroy when any shield is up. Other damage is fully absorbed when
        /// the earlier AddToHitted chose a shield.
        /// </summary>
        public override float AddDamage(WeaponHitbox LastDamageHitbox)
        {
            if (BuffComponent.GetEnergyDamage(this, LastDamageHitbox) > 0f)
            {
                if (IsAnyShieldActive())
                {
                    DestroyShields(destroyShieldsTime);
                }
                return base.AddDamage(LastDamageHitbox);
            }
            else if (BuffComponent.GetStoneDamage(this, LastDamageHitbox) > 0f)
            {
                return base.AddDamage(LastDamageHitbox);
            }

            if (shieldHittedId >= 0)
            {
                return 0f;
            }
            return base.AddDamage(LastDamageHitbox);
        }

        private System.Action actionDestroyShields_;

        /// <summary>
        /// Each shield steps before the enemy's own state machine on every update.
        /// </summary>
        protected override void OnUpdateStateMachine(float time)
        {
            for (int i = 0; i < shields.Length; i++)
            {
                shields[i].shield.RunState(time);
            }
            base.OnUpdateStateMachine(time);
        }

        public override void ResetPlayer()
        {
            base.ResetPlayer();
            ResetShields();
        }

        public override void ResetPlayerParameters()
        {
            base.ResetPlayerParameters();
            ResetShields();
        }

        /// <summary>
        /// Both ResetPlayer and ResetPlayerParameters run this after their base reset.
        /// </summary>
        private void ResetShields()
        {
            for (int i = 0; i < shields.Length; i++)
            {
                shields[i].shield.ResetShield(this);
            }
        }

        private void DestroyShields(float destroyTime)
        {
            // Offline play uses SYNC and online play uses RPC.
            FreeBladesNetworkPlayer.ShieldBearerDestroyShields(IsOffline() ? SynchronizationType.SYNC : SynchronizationType.RPC, this, destroyTime);
        }

        /// <summary>
        /// Applies the destroy to each shield, then notifies registered listeners.
        /// </summary>
        public void SynchronizeDestroyShields(float destroyTime)
        {
            for (int i = 0; i < shields.Length; i++)
            {
                shields[i].shield.DestroyShield(destroyTime);
            }
            actionDestroyShields_?.Invoke();
        }

        /// <summary>
        /// Removing first keeps at most one subscription per delegate, so registering twice does
        /// not fire twice.
        /// </summary>
        public void RegisterActionDestroyShields(System.Action _event)
        {
            actionDestroyShields_ -= _event;
            actionDestroyShields_ += _event;
        }

        public void UnregisterActionDestroyShields(System.Action _event)
        {
            actionDestroyShields_ -= _event;
        }
    }
}
