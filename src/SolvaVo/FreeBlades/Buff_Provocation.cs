/*
 * While held, bool type 51 reads true and the target, if it is a GameCharacter, gets hit-damage
 * and hit-target callbacks. DoStart calls StartBuff with this ID and then registers the callbacks;
 * DoEnd calls StopBuff and unregisters them. Each callback calls RemoveProvocation when a hit does
 * positive damage and the buff is still found in the cache. The hit-target callback also requires
 * that the struck target's party number equal int slot 0.
 */
namespace SolvaVo.FreeBlades
{
  public class Buff_Provocation : BuffRun
  {
    public const int ID = 57;
    public const int targetIdIntParameter = 0;

    internal override int BoolParameterType()
    {
      return 51;
    }

    public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue)
    {
      if (parameterType == 51)
        return true;
      return startValue;
    }

    public override void DoStart(BuffElement buff, IBuffTarget target)
    {
      target.StartBuff(Buff_Provocation.ID);
      this.AddListeners(target);
    }

    public override void DoEnd(BuffElement buff, IBuffTarget target, bool IsFinish = true)
    {
      target.StopBuff(Buff_Provocation.ID);
      this.RemoveListeners(target);
    }

    /// <summary>
    /// Targets that are not GameCharacters get no listeners. RemoveListeners uses the same cast, so
    /// registration and removal stay paired.
    /// </summary>
    void AddListeners(IBuffTarget target)
    {
      var character = target as GameCharacter;
      if (character == null)
        return;
      character.RegisterActionHitDamage(ActionHitDamage);
      character.RegisterActionHitTarget(ActionHitTarget);
    }

    void RemoveListeners(IBuffTarget target)
    {
      var character = target as GameCharacter;
      if (character == null)
        return;
      character.UnregisterActionHitDamage(ActionHitDamage);
      character.UnregisterActionHitTarget(ActionHitTarget);
    }

    void ActionHitDamage(GameCharacter gameCharacter, IWeaponHitboxOwner Target, float damage)
    {
      // Hits with zero or negative damage never end the provocation.
      if (damage <= 0)
        return;
      // Skips the removal when no provocation buff is cached on the character.
      if (gameCharacter.buffComponent.GetBuffCached(Buff_Provocation.ID) == null)
        return;
      gameCharacter.RemoveProvocation();
    }

    void ActionHitTarget(GameCharacter gameCharacter, IWeaponHitboxOwner Target, float damage)
    {
      if (damage <= 0)
        return;
      var buff = gameCharacter.buffComponent.GetBuffCached(Buff_Provocation.ID);
      if (buff == null)
        return;
      var character = Target as ITargetable;
      if (character == null)
        return;
      // For example, with i[0] = 2, only hitting a target in party 2 ends the provocation; hits on
      // anyone else leave it in place.
      if (GamePlayer.GetGamePlayerPartyNumber(character) != buff.i[Buff_Provocation.targetIdIntParameter])
        return;
      gameCharacter.RemoveProvocation();
    }

    public override int intArrayLength => 1;
  }
}
