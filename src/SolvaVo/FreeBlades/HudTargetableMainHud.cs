using SolvaVo.FreeBlades.UI;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Boss-slot health bar for any IHudTargetable. Health arrives as a fraction of the maximum, so
    /// the bar runs from 0 to 1.
    /// </summary>
    public class HudTargetableMainHud : MonoBehaviour
    {
        public HeroInfoBar HeroInfo;

        float health;

        public void SetHudTargetable(IHudTargetable targetable)
        {
            // -1 lies below every fraction, so the first standard update always counts as a change.
            health = -1f;
        }

        public void SetName(string Name)
        {
            HeroInfo.SetName(Name);
        }

        public void SetHpReset(float _health)
        {
            HeroInfo.SetHP(_health, 1f);
            health = _health;
        }

        public void SetHpStandard(float _health)
        {
            if (health != _health)
            {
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
    }
}
