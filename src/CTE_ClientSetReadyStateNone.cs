/*
 * Cutscene timeline event that resets the local network player's ready state through
 * FreeBladesNetworkPlayer.ClientSetReadyStateNone, both when it starts and when it is skipped
 * before starting; the factory builds a fresh instance for every timeline entry.
 */
using UnityEngine;
using SolvaVo.FreeBlades;

public class CTE_ClientSetReadyStateNone : CutsceneTimelineEvent
{
    public CTE_ClientSetReadyStateNone() { }

    public override string Info()
    {
        return "CTE_ClientSetReadyStateNone";
    }

    public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
    {
        ResetTimer(start, length);
        StartEvent();
        // Returns true only for zero or negative length, e.g. length 0 gives true and length 1.5
        // gives false.
        return length <= 0;
    }

    void StartEvent()
    {
        FreeBladesNetworkPlayer.ClientSetReadyStateNone();
    }

    public override bool IsValid()
    {
        return true;
    }

    public override bool SkipEvent(
        CutsceneTimeline cutsceneTimeline, 
        CutsceneTimeline.Timeline timeline, 
        bool IsRunning)
    {
        // If the event is already running, the ready-state call was already made at start, so it
        // is not repeated.
        if (!IsRunning)
        {
            StartEvent();
        }

        return true;
    }
}

public class CTE_ClientSetReadyStateNone_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
{
    public const int ID = 2610;

    public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
    {
        return new CTE_ClientSetReadyStateNone();
    }
}
