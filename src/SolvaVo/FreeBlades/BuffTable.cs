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

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Float parameters read by the boss parts: a damage factor (zero makes the part
    /// invulnerable) and the score per health.
    /// </summary>
    public static class BuffParameter
    {
        public const int Damage = BuffElement.PARAMETER_FLOAT_CUT_DAMAGE_RESISTANCE;
        public const int ScorePerHealth = BuffElement.PARAMETER_FLOAT_SCORE_PER_HEALTH_MULTIPLIER;
    }

    public enum Buffs
    {
        ScorePerHealth = BuffParameter.ScorePerHealth,
    }
}
