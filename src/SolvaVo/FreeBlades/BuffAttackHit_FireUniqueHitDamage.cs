/*
 * Supplies the unique-hit damage base with fixed bool id 37 and with
 * Buff_FireUniqueHitDamageResistance's ID as its buff id.
 */
namespace SolvaVo.FreeBlades
{
    public class BuffAttackHit_FireUniqueHitDamage : BuffAttackHit_UniqueHitDamage
	{
        public const int ID = Buff_FireDamage.ID + 140; // 174

        public override int BoolDamageId()
        {
            return 37;
        }

        public override int BuffDamageId()
        {
            return Buff_FireUniqueHitDamageResistance.ID; // 175
        }
	}
}
