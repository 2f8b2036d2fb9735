namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Apply ids passed to BuffElementArray.ApplyBuffs when a character is killed, by the kind of
    /// attack that killed it.
    /// </summary>
    public static class BuffApplyId
    {
        public const int WasKilledWithStandardAttack = BuffElement.PARAMETER_BOOL_KILLED_WITH_STANDARD_ATTACK_ACTION;
        public const int WasKilledWithFinisherAttack = BuffElement.PARAMETER_BOOL_KILLED_WITH_FINISHER_ATTACK_ACTION;
        public const int WasKilledWithProjectile = BuffElement.PARAMETER_BOOL_KILLED_WITH_PROJECTILE_ATTACK_ACTION;
        public const int WasKilledWithDamageOverTime = BuffElement.PARAMETER_BOOL_KILLED_WITH_DOT_DAMAGE_ACTION;
        public const int WasKilledWithHeavyAttack = BuffElement.PARAMETER_BOOL_KILLED_WITH_HEAVY_ATTACK_ACTION;
    }
}
