/*
 * Spawns one attack projectile after a delay, using a two-state machine kept in int slot 1. Each
 * fixed update fetches the GameCharacter on the target's object. In STATE_NONE, once the timer
 * reaches the start time in f[0], it spawns the projectile whose attack id is in i[0] and moves to
 * STATE_END. DoStart and DoEnd reset the state to STATE_NONE.
 */
namespace SolvaVo.FreeBlades
{
  public class Buff_SpawnAttackProjectile : BuffRun
  {
    public const int ID = 83;
    public const int startTimeFloatParameter = 0;
    public const int attackIdIntParameter = 0;
    public const int stateIntParameter = 1;
    public const int STATE_NONE = 0;
    public const int STATE_END = 1;

    public override int floatArrayLength => 1;

    public override int intArrayLength => 2;

    /// <summary>
    /// The state slot i[1] is not copied here; DoStart sets it.
    /// </summary>
    public static void SetParameters(BuffElement receiver, BuffElement giver)
    {
      receiver.f[0] = giver.f[0];
      receiver.i[0] = giver.i[0];
    }

    public override bool DoFixedUpdate(float fixedTimer, float time, BuffElement buff, IBuffTarget target)
    {
      var gameCharacter = target.buffComponent.gameObject.GetComponent<GameCharacter>();
      if (gameCharacter != null)
        RunState(fixedTimer, buff, gameCharacter);
      else
        return false;
      // For example, with f[0] = 0.3, the first fixed update whose timer is at least 0.3 spawns
      // the projectile and returns false. The method also returns false right away when no
      // GameCharacter is found.
      return buff.i[stateIntParameter] != STATE_END;
    }

    void StartState(BuffElement buff, int state)
    {
      buff.i[stateIntParameter] = state;
    }

    void SpawnProjectile(BuffElement buff, GameCharacter gameCharacter)
    {
      gameCharacter.SpawnAttackProjectile(buff.i[attackIdIntParameter]);
    }

    void RunState(float timer, BuffElement buff, GameCharacter gameCharacter)
    {
      switch (buff.i[stateIntParameter])
      {
        case STATE_NONE:
        {
          if (timer >= buff.f[startTimeFloatParameter])
          {
            this.SpawnProjectile(buff, gameCharacter);
            // Moving to STATE_END right after spawning stops later updates from spawning again,
            // since only STATE_NONE is handled.
            StartState(buff, STATE_END);
          }

          break;
        }
      }
    }

    public override void DoStart(BuffElement buff, IBuffTarget target) { StartState(buff, STATE_NONE); }

    public override void DoEnd(BuffElement buff, IBuffTarget target, bool IsFinish = true) { StartState(buff, STATE_NONE); }
  }
}
