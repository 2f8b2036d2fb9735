/*
 * Each Kamaitachi buff subclasses a finisher buff and hides its ID with its own kind id; haste and
 * overcharge also return their own FXManager effect type.
 */
namespace SolvaVo.FreeBlades
{
    // The Kamaitachi's own haste, heal and overcharge: the finisher buffs with its effects.

    public class Buff_KamaitachiHaste : Buff_FinisherHaste
    {
        /// <summary>
        /// Because new only hides the constant, code that reads Buff_FinisherHaste.ID still gets
        /// the base id.
        /// </summary>
        public new const int ID = 166;

        public override FXManager.BuffTypes BuffType()
        {
            return FXManager.BuffTypes.KamaitachiHaste;
        }
    }

    public class Buff_KamaitachiHp : Buff_FinisherHp
    {
        /// <summary>
        /// Only the id changes, so the heal keeps its base class's effect.
        /// </summary>
        public new const int ID = 167;
    }

    public class Buff_KamaitachiOvercharge : Buff_FinisherOvercharge
    {
        public new const int ID = 168;

        public override FXManager.BuffTypes BuffType()
        {
            return FXManager.BuffTypes.KamaitachiOvercharge;
        }
    }
}
