/*
 * Unique-hit resistance for fire; its ID and its resistance id are both offsets from
 * Buff_FireDamage.ID, and the resistance id equals Buff_FireDamageResistance.ID.
 */
namespace SolvaVo.FreeBlades
{
    public class Buff_FireUniqueHitDamageResistance : Buff_UniqueHitDamageResistance
	{
        public const int ID = Buff_FireDamage.ID + 141; // 175

        public override int FloatDamageResistanceId()
        {
            return Buff_FireDamage.ID + 2; // 36
        }
	}
}
