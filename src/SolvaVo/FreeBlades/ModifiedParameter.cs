namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Parameter ids of the buffs that modify a character's movement and attack values.
    /// </summary>
    public static class ModifiedParameter
    {
        public const int Immovable = BuffElement.PARAMETER_BOOL_IS_IMMOVABLE;
        public const int AlwaysAttacking = BuffElement.PARAMETER_BOOL_IS_ALWAYS_ATTACKING;
        public const int EvadeStaggerMultiplier = BuffElement.PARAMETER_FLOAT_EVADE_STAGGER_MULTIPLIER;
        public const int MoveSpeedMultiplier = BuffElement.PARAMETER_FLOAT_MOVE_SPEED_MULTIPLIER;
        public const int AttackSpeedMultiplier = BuffElement.PARAMETER_FLOAT_ATTACK_SPEED_MULTIPLIER;
        public const int AttackSpeedMultiplierIgnore = BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_SPEED_MULTIPLIER;
    }
}
