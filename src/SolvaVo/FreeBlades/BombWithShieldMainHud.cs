/*
 * Mirrors a health value and a shield value onto two HeroInfoBar widgets. The last value sent to
 * each bar is cached, so repeated calls with an unchanged value do nothing. The Reset calls set
 * both the value and the maximum. The Standard calls compare with the cache to choose a damage or
 * a heal update. The Transfer calls pass the value through TransferHp.
 */
using SolvaVo.FreeBlades.UI;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class BombWithShieldMainHud : MonoBehaviour
    {
        BombWithShield target;

        public HeroInfoBar HeroInfo;
        float health;

        public HeroInfoBar ShieldHeroInfo;
        float shieldHealth;

        public void SetHudTargetable(BombWithShield targetable)
        {
            // -1 acts as a sentinel. The next SetHpStandard or SetHpTransfer with any other value
            // reaches the bar, and through SetHpStandard a non-negative value counts as a heal
            // because -1 is lower. Only the health cache is reset here, not shieldHealth.
            health = -1f;
            target = targetable;
        }

        public void SetName(string Name)
        {
            HeroInfo.SetName(Name);
        }

        public void SetHpReset(float _health, float _healthMax)
        {
            HeroInfo.SetHP(_health, _healthMax);
            health = _health;
        }

        public void SetHpStandard(float _health)
        {
            if (health != _health)
            {
                // A drop from the cached value, for example 80 to 65, is shown as damage. A rise
                // is shown as healing, and an equal value was already skipped above.
                if (health > _health)
                {
                    HeroInfo.AddDamage(_health);
                }
                else
                {
                    HeroInfo.HealHp(_health);
                }
                health = _health;
            }
        }

        public void SetHpTransfer(float _health)
        {
            if (health != _health)
            {
                HeroInfo.TransferHp(_health);
                health = _health;
            }
        }

        public void SetShieldHpReset(float _health, float _healthMax)
        {
            ShieldHeroInfo.SetHP(_health, _healthMax);
            shieldHealth = _health;
        }

        public void SetShieldHpStandard(float _health)
        {
            // Same rule as SetHpStandard, but against shieldHealth and the ShieldHeroInfo bar.
            if (shieldHealth != _health)
            {
                if (shieldHealth > _health)
                {
                    ShieldHeroInfo.AddDamage(_health);
                }
                else
                {
                    ShieldHeroInfo.HealHp(_health);
                }
                shieldHealth = _health;
            }
        }

        public void SetShieldHpTransfer(float _health)
        {
            if (shieldHealth != _health)
            {
                ShieldHeroInfo.TransferHp(_health);
                shieldHealth = _health;
            }
        }
    }
}
