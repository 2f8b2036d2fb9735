namespace SolvaVo.FreeBlades
{
    // Parameter and apply ids that the finisher buffs (fortify, evade grenade) register under.

    /// <summary>
    /// Fortify: the hit stagger is ignored and knockdown damage is forced to zero.
    /// </summary>
    public enum BuffDamageResist
    {
        BoolParameters = BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_STAGGER,
        FloatParameters = BuffElement.PARAMETER_FLOAT_KNOCKDOWN_RESISTANCE,
    }

    /// <summary>
    /// Fortify: hits do not interrupt, and cut damage is scaled by the fortify factor.
    /// </summary>
    public enum FortifyDamageResist
    {
        BoolParameters = BuffElement.PARAMETER_BOOL_IGNORE_INTERRUPT_ON_HIT,
        FloatParameters = BuffElement.PARAMETER_FLOAT_CUT_DAMAGE_RESISTANCE,
    }

    /// <summary>
    /// Fortify: heavy cut damage is scaled by the fortify factor.
    /// </summary>
    public enum BuffRepair
    {
        FloatParameters = BuffElement.PARAMETER_FLOAT_CUT_HEAVY_DAMAGE_RESISTANCE,
    }

    /// <summary>
    /// Fortify: hits do not push.
    /// </summary>
    public enum BuffRepairInstant
    {
        BoolParameters = BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_PUSH,
    }

    /// <summary>
    /// Evade grenade: a grenade is thrown when an evade starts.
    /// </summary>
    public enum BuffDamage
    {
        DamageSources = BuffType.SERVICE_EVADE_START,
    }

    /// <summary>
    /// Evade grenade: a charge is used when the evade ends.
    /// </summary>
    public enum FinisherBuffs
    {
        DamageSources = BuffType.SERVICE_EVADE_STOP,
    }
}
