namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Float parameters that scale a character's timings.
    /// </summary>
    public static class BuffTable
    {
        public enum BuffTypes
        {
            EvadeSpeed = BuffElement.PARAMETER_FLOAT_EVADE_STAGGER_MULTIPLIER,
            AttackSpeed = BuffElement.PARAMETER_FLOAT_ATTACK_SPEED_MULTIPLIER,
        }
    }
}
