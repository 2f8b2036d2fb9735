/*
 * Shows a heavy-attack effect on a GameCharacter while it is attacking heavily. DoStart plays the
 * effect and stores its id in int slot 0. DoUpdate returns true only while a heavy attack is
 * active or the attack type is HeavyAttack. DoEnd stops the effect using the stored id.
 */
namespace SolvaVo.FreeBlades
{
  public class Buff_HeavyAttack : BuffRun
  {
    public const int ID = 129;
    public const int FxIdIntParameter = 0;
    public override int intArrayLength => 1;

    public override bool DoUpdate(float timer, float time, BuffElement buff, IBuffTarget target)
    {
      var gameCharacter = target as GameCharacter;
      // A target that is not a GameCharacter gives false on every update.
      return gameCharacter != null && 
             (gameCharacter.IsHeavyAttackActive() || gameCharacter.IsAttackType(AttackType.HeavyAttack));
    }

    public override void DoStart(BuffElement buff, IBuffTarget target)
    {
      var gameCharacter = target as GameCharacter;
      if (gameCharacter != null)
      {
        buff.i[FxIdIntParameter] = FXManager.PlayBuffFx(FXManager.BuffTypes.HeavyAttack, target,
          gameCharacter.GetCharacterFxManager().HeavyAttackId);
      }
      else
      {
        // -1 marks that no effect was played. DoEnd still passes this value to StopBuffFx.
        buff.i[FxIdIntParameter] = -1;
      }
    }

    public override void DoEnd(BuffElement buff, IBuffTarget target, bool IsFinish = true)
    {
      FXManager.StopBuffFx(buff.i[FxIdIntParameter], target, true);
    }
  }
}
