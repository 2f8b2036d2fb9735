/*
 * Sets out the slots of a haste giver element: floats for the timer and the move, attack and
 * evade-stagger multipliers, then ints for uses, attack cost and evade cost. It has no effect-id
 * slot, so its attack and evade costs sit one int index lower than in Buff_FinisherHaste.
 */
namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Slot layout of a haste giver; Buff_FinisherHaste copies through these constants.
    /// </summary>
    public class Buff_FinisherHasteGiver : BuffRun
    {
        public const int ID = 75;

        public const int FinisherTimerFloatParameter = 0;
        public const int FinisherMoveSpeedMultiplierFloatParameter = 1;
        public const int FinisherAttackSpeedMultiplierFloatParameter = 2;
        public const int FinisherEvadeStaggerMultiplierFloatParameter = 3;

        public const int FinisherUseNumberIntParameter = 0;
        public const int FinisherAttackUseCostIntParameter = 1;
        public const int FinisherEvadeUseCostIntParameter = 2;

        public override int floatArrayLength { get { return 4; } }
        public override int intArrayLength { get { return 3; } }
    }
}
