/*
 * Turns a character to face the opposite way after a delay, using a three-state machine kept in
 * int slot 2. Each fixed update fetches the GameCharacter on the target's object and steps the
 * machine. In STATE_NONE it waits until the timer reaches the start time in f[0], then moves to
 * STATE_ROTATE and begins the turn. In STATE_ROTATE it advances the turn with the rotation time in
 * f[1] until that reports done, then moves to STATE_END. DoStart and DoEnd both put the state back
 * to STATE_NONE. Bool type 60 reads true only during the turn.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
  public class Buff_ForceRotate : BuffRun
  {
    public const int ID = 81;
    public const int startTimeFloatParameter = 0;
    public const int rotationTimeFloatParameter = 1;
    public const int facingLeftTypeIntParameter = 0;
    public const int facingRightTypeIntParameter = 1;
    public const int stateIntParameter = 2;
    public const int STATE_NONE = 0;
    public const int STATE_ROTATE = 1;
    public const int STATE_END = 2;

    internal override int BoolParameterType()
    {
      return 60;
    }

    public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue)
    {
      // The bool is forced only in STATE_ROTATE, so it stays at its start value during the wait
      // and after the end.
      if (buff.i[2] == 1 &&
          parameterType == 60)
        return true;
      return startValue;
    }

    public override int floatArrayLength => 2;

    public override int intArrayLength => 3;

    /// <summary>
    /// The state slot i[2] is not copied here; DoStart sets it instead.
    /// </summary>
    public static void SetParameters(BuffElement receiver, BuffElement giver)
    {
      receiver.f[0] = giver.f[0];
      receiver.f[1] = giver.f[1];
      receiver.i[0] = giver.i[0];
      receiver.i[1] = giver.i[1];
    }

    public override bool DoFixedUpdate(float fixedTimer, float time, BuffElement buff, IBuffTarget target)
    {
      var gameCharacter = target.buffComponent.gameObject.GetComponent<GameCharacter>();
      if (gameCharacter != null)
        RunState(fixedTimer, buff, gameCharacter);
      else
        return false;
      // Returns false once the state is STATE_END, and also right away when the target's object
      // has no GameCharacter.
      return buff.i[2] != 2;
    }

    void StartState(BuffElement buff, int state)
    {
      buff.i[2] = state;
    }

    void StartRotate(BuffElement buff, GameCharacter gameCharacter)
    {
      // The character turns to the side opposite its current facing. The int for that side goes
      // with the call: i[0] when turning left, i[1] when turning right.
      if (gameCharacter.IsFacingRight())
        gameCharacter.StartFacingLeft(buff.i[0]);
      else
        gameCharacter.StartFacingRight(buff.i[1]);
    }

    void RunRotate(float stateTime, BuffElement buff, GameCharacter gameCharacter)
    {
      // The step is the game time scale times the fixed delta. For example, a scale of 0.5 and a
      // fixed step of 0.02 s give 0.01 per call. A true result ends the turn by moving to
      // STATE_END.
      if (gameCharacter.FixedProgressGameTransformRotationToTargetOverride(
        TimeScaleManager.GetGameTimeScale() * Time.fixedDeltaTime, buff.f[1]))
        StartState(buff, STATE_END);
    }

    void RunState(float timer, BuffElement buff, GameCharacter gameCharacter)
    {
      switch (buff.i[2])
      {
        case STATE_NONE:
        {
          // The comparison is >=, so a start time of 0 begins the turn on the first fixed update.
          if (timer >= buff.f[0])
          {
            StartState(buff, STATE_ROTATE);
            StartRotate(buff, gameCharacter);
          }

          break;
        }
        case STATE_ROTATE:
        {
          var stateTime = timer - buff.f[0];
          RunRotate(stateTime, buff, gameCharacter);
          break;
        }
      }
    }

    public override void DoStart(BuffElement buff, IBuffTarget target) { StartState(buff, STATE_NONE); }

    public override void DoEnd(BuffElement buff, IBuffTarget target, bool IsFinish = true) { StartState(buff, STATE_NONE); }
  }
}
