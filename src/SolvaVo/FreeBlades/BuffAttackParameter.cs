/*
 * Gives shorter names to BuffElement bool-parameter ids for attack buffs. Each constant takes its
 * value from BuffElement, so renumbering an id there carries over here with no change in this
 * class.
 */
namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Bool-parameter ids that attack buffs set, and the apply id of the evade-start buffs. The
    /// values are the matching BuffElement.PARAMETER_* ids.
    /// </summary>
    public static class BuffAttackParameter
    {
        public const int IgnoreSnap = BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_SNAP;
        public const int IgnoreAttackMove = BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_MOVE;
        public const int IgnoreVelocityReset = BuffElement.PARAMETER_BOOL_IGNORE_VELOCITY_RESET;
        public const int IgnoreHitboxReset = BuffElement.PARAMETER_BOOL_IGNORE_HITBOX_RESET;
        public const int IgnoreGravity = BuffElement.PARAMETER_BOOL_IGNORE_GRAVITY;
        public const int IgnoreAttackMoveUp = BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_MOVE_UP;
        public const int IgnoreAttackMoveBack = BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_MOVE_BACK;
        /// <summary>
        /// IsFinisher, IsKick and IsSpin are also the values of AttackType.Finisher, Kick and Spin,
        /// so changing one of these ids changes that enum member as well.
        /// </summary>
        public const int IsFinisher = BuffElement.PARAMETER_BOOL_ATTACK_IS_FINISHER;
        public const int IsKick = BuffElement.PARAMETER_BOOL_ATTACK_IS_KICK;
        /// <summary>
        /// Evasion is the same id as BuffType.SERVICE_EVADE_START, the apply id under which
        /// evade-start buffs run, and not a flag set on an attack.
        /// </summary>
        public const int Evasion = BuffElement.PARAMETER_BOOL_START_EVADE_BUFFS;
        public const int IsSpin = BuffElement.PARAMETER_BOOL_ATTACK_IS_SPIN;
        public const int IgnoreCollisionAttackMove = BuffElement.PARAMETER_BOOL_IGNORE_COLLISION_ATTACK_MOVE;
        public const int IgnoreParryStandardStagger = BuffElement.PARAMETER_BOOL_IGNORE_PARRY_STANDARD_STAGGER;
        public const int IgnoreParryFinisherStagger = BuffElement.PARAMETER_BOOL_IGNORE_PARRY_FINISHER_STAGGER;
        public const int IgnoreSnapAnimation = BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_SNAP_ANIMATION;
        public const int IgnoreAttackSpeedMultiplier = BuffElement.PARAMETER_BOOL_IGNORE_ATTACK_SPEED_MULTIPLIER;
    }
}
