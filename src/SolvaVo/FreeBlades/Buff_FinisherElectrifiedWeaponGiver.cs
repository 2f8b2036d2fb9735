/*
 * Declares the giver's slot layout, which Buff_FinisherElectrifiedWeapon reads through these
 * constants: floats for the timer and cut damage bonus, and ints for three projectile attack ids,
 * use count, tag attack id and attack tag. It has no FX, GameObject or string slots.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Buff_FinisherElectrifiedWeaponGiver : BuffRun
	{
        public const int ID = 71;

        public const int FinisherTimerFloatParameter = 0;
        public const int CutDamageBonusFloatParameter = 1;

        public const int FinisherProjectileAttackIdIntParameter = 0;
        public const int FinisherProjectileSpinAttackIdIntParameter = 1;
        public const int FinisherProjectileLauncherAttackIdIntParameter = 2;
        public const int FinisherUseNumberIntParameter = 3;
        public const int FinisherProjectileTagAttackIdIntParameter = 4;
        public const int FinisherAttackTagIntParameter = 5;

        public override int floatArrayLength { get { return 2; } }
        public override int intArrayLength { get { return 6; } }
    }
}
