namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Apply ids of the collectable givers and pickups. The five spawn triggers are the kill ids in
    /// the order CollectableInstanceConfig.GetUseNumberMax takes its flags (standard, heavy,
    /// finisher, projectile, damage over time); a pickup checks its collector on COLLECT.
    /// </summary>
    public enum CollectableGiverApplyParameterType
    {
        CheckValidCollectable = BuffTypesEnum.COLLECT,
        CreateCollectable = BuffApplyId.WasKilledWithStandardAttack,
        CheckSpawnConditionStandard = BuffApplyId.WasKilledWithHeavyAttack,
        CheckSpawnConditionDamage = BuffApplyId.WasKilledWithFinisherAttack,
        CheckSpawnConditionBloodlust = BuffApplyId.WasKilledWithProjectile,
        CheckSpawnConditionProvoked = BuffApplyId.WasKilledWithDamageOverTime,
    }
}
