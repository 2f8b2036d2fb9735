/*
 * Plays the decal named by Key at the target's transform through SceneFxManager, serving as the
 * start hook of the decal base class. It resolves the target again instead of reading
 * activeTargetGameObject, so it stays correct when the base's SkipEvent calls it after a failed
 * lookup.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_DecalDisplay : CTE_DecalAction
    {
        string Key;

        public CTE_DecalDisplay(CutsceneTimeline.TimelineGameObjectType targetGameObjectType, GameObject targetGameObject, string Key)
        {
            this.Key = Key;
            this.targetGameObjectType = targetGameObjectType;
            this.targetGameObject = targetGameObject;
        }

        protected override void AudioSourceStartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            GameObject target = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget(targetGameObject, targetGameObjectType, cutsceneTimeline);
            if (target == null) return;
            SceneFxManager.PlayDecal(Key, target.transform);
        }

        public override string Info()
        {
            return "CTE_Decal";
        }

        protected override void AudioSourceSkipEvent(bool IsRunning)
        {
        }
    }
}
