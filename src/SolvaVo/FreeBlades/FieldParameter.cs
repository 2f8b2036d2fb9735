/*
 * Gives the field-tuning buff parameters names of their own by making each one equal to a
 * BuffElement.PARAMETER_* id, so a buff that registers under one of these constants and code that
 * reads the same BuffElement id meet on the same number.
 */
namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Parameter ids of the buffs that tune a character's fields (stagger, push, stopframe,
    /// difficulty). The values are the matching BuffElement.PARAMETER_* ids.
    /// </summary>
    public static class FieldParameter
    {
        /// <summary>
        /// These seven equal PARAMETER_BOOL_* ids, so they name bool parameters. Several of them
        /// equal DISABLE_* ids under names that do not say DISABLE, and what matters is the id on
        /// the right, not the constant's own wording.
        /// </summary>
        public const int IsAlwaysAttacking = BuffElement.PARAMETER_BOOL_IS_ALWAYS_ATTACKING;
        public const int CanIgnoreFsmStagger = BuffElement.PARAMETER_BOOL_DISABLE_IGNORE_FSM_STAGGER;
        public const int CanIgnoreInterruptOnHit = BuffElement.PARAMETER_BOOL_DISABLE_IGNORE_INTERRUPT_ON_HIT;
        public const int CanIgnoreAttackStopframe = BuffElement.PARAMETER_BOOL_DISABLE_IGNORE_ATTACK_STOPFRAME;
        public const int CanIgnoreAttackPush = BuffElement.PARAMETER_BOOL_DISABLE_IGNORE_ATTACK_PUSH;
        public const int CanIgnoreAttackStagger = BuffElement.PARAMETER_BOOL_DISABLE_IGNORE_ATTACK_STAGGER;
        public const int KnockdownResistance = BuffElement.PARAMETER_BOOL_DISABLE_KNOCKDOWN_RESISTANCE;
        /// <summary>
        /// These four equal PARAMETER_FLOAT_* ids, so they name float parameters.
        /// </summary>
        public const int StopframeEnemyVelocityMultiplier = BuffElement.PARAMETER_FLOAT_ATTACK_HIT_STOPFRAME_MULTIPLIER;
        public const int StopframeDurationMultiplier = BuffElement.PARAMETER_FLOAT_ATTACK_HIT_STOPFRAME_TIME_MULTIPLIER;
        public const int AttackedPushMultiplier = BuffElement.PARAMETER_FLOAT_ATTACK_PUSH_MULTIPLIER;
        public const int EnemyAnticipationMultiplier = BuffElement.PARAMETER_FLOAT_ANTICIPATION_MULTIPLIER;
    }
}
