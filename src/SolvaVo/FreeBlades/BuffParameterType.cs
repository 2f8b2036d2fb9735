namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Bool-parameter ids read by the fencers' guard logic.
    /// </summary>
    public static class BuffParameterType
    {
        public const int InterruptAttackWithGuard = BuffElement.PARAMETER_BOOL_INTERRUPT_ATTACK_WITH_GUARD;
        public const int FENCER_INTERRUPT_ATTACK_WITH_GUARD = InterruptAttackWithGuard;
    }
}
