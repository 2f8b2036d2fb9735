namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Buff kind ids of the BuffElement table used by code (AddBuffCached, GetBuffCached), and the
    /// apply ids of the attack and evade start/stop buffs. The debug-hack kinds (MOVE_*,
    /// TAKEHIT_*) point at the table kinds with the same parameter layout.
    /// </summary>
    public static class BuffType
    {
        public const int SERVICE_ATTACK_START = BuffElement.PARAMETER_BOOL_START_ATTACK_BUFFS;
        public const int SERVICE_ATTACK_STOP = BuffElement.PARAMETER_BOOL_STOP_ATTACK_BUFFS;
        public const int SERVICE_EVADE_START = BuffElement.PARAMETER_BOOL_START_EVADE_BUFFS;
        public const int SERVICE_EVADE_STOP = BuffElement.PARAMETER_BOOL_STOP_EVADE_BUFFS;

        public const int TYPE_FINISHER_ELECTRIFIED_WEAPON = Buff_FinisherElectrifiedWeapon.ID;
        public const int TYPE_FINISHER_EVADE_GRENADE = Buff_FinisherEvadeGrenade.ID;
        public const int TYPE_FINISHER_FORTIFY = Buff_FinisherFortify.ID;
        public const int TYPE_FINISHER_HASTE = Buff_FinisherHaste.ID;
        public const int TYPE_FINISHER_OVERCHARGE = Buff_FinisherOvercharge.ID;

        public const int AllDamageResistance = Buff_AllDamageResistance.ID;

        public const int MOVE_RUN_SPEED = Buff_AddMove.ID;
        public const int MOVE_COLLISION_DAMAGE = Buff_AllDamageResistance.ID;
        public const int MOVE_TERRAIN_DROP_DAMAGE = Buff_AllDamageResistance.ID;
        public const int TAKEHIT_STOPFRAME_ADD = Buff_AttackHitStopframeMultiplier.ID;
    }
}
