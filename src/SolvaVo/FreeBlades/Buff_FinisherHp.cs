/*
 * Defines a one-shot heal buff. A collectable sets or adds the heal amount in float slot 0, and
 * DoStart heals the target GameCharacter by that amount and plays the finisher health effect.
 */
namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Heal: starting it gives the character its health at once, with the finisher health effect,
    /// and then it ends.
    /// </summary>
    public class Buff_FinisherHp : BuffRun
    {
        public const int ID = 150;

        public const int finisherHealthPerKillFloatParameter = 0;

        public override int floatArrayLength { get { return 1; } }

        public static void SetParametersFromCollectable(BuffElement receiver, BuffElement giver)
        {
            receiver.f[finisherHealthPerKillFloatParameter] = giver.f[Buff_CollectableHp.finisherHealthPerKillFloatParameter];
        }

        public static void AddParametersFromCollectable(BuffElement receiver, BuffElement giver)
        {
            // Adding sums the amounts: 20 already stored plus 15 from a collectable gives 35.
            receiver.f[finisherHealthPerKillFloatParameter] += giver.f[Buff_CollectableHp.finisherHealthPerKillFloatParameter];
        }

        public override void DoStart(BuffElement buff, IBuffTarget target)
        {
            GameCharacter character = target as GameCharacter;
            // Nothing further happens when the target is not a GameCharacter or Heal returns
            // false, so no effect plays for a heal that did not apply. The effect also needs a
            // SkinCuter and a non-negative effect id.
            if (character == null || !character.Heal(buff.f[finisherHealthPerKillFloatParameter], true, false))
            {
                return;
            }
            if (character.SkinCuter != null && character.finisherHealthFxId >= 0)
            {
                character.GetCharacterFxManager().PlayAtPivot(character.finisherHealthFxPivot, character.finisherHealthFxId);
            }
        }

        public override bool DoUpdate(float timer, float time, BuffElement buff, IBuffTarget target)
        {
            return false;
        }
    }
}
