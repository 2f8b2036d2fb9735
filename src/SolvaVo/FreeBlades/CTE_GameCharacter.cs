


/*
 * Defines cutscene timeline events that act on the GameCharacter component of a timeline's game
 * object. Each event comes with a factory whose Create builds it from the bool, int, float or game
 * object value arrays of a TimelineEvent. Every event follows one cycle: StartEvent calls
 * ResetTimer and then a private Init that looks up the object and its GameCharacter, and Init's
 * true (cannot or need not act) is passed on so the event ends at once. The collider, control and
 * facing events do all their work inside Init. The evade and move events then keep watching the
 * character in RunEvent until the timer reaches length or the evade ends. SkipEvent replays Init
 * for an event that never started, and the movement events also snap the character to the end
 * position with zero velocity.
 */
using UnityEngine;


namespace SolvaVo.FreeBlades {
// ######################################################################
// CTE_GameCharacterEnableCharacterCollider
// ######################################################################

public class CTE_GameCharacterEnableCharacterCollider : CutsceneTimelineEvent
{
  // ----------------------------------------------------------------------
  // private variables
  // ----------------------------------------------------------------------

  private GameObject gameObject;
  /// <summary>
  /// Cached in Init and read by SetCharacterCollider; ResetEvent clears it so the next start or
  /// skip looks the component up again.
  /// </summary>
  private GameCharacter gameCharacter;
  /// <summary>
  /// Fixed at construction by the factory, true for ID 590 and false for ID 600; ResetEvent leaves
  /// it untouched.
  /// </summary>
  private bool enable;

  // ----------------------------------------------------------------------
  // CTE_GameCharacterEnableCharacterCollider
  // ----------------------------------------------------------------------

  public CTE_GameCharacterEnableCharacterCollider(bool enable)
  {
    this.enable = enable;
  }

  // ----------------------------------------------------------------------
  // ResetEvent
  // ----------------------------------------------------------------------

  public override void ResetEvent(GameObject ownerGameObject)
  {
    // Only the scene lookups are cleared; enable survives, so the same instance can be started
    // again with the same setting.
    gameObject = null;
    gameCharacter = null;
  }

  // ----------------------------------------------------------------------
  // StartEvent
  // ----------------------------------------------------------------------

  public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
  {
    ResetTimer(start, length);
    // Init returns true when the object or its GameCharacter is missing; that true is returned
    // here, the same value RunEvent style checks give once an event is done, so the event ends
    // without acting.
    if (Init(cutsceneTimeline, timeline) == true)
    {
      return true;
    }
    // The collider was already set in Init, so only length decides: a length of 0 or less returns
    // true and the event is over now, while a length of 1.5 returns false and the event is not
    // finished at start.
    return (length <= 0);
  }

  // ----------------------------------------------------------------------
  // Info
  // ----------------------------------------------------------------------

  public override string Info()
  {
    // Text made from the class name and the flag, ending in "enable: True" for the instance built
    // by the ID 590 factory.
    return "CTE_GameCharacterEnableCharacterCollider enable: " + enable.ToString();
  }

  // ----------------------------------------------------------------------
  // Init
  // ----------------------------------------------------------------------

  bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
  {
    gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
    // A null object makes Init return true without touching any character.
    if (gameObject == null)
    {
      return true;
    }
    gameCharacter = gameObject.GetComponent<GameCharacter>();
    // An object without a GameCharacter also returns true, so no collider call is made on it.
    if (gameCharacter == null)
    {
      return true;
    }
    // The collider change happens inside Init, so it runs both from StartEvent and from SkipEvent
    // on a never-started event; the false that follows reports success.
    SetCharacterCollider();
    return false;
  }

  // ----------------------------------------------------------------------
  // SetCharacterCollider
  // ----------------------------------------------------------------------

  private void SetCharacterCollider()
  {
    if (enable)
    {
      // Enabling calls ResetCharacterCollider before UpdateCharacterCollider, in that order;
      // disabling is a single HideCharacterCollider call.
      gameCharacter.ResetCharacterCollider();
      gameCharacter.UpdateCharacterCollider();
    }
    else
    {
      gameCharacter.HideCharacterCollider();
    }
  }

  // ----------------------------------------------------------------------
  // SkipEvent
  // ----------------------------------------------------------------------

  public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
  {
    // An event skipped before it ever started still applies its collider change here, so skipping
    // leaves the character as playing would; a running event already applied it in StartEvent, so
    // Init is not repeated.
    if (IsRunning == false)
    {
      Init(cutsceneTimeline, timeline);
    }
    // Reports finished whether or not Init found a character.
    return true;
  }
}

// ######################################################################
// CTE_GameCharacterEnableCharacterCollider_Factory
// ######################################################################

public class CTE_GameCharacterEnableCharacterCollider_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
{
  // ----------------------------------------------------------------------
  // public variables
  // ----------------------------------------------------------------------

  public const int ID = 590;

  // ----------------------------------------------------------------------
  // Create
  // ----------------------------------------------------------------------

  public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
  {
    // ID 590 reads nothing from timelineEvent and builds an enabling event.
    return new CTE_GameCharacterEnableCharacterCollider(true);
  }
}

// ######################################################################
// CTE_GameCharacterDisableCharacterCollider_Factory
// ######################################################################

public class CTE_GameCharacterDisableCharacterCollider_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
{
  // ----------------------------------------------------------------------
  // public variables
  // ----------------------------------------------------------------------

  public const int ID = 600;

  // ----------------------------------------------------------------------
  // Create
  // ----------------------------------------------------------------------

  public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
  {
    // ID 600 shares the event class with ID 590 and differs only by passing false.
    return new CTE_GameCharacterEnableCharacterCollider(false);
  }
}

// ######################################################################
// CTE_GameCharacterEnableControl
// ######################################################################

public class CTE_GameCharacterEnableControl : CutsceneTimelineEvent
{
  // ----------------------------------------------------------------------
  // private variables
  // ----------------------------------------------------------------------

  private GameObject gameObject;
  /// <summary>
  /// Chooses EnableControl or DisableControl in Init; true for the ID 210 factory, false for ID
  /// 220.
  /// </summary>
  private bool enable;
  /// <summary>
  /// Passed to EnableControl only; the disable branch does not use it, and the ID 220 factory
  /// always gives false.
  /// </summary>
  private bool IgnoreNotifications;

  // ----------------------------------------------------------------------
  // CTE_GameCharacterEnableControl
  // ----------------------------------------------------------------------

  public CTE_GameCharacterEnableControl(bool enable, bool IgnoreNotifications)
  {
    this.enable = enable;
    this.IgnoreNotifications = IgnoreNotifications;
  }

  // ----------------------------------------------------------------------
  // ResetEvent
  // ----------------------------------------------------------------------

  public override void ResetEvent(GameObject ownerGameObject)
  {
    // Only the object reference is cleared; the GameCharacter is a local, looked up afresh on
    // every Init.
    gameObject = null;
  }

  // ----------------------------------------------------------------------
  // StartEvent
  // ----------------------------------------------------------------------

  public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
  {
    ResetTimer(start, length);
    // As with the collider events, a failed lookup returns true and ends the event before any of
    // its length plays out.
    if (Init(cutsceneTimeline, timeline) == true)
    {
      return true;
    }
    return (length <= 0);
  }

  // ----------------------------------------------------------------------
  // Info
  // ----------------------------------------------------------------------

  public override string Info()
  {
    // Only enable appears in the text; IgnoreNotifications is not shown.
    return "CTE_GameCharacterEnableControl enable: " + enable.ToString();
  }

  // ----------------------------------------------------------------------
  // Init
  // ----------------------------------------------------------------------

  bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
  {
    gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
    if (gameObject == null)
    {
      return true;
    }
    GameCharacter gameCharacter = gameObject.GetComponent<GameCharacter>();
    if (gameCharacter == null)
    {
      return true;
    }
    // The control change is made at once inside Init, and nothing later in this event reverses it.
    if (enable)
    {
      gameCharacter.EnableControl(IgnoreNotifications);
    }
    else
    {
      gameCharacter.DisableControl();
    }
    return false;
  }

  // ----------------------------------------------------------------------
  // SkipEvent
  // ----------------------------------------------------------------------

  public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
  {
    // A skipped, never-started event still applies its control change, so skip and play end in the
    // same control state.
    if (IsRunning == false)
    {
      Init(cutsceneTimeline, timeline);
    }
    return true;
  }
}

// ######################################################################
// CTE_GameCharacterEnableControl_Factory
// ######################################################################

public class CTE_GameCharacterEnableControl_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
{
  // ----------------------------------------------------------------------
  // public variables
  // ----------------------------------------------------------------------

  public const int ID = 210;

  // ----------------------------------------------------------------------
  // Create
  // ----------------------------------------------------------------------

  public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
  {
    // boolValues may be empty, and then IgnoreNotifications defaults to false; with boolValues
    // {true} the flag is true and reaches EnableControl.
    return new CTE_GameCharacterEnableControl(true, (timelineEvent.boolValues.Length > 0) ? timelineEvent.boolValues[0] : false);
  }
}

// ######################################################################
// CTE_GameCharacterDisableControl_Factory
// ######################################################################

public class CTE_GameCharacterDisableControl_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
{
  // ----------------------------------------------------------------------
  // public variables
  // ----------------------------------------------------------------------

  public const int ID = 220;

  // ----------------------------------------------------------------------
  // Create
  // ----------------------------------------------------------------------

  public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
  {
    // Disabling reads no values from timelineEvent; both arguments are fixed.
    return new CTE_GameCharacterEnableControl(false, false);
  }
}

// ######################################################################
// CTE_GameCharacterEnableWalkCollider
// ######################################################################

public class CTE_GameCharacterEnableWalkCollider : CutsceneTimelineEvent
{
  // ----------------------------------------------------------------------
  // private variables
  // ----------------------------------------------------------------------

  private GameObject gameObject;
  private GameCharacter gameCharacter;
  /// <summary>
  /// Set by the factory, true for ID 300 and false for ID 310; picks EnableWalkCollider or
  /// DisableWalkCollider.
  /// </summary>
  private bool enable;

  // ----------------------------------------------------------------------
  // CTE_GameCharacterEnableWalkCollider
  // ----------------------------------------------------------------------

  public CTE_GameCharacterEnableWalkCollider(bool enable)
  {
    this.enable = enable;
  }

  // ----------------------------------------------------------------------
  // ResetEvent
  // ----------------------------------------------------------------------

  public override void ResetEvent(GameObject ownerGameObject)
  {
    // Clearing the cached character makes Init fetch it again the next time the event starts or is
    // skipped.
    gameObject = null;
    gameCharacter = null;
  }

  // ----------------------------------------------------------------------
  // StartEvent
  // ----------------------------------------------------------------------

  public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
  {
    ResetTimer(start, length);
    if (Init(cutsceneTimeline, timeline) == true)
    {
      return true;
    }
    return (length <= 0);
  }

  // ----------------------------------------------------------------------
  // Info
  // ----------------------------------------------------------------------

  public override string Info()
  {
    return "CTE_GameCharacterEnableWalkCollider enable: " + enable.ToString();
  }

  // ----------------------------------------------------------------------
  // Init
  // ----------------------------------------------------------------------

  bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
  {
    gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
    if (gameObject == null)
    {
      return true;
    }
    gameCharacter = gameObject.GetComponent<GameCharacter>();
    if (gameCharacter == null)
    {
      return true;
    }
    // The walk collider is switched inside Init, so the change lands on start, or on skip of an
    // event that never started; false reports success.
    SetWalkCollider();
    return false;
  }

  // ----------------------------------------------------------------------
  // SetWalkCollider
  // ----------------------------------------------------------------------

  private void SetWalkCollider()
  {
    if (enable)
    {
      gameCharacter.EnableWalkCollider();
    }
    else
    {
      gameCharacter.DisableWalkCollider();
    }
  }

  // ----------------------------------------------------------------------
  // SkipEvent
  // ----------------------------------------------------------------------

  public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
  {
    // A not-yet-started event gets its walk collider switch here on skip; a running one already
    // had it from StartEvent.
    if (IsRunning == false)
    {
      Init(cutsceneTimeline, timeline);
    }
    return true;
  }
}

// ######################################################################
// CTE_GameCharacterEnableWalkCollider_Factory
// ######################################################################

public class CTE_GameCharacterEnableWalkCollider_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
{
  // ----------------------------------------------------------------------
  // public variables
  // ----------------------------------------------------------------------

  public const int ID = 300;

  // ----------------------------------------------------------------------
  // Create
  // ----------------------------------------------------------------------

  public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
  {
    // ID 300 reads nothing from timelineEvent and builds an enabling event.
    return new CTE_GameCharacterEnableWalkCollider(true);
  }
}

// ######################################################################
// CTE_GameCharacterDisableWalkCollider_Factory
// ######################################################################

public class CTE_GameCharacterDisableWalkCollider_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
{
  // ----------------------------------------------------------------------
  // public variables
  // ----------------------------------------------------------------------

  public const int ID = 310;

  // ----------------------------------------------------------------------
  // Create
  // ----------------------------------------------------------------------

  public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
  {
    // ID 310 is the same class as ID 300 with enable set to false.
    return new CTE_GameCharacterEnableWalkCollider(false);
  }
}

// ######################################################################
// CTE_GameCharacterEvade
// ######################################################################

public class CTE_GameCharacterEvade : CutsceneTimelineEvent
{
  // ----------------------------------------------------------------------
  // private variables
  // ----------------------------------------------------------------------

  private GameObject gameObject;
  private GameCharacter gameCharacter;
  /// <summary>
  /// Transform of moveToGameObject, taken in Init; StartEvent, SkipEvent and IsValid read it, and
  /// ResetEvent clears it while moveToGameObject stays.
  /// </summary>
  private Transform moveToTransform;
  /// <summary>
  /// Destination object fixed at construction from gameObjectValues[0]; a null one makes every Init
  /// fail.
  /// </summary>
  private GameObject moveToGameObject;

  // ----------------------------------------------------------------------
  // CTE_GameCharacterEvade
  // ----------------------------------------------------------------------

  public CTE_GameCharacterEvade(GameObject moveToGameObject)
  {
    this.moveToGameObject = moveToGameObject;
  }

  // ----------------------------------------------------------------------
  // ResetEvent
  // ----------------------------------------------------------------------

  public override void ResetEvent(GameObject ownerGameObject)
  {
    gameObject = null;
    gameCharacter = null;
    moveToTransform = null;
  }

  // ----------------------------------------------------------------------
  // StartEvent
  // ----------------------------------------------------------------------

  public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
  {
    ResetTimer(start, length);
    if (Init(cutsceneTimeline, timeline) == true)
    {
      return true;
    }
    // A zero-length evade is not animated: the character is placed on the destination, its forced
    // velocity zeroed, and the event ends.
    if (length <= 0)
    {
      gameCharacter.SetPositionImmediate(moveToTransform.position);
      // ForceMoveVelocity with Vector3.zero and 0 is the stop call used throughout this file after
      // a snap or when movement ends.
      gameCharacter.ForceMoveVelocity(Vector3.zero, 0);
      return true;
    }
    // The direction is the full 3D difference from character to destination, not flattened to XZ:
    // character at (0,0,2) and destination (0,1,6) gives (0,1,4), which is passed to
    // StartLocomotionStateEvade as is.
    Vector3 moveDirection = moveToTransform.position - gameCharacter.GetPosition();
    gameCharacter.StartLocomotionStateEvade(moveDirection);
    // length is above 0 on this path, so this returns false and RunEvent drives the event from
    // here on.
    return (length <= 0);
  }

  // ----------------------------------------------------------------------
  // Info
  // ----------------------------------------------------------------------

  public override string Info()
  {
    return "CTE_GameCharacterEvade";
  }

  // ----------------------------------------------------------------------
  // Init
  // ----------------------------------------------------------------------

  bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
  {
    gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
    if (gameObject == null)
    {
      return true;
    }
    gameCharacter = gameObject.GetComponent<GameCharacter>();
    if (gameCharacter == null)
    {
      return true;
    }
    // Unlike the lookups above, this checks the constructor value, so an event built with no
    // destination fails on every start and skip.
    if (moveToGameObject == null)
    {
      return true;
    }
    // The cached transform is what StartEvent and SkipEvent read the destination position from.
    moveToTransform = moveToGameObject.transform;
    return false;
  }

  // ----------------------------------------------------------------------
  // SkipEvent
  // ----------------------------------------------------------------------

  public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
  {
    if (IsRunning == false)
    {
      // A never-started event needs Init for its references, and if Init fails nothing is moved; a
      // running event reuses what StartEvent cached.
      if (Init(cutsceneTimeline, timeline) == true)
      {
        return true;
      }
    }
    // Skip ends with the character on the destination and stopped, wherever the evade had got to.
    gameCharacter.SetPositionImmediate(moveToTransform.position);
    gameCharacter.ForceMoveVelocity(Vector3.zero, 0);
    return true;
  }

  // ----------------------------------------------------------------------
  // IsValid
  // ----------------------------------------------------------------------

  public override bool IsValid()
  {
    // All four references must be set; after ResetEvent moveToTransform is null, so the event
    // reads as invalid until Init runs again.
    return (gameObject != null) && (gameCharacter != null) && (moveToGameObject != null) && (moveToTransform != null);
  }

  // ----------------------------------------------------------------------
  // RunEvent
  // ----------------------------------------------------------------------

  public override bool RunEvent(float _timer, float time)
  {
    // timer is the time since this event's start: with start 2 and length 0.5, _timer 2.3 gives
    // 0.3 and returns false, _timer 2.5 gives 0.5 and returns true.
    timer = _timer - start;
    // MoveValue is set to 1 on every frame of the evade; this class never sets it back.
    gameCharacter.MoveValue = 1;
    return (timer >= length);
  }
}

// ######################################################################
// CTE_GameCharacterEvade_Factory
// ######################################################################

public class CTE_GameCharacterEvade_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
{
  // ----------------------------------------------------------------------
  // public variables
  // ----------------------------------------------------------------------

  public const int ID = 730;

  // ----------------------------------------------------------------------
  // Create
  // ----------------------------------------------------------------------

  public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
  {
    // gameObjectValues needs at least one entry; reading index 0 of an empty array throws
    // IndexOutOfRangeException.
    return new CTE_GameCharacterEvade(timelineEvent.gameObjectValues[0]);
  }
}

// ######################################################################
// CTE_GameCharacterEvadeOrMoveToTransform
// ######################################################################

public class CTE_GameCharacterEvadeOrMoveToTransform : CutsceneTimelineEvent
{
  // ----------------------------------------------------------------------
  // private variables
  // ----------------------------------------------------------------------

  private GameObject gameObject;
  private GameCharacter gameCharacter;
  /// <summary>
  /// Together with targetGameObject this is passed to GetTimelineGameObjectTarget in Init, whose
  /// result, not the field, gives endPosition.
  /// </summary>
  private CutsceneTimeline.TimelineGameObjectType targetGameObjectType;
  private GameObject targetGameObject;
  /// <summary>
  /// Target position captured once in Init; later movement of the target is not followed.
  /// </summary>
  private Vector3 endPosition;
  /// <summary>
  /// XZ distance at or above which the character evades; below it the character is walked with
  /// ForceMoveVelocity instead.
  /// </summary>
  private float evadeMinDistance;
  /// <summary>
  /// XZ distance at or below which there is nothing to do: Init returns true for it, and the walk
  /// stops once this close.
  /// </summary>
  private float distanceMin;
  /// <summary>
  /// True when Init chose the walk branch; RunEvent picks its branch from it.
  /// </summary>
  private bool isMoving;
  /// <summary>
  /// Character position at StartEvent; RunEvent flattens its y to the target's and uses
  /// start-to-end as the reference direction for overshoot.
  /// </summary>
  protected Vector3 startPosition;
  /// <summary>
  /// XZ distance divided by length, so the walk or evade is paced to cover the distance in the
  /// event's length.
  /// </summary>
  private float speed;

  // ----------------------------------------------------------------------
  // CTE_GameCharacterEvadeOrMoveToTransform
  // ----------------------------------------------------------------------

  public CTE_GameCharacterEvadeOrMoveToTransform(CutsceneTimeline.TimelineGameObjectType targetGameObjectType, GameObject targetGameObject, float evadeMinDistance, float distanceMin)
  {
    this.targetGameObjectType = targetGameObjectType;
    this.targetGameObject = targetGameObject;
    this.evadeMinDistance = evadeMinDistance;
    this.distanceMin = distanceMin;
    isMoving = false;
  }

  // ----------------------------------------------------------------------
  // ResetEvent
  // ----------------------------------------------------------------------

  public override void ResetEvent(GameObject ownerGameObject)
  {
    gameObject = null;
    gameCharacter = null;
    // isMoving goes back to false; endPosition, startPosition and speed are left and get
    // overwritten by the next StartEvent.
    isMoving = false;
  }

  // ----------------------------------------------------------------------
  // StartEvent
  // ----------------------------------------------------------------------

  public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
  {
    ResetTimer(start, length);
    if (Init(cutsceneTimeline, timeline) == true)
    {
      return true;
    }
    // For a zero length Init succeeds right after reading endPosition, so this snap happens with
    // no evade or walk started.
    if (length <= 0)
    {
      gameCharacter.SetPositionImmediate(endPosition);
      return true;
    }
    // Recorded only for timed events; RunEvent measures overshoot against it.
    startPosition = gameObject.transform.position;
    return (length <= 0);
  }

  // ----------------------------------------------------------------------
  // Info
  // ----------------------------------------------------------------------

  public override string Info()
  {
    return "CTE_GameCharacterEvadeOrMoveToTransform";
  }

  // ----------------------------------------------------------------------
  // Init
  // ----------------------------------------------------------------------

  bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
  {
    gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
    if (gameObject == null)
    {
      return true;
    }
    gameCharacter = gameObject.GetComponent<GameCharacter>();
    if (gameCharacter == null)
    {
      return true;
    }
    // Dead or inactive characters are not moved; IsValid repeats both checks.
    if (gameCharacter.IsAlive() == false)
    {
      return true;
    }
    if (gameCharacter.IsActive() == false)
    {
      return true;
    }
    // The local shadows the field of the same name: the field is an input to the lookup, the local
    // is the resolved object.
    GameObject targetGameObject = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget(this.targetGameObject, targetGameObjectType, cutsceneTimeline);
    if (targetGameObject == null)
    {
      return true;
    }
    endPosition = targetGameObject.transform.position;
    // A zero length needs only the end position for StartEvent's snap, so distance and speed are
    // not computed.
    if (length <= 0)
    {
      return false;
    }

    // Distance is measured on XZ only, so height difference does not count: from (0,0,0) to
    // (3,5,4) the distance is 5.
    Vector3 dirXZ = endPosition - gameCharacter.GetPosition();
    dirXZ.y = 0;
    float distance = dirXZ.magnitude;
    if (distance <= 0)
    {
      return true;
    }
    // Example: 6 units over a length of 2 gives a speed of 3.
    speed = distance / length;
    if (speed <= 0)
    {
      return true;
    }
    // Already within distanceMin: Init returns true, StartEvent ends the event, and the character
    // is neither moved nor snapped.
    if (distance <= distanceMin)
    {
      return true;
    }

    // Example with evadeMinDistance 4 and distanceMin 0.5: a distance of 3 sets isMoving and the
    // character walks; a distance of 6 leaves it false and starts an evade; 0.4 already returned
    // above.
    isMoving = (distance < evadeMinDistance);
    if (isMoving == false)
    {
      // If the character does not start the evade the event ends at once instead of waiting out
      // its length.
      if (gameCharacter.StartLocomotionStateEvadeToPositionWithSpeed(endPosition, speed) == false)
      {
        return true;
      }
    }
    return false;
  }

  // ----------------------------------------------------------------------
  // SkipEvent
  // ----------------------------------------------------------------------

  public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
  {
    if (IsRunning == false)
    {
      if (Init(cutsceneTimeline, timeline) == true)
      {
        return true;
      }
    }
    else if (gameCharacter.Evade() == true)
    {
      // Skipping mid-evade first takes the character out of it: jump force, collider and move are
      // reset and the walk state is started with 10, before the snap below.
      gameCharacter.ResetJumpForce();
      gameCharacter.ResetCharacterCollider();
      gameCharacter.ResetMove();
      gameCharacter.StartLocomotionStateWalk(10);
    }
    // Both branches meet here, so a skip lands the character on endPosition with zero forced
    // velocity; only a failed Init on a never-started event moves nothing.
    gameCharacter.SetPositionImmediate(endPosition);
    gameCharacter.ForceMoveVelocity(Vector3.zero, 0);
    return true;
  }

  // ----------------------------------------------------------------------
  // IsValid
  // ----------------------------------------------------------------------

  public override bool IsValid()
  {
    // Liveness is checked on every call, so a character that dies or goes inactive mid-event makes
    // the event invalid.
    return (gameObject != null) && (gameCharacter != null) && gameCharacter.IsAlive() && gameCharacter.IsActive();
  }

  // ----------------------------------------------------------------------
  // RunEvent
  // ----------------------------------------------------------------------

  public override bool RunEvent(float _timer, float time)
  {
    timer = _timer - start;
    // Evade branch: the locomotion state moves the character, and this branch only watches for the
    // time running out or the evade ending early, then stops.
    if (isMoving == false)
    {
      if (timer >= length)
      {
        StopMovement();
        return true;
      }
      if (gameCharacter.Evade() == false)
      {
        StopMovement();
        return true;
      }
      return false;
    }
    Vector3 _endPosition = endPosition;
    // startPosition's height is set to the target's so the reference vector below is horizontal;
    // this writes the field, and repeating it each frame gives the same value.
    startPosition.y = _endPosition.y;
    // Start-to-end vector, fixed for the whole walk, used to detect overshoot below.
    Vector3 _moveForce = _endPosition - startPosition;
    if (timer >= length)
    {
      StopMovement();
      return true;
    }
    Vector3 _p = gameObject.transform.position;
    // The current position is put at the target's height so the remaining distance is measured on
    // XZ.
    _p.y = _endPosition.y;
    Vector3 _moveTowardsDir = _endPosition - _p;
    // Close enough: within distanceMin of the end the walk stops and the event ends even if time
    // remains.
    if (_moveTowardsDir.magnitude <= distanceMin)
    {
      StopMovement();
      return true;
    }
    Vector3 _moveTowardsDirXZ = (_endPosition - _p);
    _moveTowardsDirXZ.y = 0;
    // Overshoot check: with start (0,0,0) and end (0,0,10), a character at z 11 leaves (0,0,-1),
    // whose dot with (0,0,10) is -10, so movement stops rather than turning back.
    if ((Vector3.Dot(_moveTowardsDir, _moveTowardsDirXZ) < 0) || (Vector3.Dot(_moveTowardsDir, _moveForce) < 0))
    {
      StopMovement();
      return true;
    }
    // The forced velocity is re-aimed every frame at the end position, at the speed from Init; a
    // zero horizontal remainder stops instead.
    if (_moveTowardsDirXZ.magnitude > 0)
    {
      gameCharacter.ForceMoveVelocity(_moveTowardsDir, speed);
    }
    else
    {
      StopMovement();
      return true;
    }
    return false;
  }

  // ----------------------------------------------------------------------
  // StopMovement
  // ----------------------------------------------------------------------

  private void StopMovement()
  {
    // Called on every exit from the walk or evade: zeroes the forced velocity and sets the target
    // move value to zero.
    gameCharacter.ForceMoveVelocity(Vector3.zero, 0);
    gameCharacter.SetTargetGameMoveValueToZero();
  }
}

// ######################################################################
// CTE_GameCharacterEvadeOrMoveToTransform_Factory
// ######################################################################

public class CTE_GameCharacterEvadeOrMoveToTransform_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
{
  // ----------------------------------------------------------------------
  // public variables
  // ----------------------------------------------------------------------

  public const int ID = 2580;

  // ----------------------------------------------------------------------
  // public reference parameters
  // ----------------------------------------------------------------------

  public const int TargetGameObjectParameter = 0;

  // ----------------------------------------------------------------------
  // public float parameters
  // ----------------------------------------------------------------------

  public const int EvadeMinDistanceFloatParameter = 0;
  /// <summary>
  /// Index constants for the timelineEvent arrays; Create uses the same indices as literals, so
  /// changing a constant alone does not change what Create reads.
  /// </summary>
  public const int DistanceMinFloatParameter = 1;

  // ----------------------------------------------------------------------
  // public integer parameters
  // ----------------------------------------------------------------------

  public const int TargetTypeIntParameter = 0;

  // ----------------------------------------------------------------------
  // Create
  // ----------------------------------------------------------------------

  public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
  {
    // Reads intValues[0] as the target type, gameObjectValues[0] as the target, floatValues[0] as
    // evadeMinDistance and floatValues[1] as distanceMin; each array must be long enough for these
    // indices.
    return new CTE_GameCharacterEvadeOrMoveToTransform((CutsceneTimeline.TimelineGameObjectType)(timelineEvent.intValues[0]),
                                                       timelineEvent.gameObjectValues[0],
                                                       (timelineEvent.floatValues[0]),
                                                       (timelineEvent.floatValues[1]));
  }
}

// ######################################################################
// CTE_GameCharacterEvadeToTransform
// ######################################################################

public class CTE_GameCharacterEvadeToTransform : CutsceneTimelineEvent
{
  // ----------------------------------------------------------------------
  // private variables
  // ----------------------------------------------------------------------

  private GameObject gameObject;
  private GameCharacter gameCharacter;
  private CutsceneTimeline.TimelineGameObjectType targetGameObjectType;
  private GameObject targetGameObject;
  /// <summary>
  /// Target position read once in Init; the skip and zero-length paths place the character exactly
  /// here.
  /// </summary>
  private Vector3 endPosition;
  
  // ----------------------------------------------------------------------
  // CTE_GameCharacterEvadeToTransform
  // ----------------------------------------------------------------------

  public CTE_GameCharacterEvadeToTransform(CutsceneTimeline.TimelineGameObjectType targetGameObjectType, GameObject targetGameObject)
  {
    this.targetGameObjectType = targetGameObjectType;
    this.targetGameObject = targetGameObject;
  }

  // ----------------------------------------------------------------------
  // ResetEvent
  // ----------------------------------------------------------------------

  public override void ResetEvent(GameObject ownerGameObject)
  {
    // endPosition is left as is; the next Init overwrites it.
    gameObject = null;
    gameCharacter = null;
  }

  // ----------------------------------------------------------------------
  // StartEvent
  // ----------------------------------------------------------------------

  public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
  {
    ResetTimer(start, length);
    if (Init(cutsceneTimeline, timeline) == true)
    {
      return true;
    }
    // Zero length: snap to the target and end, without starting an evade.
    if (length <= 0)
    {
      gameCharacter.SetPositionImmediate(endPosition);
      return true;
    }
    return (length <= 0);
  }

  // ----------------------------------------------------------------------
  // Info
  // ----------------------------------------------------------------------

  public override string Info()
  {
    return "CTE_GameCharacterEvadeToTransform";
  }

  // ----------------------------------------------------------------------
  // Init
  // ----------------------------------------------------------------------

  bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
  {
    gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
    if (gameObject == null)
    {
      return true;
    }
    gameCharacter = gameObject.GetComponent<GameCharacter>();
    if (gameCharacter == null)
    {
      return true;
    }
    if (gameCharacter.IsAlive() == false)
    {
      return true;
    }
    if (gameCharacter.IsActive() == false)
    {
      return true;
    }
    // The resolved target is held in a local that shadows the field of the same name.
    GameObject targetGameObject = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget(this.targetGameObject, targetGameObjectType, cutsceneTimeline);
    if (targetGameObject == null)
    {
      return true;
    }
    endPosition = targetGameObject.transform.position;
    if (length <= 0)
    {
      return false;
    }

    // Horizontal distance only; the speed below is that distance over the event length, so 8 units
    // in a length of 2 gives 4.
    Vector3 dirXZ = endPosition - gameCharacter.GetPosition();
    dirXZ.y = 0;
    float distance = dirXZ.magnitude;
    if (distance <= 0)
    {
      return true;
    }
    float _speed = distance / length;
    if (_speed <= 0)
    {
      return true;
    }

    // The evade starts here in Init, so it also starts when SkipEvent calls Init on a
    // never-started event, just before the snap there.
    if (gameCharacter.StartLocomotionStateEvadeToPositionWithSpeed(endPosition, _speed) == false)
    {
      return true;
    }
    return false;
  }

  // ----------------------------------------------------------------------
  // SkipEvent
  // ----------------------------------------------------------------------

  public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
  {
    if (IsRunning == false)
    {
      if (Init(cutsceneTimeline, timeline) == true)
      {
        return true;
      }
    }
    else if (gameCharacter.Evade() == true)
    {
      // Same exit from a running evade as in CTE_GameCharacterEvadeOrMoveToTransform: reset jump
      // force, collider and move, start walk state 10, then snap.
      gameCharacter.ResetJumpForce();
      gameCharacter.ResetCharacterCollider();
      gameCharacter.ResetMove();
      gameCharacter.StartLocomotionStateWalk(10);
    }
    gameCharacter.SetPositionImmediate(endPosition);
    gameCharacter.ForceMoveVelocity(Vector3.zero, 0);
    return true;
  }

  // ----------------------------------------------------------------------
  // IsValid
  // ----------------------------------------------------------------------

  public override bool IsValid()
  {
    return (gameObject != null) && (gameCharacter != null) && gameCharacter.IsAlive() && gameCharacter.IsActive();
  }

  // ----------------------------------------------------------------------
  // RunEvent
  // ----------------------------------------------------------------------

  public override bool RunEvent(float _timer, float time)
  {
    timer = _timer - start;
    // The event ends when its length has elapsed or when the character leaves the evade state,
    // whichever comes first.
    if (timer >= length)
    {
      StopMovement();
      return true;
    }
    if (gameCharacter.Evade() == false)
    {
      StopMovement();
      return true;
    }
    return false;
  }

  // ----------------------------------------------------------------------
  // StopMovement
  // ----------------------------------------------------------------------

  private void StopMovement()
  {
  }
}

// ######################################################################
// CTE_GameCharacterEvadeToTransform_Factory
// ######################################################################

public class CTE_GameCharacterEvadeToTransform_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
{
  // ----------------------------------------------------------------------
  // public variables
  // ----------------------------------------------------------------------

  public const int ID = 2520;

  // ----------------------------------------------------------------------
  // public reference parameters
  // ----------------------------------------------------------------------

  public const int TargetGameObjectParameter = 0;

  // ----------------------------------------------------------------------
  // public integer parameters
  // ----------------------------------------------------------------------

  public const int TargetTypeIntParameter = 0;

  // ----------------------------------------------------------------------
  // Create
  // ----------------------------------------------------------------------

  public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
  {
    return new CTE_GameCharacterEvadeToTransform((CutsceneTimeline.TimelineGameObjectType)(timelineEvent.intValues[0]),
                                                 timelineEvent.gameObjectValues[0]);
  }
}

// ######################################################################
// CTE_GameCharacterEvadeToTransformWithSpeed
// ######################################################################

public class CTE_GameCharacterEvadeToTransformWithSpeed : CutsceneTimelineEvent
{
  // ----------------------------------------------------------------------
  // private variables
  // ----------------------------------------------------------------------

  private GameObject gameObject;
  private GameCharacter gameCharacter;
  private CutsceneTimeline.TimelineGameObjectType targetGameObjectType;
  private GameObject targetGameObject;
  private Vector3 endPosition;
  /// <summary>
  /// Speed given by the timeline rather than derived from distance and length; zero or less makes
  /// Init fail.
  /// </summary>
  private float speed;

  // ----------------------------------------------------------------------
  // CTE_GameCharacterEvadeToTransformWithSpeed
  // ----------------------------------------------------------------------

  public CTE_GameCharacterEvadeToTransformWithSpeed(CutsceneTimeline.TimelineGameObjectType targetGameObjectType, GameObject targetGameObject, float speed)
  {
    this.targetGameObjectType = targetGameObjectType;
    this.targetGameObject = targetGameObject;
    this.speed = speed;
  }

  // ----------------------------------------------------------------------
  // ResetEvent
  // ----------------------------------------------------------------------

  public override void ResetEvent(GameObject ownerGameObject)
  {
    gameObject = null;
    gameCharacter = null;
  }

  // ----------------------------------------------------------------------
  // StartEvent
  // ----------------------------------------------------------------------

  public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
  {
    ResetTimer(start, length);
    if (Init(cutsceneTimeline, timeline) == true)
    {
      return true;
    }
    // If the character is already evading, the second call is short-circuited and the running
    // evade continues; otherwise a failed start ends the event.
    if ((gameCharacter.Evade() == false)
        && (gameCharacter.StartLocomotionStateEvadeToPositionWithSpeed(endPosition, speed) == false))
    {
      return true;
    }
    // Unlike the other evade events, a zero length does not snap here: the evade is started and
    // the event reports finished at once.
    return (length <= 0);
  }

  // ----------------------------------------------------------------------
  // Info
  // ----------------------------------------------------------------------

  public override string Info()
  {
    return "CTE_GameCharacterEvadeToTransformWithSpeed speed: " + speed;
  }

  // ----------------------------------------------------------------------
  // Init
  // ----------------------------------------------------------------------

  bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
  {
    gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
    // Speed is checked right after the object lookup, before any component access, so gameObject
    // may already be set when this fails.
    if (speed <= 0)
    {
      return true;
    }
    if (gameObject == null)
    {
      return true;
    }
    gameCharacter = gameObject.GetComponent<GameCharacter>();
    if (gameCharacter == null)
    {
      return true;
    }
    if (gameCharacter.IsAlive() == false)
    {
      return true;
    }
    if (gameCharacter.IsActive() == false)
    {
      return true;
    }
    GameObject targetGameObject = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget(this.targetGameObject, targetGameObjectType, cutsceneTimeline);
    if (targetGameObject == null)
    {
      return true;
    }
    // Init does no distance check and starts no evade; StartEvent does that, so skipping a
    // never-started event only snaps.
    endPosition = targetGameObject.transform.position;
    return false;
  }

  // ----------------------------------------------------------------------
  // SkipEvent
  // ----------------------------------------------------------------------

  public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
  {
    if (IsRunning == false)
    {
      if (Init(cutsceneTimeline, timeline) == true)
      {
        return true;
      }
    }
    else if (gameCharacter.Evade() == true)
    {
      gameCharacter.ResetJumpForce();
      gameCharacter.ResetCharacterCollider();
      gameCharacter.ResetMove();
      gameCharacter.StartLocomotionStateWalk(10);
    }
    // Skip lands the character on the target position with zero forced velocity, whether or not an
    // evade was running.
    gameCharacter.SetPositionImmediate(endPosition);
    gameCharacter.ForceMoveVelocity(Vector3.zero, 0);
    return true;
  }

  // ----------------------------------------------------------------------
  // IsValid
  // ----------------------------------------------------------------------

  public override bool IsValid()
  {
    return (gameObject != null) && (gameCharacter != null) && gameCharacter.IsAlive() && gameCharacter.IsActive();
  }

  // ----------------------------------------------------------------------
  // RunEvent
  // ----------------------------------------------------------------------

  public override bool RunEvent(float _timer, float time)
  {
    // With a fixed speed the length still bounds the event: RunEvent returns true once timer
    // reaches length even if the evade state is still on.
    timer = _timer - start;
    if (timer >= length)
    {
      StopMovement();
      return true;
    }
    if (gameCharacter.Evade() == false)
    {
      StopMovement();
      return true;
    }
    return false;
  }

  // ----------------------------------------------------------------------
  // StopMovement
  // ----------------------------------------------------------------------

  private void StopMovement()
  {
  }
}

// ######################################################################
// CTE_GameCharacterEvadeToTransformWithSpeed_Factory
// ######################################################################

public class CTE_GameCharacterEvadeToTransformWithSpeed_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
{
  // ----------------------------------------------------------------------
  // public variables
  // ----------------------------------------------------------------------

  public const int ID = 2510;

  // ----------------------------------------------------------------------
  // public reference parameters
  // ----------------------------------------------------------------------

  public const int TargetGameObjectParameter = 0;

  // ----------------------------------------------------------------------
  // public float parameters
  // ----------------------------------------------------------------------

  public const int SpeedFloatParameter = 0;

  // ----------------------------------------------------------------------
  // public integer parameters
  // ----------------------------------------------------------------------

  public const int TargetTypeIntParameter = 0;

  // ----------------------------------------------------------------------
  // Create
  // ----------------------------------------------------------------------

  public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
  {
    // Reads intValues[0] as the target type, gameObjectValues[0] as the target and floatValues[0]
    // as the speed.
    return new CTE_GameCharacterEvadeToTransformWithSpeed((CutsceneTimeline.TimelineGameObjectType)(timelineEvent.intValues[0]),
                                                          timelineEvent.gameObjectValues[0],
                                                          timelineEvent.floatValues[0]);
  }
}

// ######################################################################
// CTE_GameCharacterFacing
// ######################################################################

public class CTE_GameCharacterFacing : CutsceneTimelineEvent
{
  // ----------------------------------------------------------------------
  // private variables
  // ----------------------------------------------------------------------

  private GameObject gameObject;
  private bool facingLeft;
  /// <summary>
  /// When true, ForceRotationEnd follows the facing call so the turn is completed at once.
  /// </summary>
  private bool immediate;

  // ----------------------------------------------------------------------
  // CTE_GameCharacterFacing
  // ----------------------------------------------------------------------

  public CTE_GameCharacterFacing(bool facingLeft, bool immediate)
  {
    this.facingLeft = facingLeft;
    this.immediate = immediate;
  }

  // ----------------------------------------------------------------------
  // ResetEvent
  // ----------------------------------------------------------------------

  public override void ResetEvent(GameObject ownerGameObject)
  {
    gameObject = null;
  }

  // ----------------------------------------------------------------------
  // StartEvent
  // ----------------------------------------------------------------------

  public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
  {
    ResetTimer(start, length);
    if (Init(cutsceneTimeline, timeline) == true)
    {
      return true;
    }
    return (length <= 0);
  }

  // ----------------------------------------------------------------------
  // Info
  // ----------------------------------------------------------------------

  public override string Info()
  {
    return "CTE_GameCharacterFacing facingLeft: " + facingLeft.ToString() + " immediate: " + immediate.ToString();
  }

  // ----------------------------------------------------------------------
  // Init
  // ----------------------------------------------------------------------

  bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
  {
    gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
    if (gameObject == null)
    {
      return true;
    }
    GameCharacter gameCharacter = gameObject.GetComponent<GameCharacter>();
    if (gameCharacter == null)
    {
      return true;
    }
    // Facing is set inside Init, so it applies both on start and on skip of a never-started event.
    if (facingLeft)
    {
      gameCharacter.StartFacingLeft();
    }
    else
    {
      gameCharacter.StartFacingRight();
    }
    if (immediate)
    {
      gameCharacter.ForceRotationEnd();
    }
    return false;
  }

  // ----------------------------------------------------------------------
  // SkipEvent
  // ----------------------------------------------------------------------

  public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
  {
    if (IsRunning == false)
    {
      Init(cutsceneTimeline, timeline);
    }
    return true;
  }
}

// ######################################################################
// CTE_GameCharacterFacing_Factory
// ######################################################################

public class CTE_GameCharacterFacing_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
{
  // ----------------------------------------------------------------------
  // public variables
  // ----------------------------------------------------------------------

  public const int ID = 270;

  // ----------------------------------------------------------------------
  // Create
  // ----------------------------------------------------------------------

  public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
  {
    // Needs two bool values, index 0 for facingLeft and index 1 for immediate; fewer entries
    // throw, unlike the guarded read in the ID 210 factory.
    return new CTE_GameCharacterFacing(timelineEvent.boolValues[0], timelineEvent.boolValues[1]);
  }
}

// ######################################################################
// CTE_GameCharacterFacingTarget
// ######################################################################

public class CTE_GameCharacterFacingTarget : CutsceneTimelineEvent
{
  // ----------------------------------------------------------------------
  // private variables
  // ----------------------------------------------------------------------

  private GameObject gameObject;
  private CutsceneTimeline.TimelineGameObjectType targetGameObjectType;
  private GameObject targetGameObject;
  private GameObject activeTargetGameObject;
  private bool immediate;
  /// <summary>
  /// Swaps left and right, so the character faces away from the target.
  /// </summary>
  private bool inverse;

  // ----------------------------------------------------------------------
  // CTE_GameCharacterFacingTarget
  // ----------------------------------------------------------------------

  public CTE_GameCharacterFacingTarget(CutsceneTimeline.TimelineGameObjectType targetGameObjectType, GameObject targetGameObject, bool immediate, bool inverse)
  {
    this.targetGameObjectType = targetGameObjectType;
    this.targetGameObject = targetGameObject;
    this.immediate = immediate;
    this.inverse = inverse;
  }

  // ----------------------------------------------------------------------
  // ResetEvent
  // ----------------------------------------------------------------------

  public override void ResetEvent(GameObject ownerGameObject)
  {
    gameObject = null;
    // The resolved target is cleared along with the object; targetGameObject and its type stay for
    // the next Init.
    activeTargetGameObject = null;
  }

  // ----------------------------------------------------------------------
  // StartEvent
  // ----------------------------------------------------------------------

  public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
  {
    ResetTimer(start, length);
    if (Init(cutsceneTimeline, timeline) == true)
    {
      return true;
    }
    return (length <= 0);
  }

  // ----------------------------------------------------------------------
  // Info
  // ----------------------------------------------------------------------

  public override string Info()
  {
    return "CTE_GameCharacterFacingTarget targetGameObjectType: " + targetGameObjectType + " immediate: "+ immediate.ToString()+ " inverse: "+ inverse.ToString();
  }

  // ----------------------------------------------------------------------
  // Init
  // ----------------------------------------------------------------------

  bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
  {
    gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
    if (gameObject == null)
    {
      return true;
    }
    GameCharacter gameCharacter = gameObject.GetComponent<GameCharacter>();
    if (gameCharacter == null)
    {
      return true;
    }
    // Resolved once per Init, so facing follows the target's position only at start or skip, not
    // while the event runs.
    activeTargetGameObject = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget(targetGameObject, targetGameObjectType, cutsceneTimeline);
    if (activeTargetGameObject == null)
    {
      return true;
    }
    SetFacing(gameCharacter);
    return false;
  }

  // ----------------------------------------------------------------------
  // SetFacing
  // ----------------------------------------------------------------------

  void SetFacing(GameCharacter gameCharacter)
  {
    Vector3 targetPosition = activeTargetGameObject.transform.position;
    Vector3 characterPosition = gameCharacter.GetPosition();
    // Side is decided by z alone: character at z 5 and target at z 3 gives left (right when
    // inverse); equal z falls to the right branch.
    if (targetPosition.z < characterPosition.z)
    {
      if (inverse)
      {
        gameCharacter.StartFacingRight();
      }
      else
      {
        gameCharacter.StartFacingLeft();
      }
    }
    else
    {
      if (inverse)
      {
        gameCharacter.StartFacingLeft();
      }
      else
      {
        gameCharacter.StartFacingRight();
      }
    }
    // Same as in CTE_GameCharacterFacing: ForceRotationEnd finishes the turn at once instead of
    // letting it play out.
    if (immediate)
    {
      gameCharacter.ForceRotationEnd();
    }
  }

  // ----------------------------------------------------------------------
  // SkipEvent
  // ----------------------------------------------------------------------

  public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
  {
    // A never-started event still sets facing on skip; a running one already set it in StartEvent.
    if (IsRunning == false)
    {
      Init(cutsceneTimeline, timeline);
    }
    return true;
  }
}

} // SolvaVo.FreeBlades
