/*
 * Sets out an overcharge giver's slots: the same six floats as Buff_FinisherOvercharge, from timer
 * through guard bonus, but only two ints, uses and ignore tag. With no effect-id slot, the ignore
 * tag is int slot 1 here and slot 2 in the receiving buff.
 */
namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Slot layout of an overcharge giver; Buff_FinisherOvercharge copies through these constants.
    /// </summary>
    public class Buff_FinisherOverchargeGiver : BuffRun
    {
        public const int ID = 77;

        public const int FinisherTimerFloatParameter = 0;
        public const int FinisherCutDamageBonusFloatParameter = 1;
        public const int FinisherFireDamageBonusFloatParameter = 2;
        public const int FinisherFireDotDamageFloatParameter = 3;
        public const int FinisherFireDotTimerFloatParameter = 4;
        public const int FinisherGuardDamageBonusFloatParameter = 5;

        public const int FinisherUseNumberIntParameter = 0;
        public const int FinisherIgnoreTagIntParameter = 1;

        public override int floatArrayLength { get { return 6; } }
        public override int intArrayLength { get { return 2; } }
    }
}
