/*
 * Runs a cutscene as a flat list of timed event slots, built once from the serialized tracks
 * through factories found by reflection. ResetCutscene rewinds the clock, rebinds each track's
 * object and registers with CutsceneTimelineSystem. Each RunTimeline call then advances the clock,
 * starts due events and runs active ones, finishing once every slot is done. Events may ask for
 * loop, while or skip jumps; these wait until the asking event returns, then move slots and the
 * clock. A run counter lets a restart or stop from inside an event cut the tick short.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SolvaVo.FreeBlades;
using UnityEngine;

/// <summary>
/// A cutscene made of tracks (Timeline), each bound to one object and holding timed events that a
/// factory builds from the serialized TimelineEvent data. CutsceneTimelineSystem runs it each tick.
/// </summary>
public class CutsceneTimeline : CutsceneBase
{
    public enum TimelineTimeType { TimeUnscaledDeltaTime, TimeDeltaTime, TimeFixedUnscaledDeltaTime, TimeFixedDeltaTime }

    /// <summary>
    /// Target0 to Target7 and GlobalTarget0 to GlobalTarget11 become indexes by subtracting their
    /// first member, so each run must stay contiguous and GlobalTarget0 must follow the last
    /// Target.
    /// </summary>
    public enum TimelineGameObjectType
    {
        UseExistingGameObject, Owner,
        Target0, Target1, Target2, Target3, Target4, Target5, Target6, Target7,
        GlobalTarget0, GlobalTarget1, GlobalTarget2, GlobalTarget3, GlobalTarget4, GlobalTarget5,
        GlobalTarget6, GlobalTarget7, GlobalTarget8, GlobalTarget9, GlobalTarget10, GlobalTarget11
    }

    public enum GameCharacterFacing { None, Left, Right, LeftImmediate, RightImmediate }

    public enum GameCharacterLocomotionState { None, Walk, WalkNoAnimation, Jump }

    [Serializable]
    public class TimelineEvent
    {
        /// <summary>
        /// Picks the event factory whose ID constant equals this value; an id with no factory drops
        /// the event with a warning.
        /// </summary>
        public int factoryId;
        /// <summary>
        /// Same units as the clock RunTimeline sums from deltaTime; start is when the slot is due
        /// and start + length is what SkipCutscene() treats as its end.
        /// </summary>
        public float start;
        public float length;
        public int[] intValues;
        public bool[] boolValues;
        public float[] floatValues;
        public string[] stringValues;
        public GameObject[] gameObjectValues;
        public Vector3[] vectorValues;
        public UnityEngine.Object[] objectValues;
        public Color[] colorValues;
    }

    [Serializable]
    public class Timeline
    {
        /// <summary>
        /// Selects the track factory that binds gameObject at each reset; an unknown id falls back
        /// to the default, which binds it unchanged.
        /// </summary>
        public int factoryId;
        public GameObject gameObject;
        public TimelineEvent[] timelineEvents;
        /// <summary>
        /// Runtime binding, filled by the track factory on every ResetCutscene and not saved with
        /// the asset.
        /// </summary>
        [NonSerialized] public GameObject timelineGameObject;

        public GameObject GetTimelineGameObject(CutsceneTimeline cutsceneTimeline)
        {
            return timelineGameObject;
        }

        public void SetTimelineGameObject(CutsceneTimeline cutsceneTimeline, GameObject timelineGameObject)
        {
            this.timelineGameObject = timelineGameObject;
        }

        /// <summary>
        /// UseExistingGameObject returns the given object even without a cutscene; every other kind
        /// gives null without one. Target3 becomes GetTarget(3) and GlobalTarget10 becomes
        /// GetGlobalTarget(10) by enum subtraction.
        /// </summary>
        public static GameObject GetTimelineGameObjectTarget(GameObject gameObject, TimelineGameObjectType type, CutsceneTimeline cutsceneTimeline)
        {
            if (type == TimelineGameObjectType.UseExistingGameObject)
            {
                return gameObject;
            }
            if (cutsceneTimeline == null)
            {
                return null;
            }
            if (type == TimelineGameObjectType.Owner)
            {
                return cutsceneTimeline.GetOwner();
            }
            if (type < TimelineGameObjectType.GlobalTarget0)
            {
                return cutsceneTimeline.GetTarget(type - TimelineGameObjectType.Target0);
            }
            return GetGlobalTarget(type - TimelineGameObjectType.GlobalTarget0);
        }
    }

    public abstract class CutsceneTimelineEventFactory
    {
        /// <summary>
        /// CollectFactories reads a public const int named ID from each subclass or an ancestor
        /// below this base, so this base's own value is never used as a key.
        /// </summary>
        public const int ID = 0;

        public abstract CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, TimelineEvent timelineEvent);
    }

    public class CutsceneTimelineFactory
    {
        public virtual void SetTimelineGameObject(Timeline timeline, GameObject timelineGameObject)
        {
            timeline.timelineGameObject = timelineGameObject;
        }
    }

    private class EventSlot
    {
        public Timeline timeline;
        public float start;
        public float length;
        public CutsceneTimelineEvent timelineEvent;
        public int state;
    }

    /// <summary>
    /// A slot goes from WAITING to RUNNING to DONE, or straight to DONE when StartEvent reports it
    /// finished; jumps move slots back to WAITING or forward to DONE.
    /// </summary>
    private const int WAITING = 0, RUNNING = 1, DONE = 2;
    private enum Jump { None, Loop, While, Skip }

    /// <summary>
    /// Built on first use by reflection and shared by every cutscene from then on.
    /// </summary>
    private static Dictionary<int, CutsceneTimelineEventFactory> eventFactories;
    private static Dictionary<int, CutsceneTimelineFactory> trackFactories;
    private static readonly CutsceneTimelineFactory defaultTrackFactory = new CutsceneTimelineFactory();

    public TimelineTimeType timeType = TimelineTimeType.TimeDeltaTime;
    public Timeline[] timelines;

    private EventSlot[] slots;
    private float clock;
    private bool running;
    private bool finished;
    private bool inRun;
    private int runId;
    private Jump jump;
    /// <summary>
    /// Only the last jump requested before ApplyJump runs takes effect, since each request
    /// overwrites jump and jumpTime.
    /// </summary>
    private float jumpTime;

    public override void ResetCutscene()
    {
        base.ResetCutscene();
        // Slots are built on the first reset and reused by every later reset.
        if (slots == null)
        {
            CreateEvents();
        }
        // Bumping runId makes a RunTimeline loop still on the stack (an event restarted the
        // cutscene) stop and drop the state it was about to store.
        runId++;
        clock = 0f;
        jump = Jump.None;
        foreach (EventSlot slot in slots)
        {
            slot.state = WAITING;
            slot.timelineEvent.ResetEvent(owner);
        }
        if (timelines != null)
        {
            foreach (Timeline timeline in timelines)
            {
                GetTrackFactory(timeline.factoryId).SetTimelineGameObject(timeline, timeline.gameObject);
            }
        }
        running = true;
        finished = false;
        CutsceneTimelineSystem.Register(this);
    }

    public override void FinishCutscene()
    {
        // Only a running cutscene stops its RUNNING events; a second FinishCutscene just
        // unregisters again.
        if (running)
        {
            foreach (EventSlot slot in slots)
            {
                if (slot.state == RUNNING)
                {
                    slot.timelineEvent.StopEvent();
                }
            }
        }
        runId++;
        running = false;
        finished = true;
        CutsceneTimelineSystem.Unregister(this);
    }

    public override bool IsFinished()
    {
        return finished;
    }

    public override bool IsRunning()
    {
        return running;
    }

    public void RunTimeline(float deltaTime)
    {
        if (!running)
        {
            return;
        }
        // The clock moves before any slot is checked: with clock 0 and deltaTime 0.5, a slot
        // starting at 0.3 starts this tick.
        clock += deltaTime;
        int id = runId;
        inRun = true;
        for (int i = 0; i < slots.Length && id == runId; i++)
        {
            EventSlot slot = slots[i];
            int state = slot.state;
            if (state == WAITING && slot.start <= clock)
            {
                // A slot started this tick is not run until the next one, because the RUNNING
                // branch is an else; StartEvent returning true marks it DONE at once.
                state = slot.timelineEvent.StartEvent(this, slot.timeline, slot.start, slot.length) ? DONE : RUNNING;
            }
            else if (state == RUNNING && (!slot.timelineEvent.IsValid() || slot.timelineEvent.RunEvent(clock, deltaTime)))
            {
                // A no longer valid event is marked DONE without RunEvent being called.
                state = DONE;
            }
            // An event that restarted or stopped this cutscene reports on a run that is over.
            if (id == runId)
            {
                // Stored before ApplyJump so a jump this event asked for can still move this very
                // slot back to WAITING; slots before i are not revisited this tick even if
                // rewound.
                slot.state = state;
                ApplyJump();
            }
        }
        inRun = false;
        // Array.TrueForAll is true on an empty array, so a cutscene with no events finishes on its
        // first tick.
        if (id == runId && Array.TrueForAll(slots, s => s.state == DONE))
        {
            FinishCutscene();
        }
    }

    public void LoopCutscene(float time)
    {
        RequestJump(Jump.Loop, time);
    }

    public void WhileCutscene(float time)
    {
        RequestJump(Jump.While, time);
    }

    public void SkipCutscene(float time)
    {
        RequestJump(Jump.Skip, time);
    }

    /// <summary>
    /// Skips to the end of the last event.
    /// </summary>
    public override void SkipCutscene()
    {
        // Example: slots (start 0, length 2) and (start 1, length 3) give end 4; with no slots end
        // stays 0.
        float end = 0f;
        if (slots != null)
        {
            foreach (EventSlot slot in slots)
            {
                end = Mathf.Max(end, slot.start + slot.length);
            }
        }
        SkipCutscene(end);
    }

    private void RequestJump(Jump kind, float time)
    {
        if (!running)
        {
            return;
        }
        jump = kind;
        jumpTime = time;
        // Inside RunTimeline the slot loop applies the jump once the current event has returned;
        // outside it, the jump is applied at once.
        if (!inRun)
        {
            ApplyJump();
        }
    }

    /// <summary>
    /// Applied after the requesting event has returned, so its "finished" result never hides the
    /// jump. Loop and While leave the events' own state (loop counters) alone: no ResetEvent.
    /// </summary>
    private void ApplyJump()
    {
        Jump kind = jump;
        jump = Jump.None;
        if (kind == Jump.None)
        {
            return;
        }
        foreach (EventSlot slot in slots)
        {
            if (kind == Jump.Skip)
            {
                // Each slot not yet DONE that starts before jumpTime is asked to skip and told
                // whether it was running; it becomes DONE only if SkipEvent returns true,
                // otherwise it keeps its state.
                if (slot.state != DONE && slot.start < jumpTime && slot.timelineEvent.SkipEvent(this, slot.timeline, slot.state == RUNNING))
                {
                    slot.state = DONE;
                }
            }
            else if (slot.start >= jumpTime && (kind == Jump.Loop || !slot.timelineEvent.IsWhileRunning(slot.state == RUNNING)))
            {
                // Loop sends every slot starting at or after jumpTime back to WAITING, RUNNING
                // ones included; While spares those whose IsWhileRunning returns true. Example:
                // Loop(2) with slots at 1, 2 and 3 rewinds the last two; with deltaTime 0.1 the
                // next tick's clock is 2.1 and the slot at 2 starts again.
                slot.state = WAITING;
            }
        }
        // Set for every kind, so the next RunTimeline counts on from jumpTime.
        clock = jumpTime;
        if (kind == Jump.Skip)
        {
            base.SkipCutscene();
        }
    }

    private void CreateEvents()
    {
        List<EventSlot> list = new List<EventSlot>();
        if (timelines != null)
        {
            foreach (Timeline timeline in timelines)
            {
                if (timeline.timelineEvents == null)
                {
                    continue;
                }
                foreach (TimelineEvent data in timeline.timelineEvents)
                {
                    // Each serialized event gets its own instance from the factory; slots keep
                    // track order, then event order within a track, which is the order RunTimeline
                    // visits them.
                    if (GetEventFactories().TryGetValue(data.factoryId, out CutsceneTimelineEventFactory factory))
                    {
                        list.Add(new EventSlot { timeline = timeline, start = data.start, length = data.length, timelineEvent = factory.Create(this, data) });
                    }
                    else
                    {
                        Debug.LogWarning("CutsceneTimeline " + name + ": no event factory with id " + data.factoryId);
                    }
                }
            }
        }
        slots = list.ToArray();
    }

    private void OnDestroy()
    {
        // Keeps CutsceneTimelineSystem from ticking a destroyed cutscene.
        CutsceneTimelineSystem.Unregister(this);
    }

    /// <summary>
    /// Immediate variants also call ForceRotationEnd after starting the turn; None does nothing.
    /// </summary>
    public static void StartGameCharacterFacing(GameCharacter gameCharacter, GameCharacterFacing facing)
    {
        switch (facing)
        {
            case GameCharacterFacing.Left:
                gameCharacter.StartFacingLeft();
                break;
            case GameCharacterFacing.Right:
                gameCharacter.StartFacingRight();
                break;
            case GameCharacterFacing.LeftImmediate:
                gameCharacter.StartFacingLeft();
                gameCharacter.ForceRotationEnd();
                break;
            case GameCharacterFacing.RightImmediate:
                gameCharacter.StartFacingRight();
                gameCharacter.ForceRotationEnd();
                break;
        }
    }

    public static GameObject GetPlayerByName(GamePlayer.PlayerName playerName)
    {
        GamePlayer gamePlayer = GamePlayer.FindPlayerByName(playerName);
        // Null when no player has that name.
        return gamePlayer != null ? gamePlayer.gameObject : null;
    }

    private static Dictionary<int, CutsceneTimelineEventFactory> GetEventFactories()
    {
        return eventFactories ??= CollectFactories<CutsceneTimelineEventFactory>();
    }

    private static CutsceneTimelineFactory GetTrackFactory(int id)
    {
        trackFactories ??= CollectFactories<CutsceneTimelineFactory>();
        // Unknown ids use the shared default, which CollectFactories never registers because it is
        // the base type itself.
        return trackFactories.TryGetValue(id, out CutsceneTimelineFactory factory) ? factory : defaultTrackFactory;
    }

    /// <summary>
    /// One instance of every concrete subclass, keyed by the `ID` constant declared nearest to it.
    /// </summary>
    private static Dictionary<int, T> CollectFactories<T>() where T : class
    {
        Dictionary<int, T> factories = new Dictionary<int, T>();
        foreach (Type type in typeof(CutsceneTimeline).Assembly.GetTypes())
        {
            if (type.IsAbstract || !typeof(T).IsAssignableFrom(type) || type == typeof(T))
            {
                continue;
            }
            // Walks from the subclass up toward the base, stopping before it, so a subclass
            // without its own ID uses its nearest ancestor's; if no type below the base declares
            // one, the subclass is not registered.
            for (Type t = type; t != typeof(T); t = t.BaseType)
            {
                FieldInfo field = t.GetField("ID", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
                // IsLiteral keeps only const fields, so a static readonly ID is not read.
                if (field != null && field.IsLiteral)
                {
                    // Each type needs a public parameterless constructor for
                    // Activator.CreateInstance; when two types share an ID, the one reached later
                    // in GetTypes replaces the earlier.
                    factories[(int)field.GetRawConstantValue()] = (T)Activator.CreateInstance(type);
                    break;
                }
            }
        }
        return factories;
    }
}
