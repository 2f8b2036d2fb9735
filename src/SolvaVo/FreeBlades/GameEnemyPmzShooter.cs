/*
 * An enemy whose only extra behaviour is a shield child object, switched on by custom action 10
 * and off by 11. Other action IDs are ignored.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class GameEnemyPmzShooter : GameEnemy
    {
        public const int CUSTOM_ACTION_ENABLE_SHIELD = 10;
        public const int CUSTOM_ACTION_DISABLE_SHIELD = 11;

        private ShooterShield shooterShield_;
        /// <summary>
        /// Searched lazily among children, including inactive ones, because the shield object is
        /// inactive while off. A found shield is cached; with none found, both toggles do nothing.
        /// </summary>
        private ShooterShield shooterShield { get { if (shooterShield_ == null) shooterShield_ = GetComponentInChildren<ShooterShield>(true); return shooterShield_; }  }

        public override void CustomAction(GameObject target, int actionID)
        {
            switch (actionID)
            {
                case CUSTOM_ACTION_ENABLE_SHIELD:
                    {
                        EnableShield();
                    }
                    break;
                case CUSTOM_ACTION_DISABLE_SHIELD:
                    {
                        DisableShield();
                    }
                    break;
            }

        }
        private void EnableShield()
        {
            var ss = shooterShield;
            if (ss != null)
            {
                MassUtils.SetActive(ss.gameObject, true);
            }
        }

        private void DisableShield()
        {
            var ss = shooterShield;
            if (ss != null)
            {
                MassUtils.SetActive(ss.gameObject, false);
            }
        }
    }
}
