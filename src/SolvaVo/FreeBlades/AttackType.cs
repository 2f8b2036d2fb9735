namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Attack kinds. Each value is also the buff bool-parameter id that marks an attack of that
    /// kind (AttacksConfig.BuffAttackIsType reads it directly).
    /// </summary>
    public enum AttackType
    {
        Finisher = BuffAttackParameter.IsFinisher,
        Kick = BuffAttackParameter.IsKick,
        Spin = BuffAttackParameter.IsSpin,
        HeavyAttack = 109,
    }
}
