/*
 * Plays or stops a named scene effect on a target, preferring the target's CharacterFxManager. The
 * manager comes from the target's GameCharacter if there is one, otherwise from a component on the
 * target. With a manager, the effect plays at one of its pivots and is recorded by key, or is
 * stopped by key. Without a manager, the effect can only be played at the target's own transform.
 * On skip, only the stop case is carried out.
 */
using UnityEngine;
using FX;

namespace SolvaVo.FreeBlades
{
    public class CTE_FxGlobal : CTE_FxAction
    {
        string key;
        int PivotId;
        bool Active;

        public CTE_FxGlobal(CutsceneTimeline.TimelineGameObjectType targetGameObjectType, GameObject targetGameObject,
            int PivotId, string key, bool Active)
        {
            this.key = key;
            this.PivotId = PivotId;
            this.targetGameObjectType = targetGameObjectType;
            this.targetGameObject = targetGameObject;
            this.Active = Active;
        }

        protected override void FxStartEvent()
        {
            // Unity's object truth test is used, so a destroyed target also counts as missing.
            if (!activeTargetGameObject) return;

            FX.CharacterFxManager fxManager = null;
            GameCharacter gameCharacter = activeTargetGameObject.GetComponent<GameCharacter>();
            if (gameCharacter != null) fxManager = gameCharacter.GetCharacterFxManager();

            if (fxManager == null) fxManager = activeTargetGameObject.GetComponent<CharacterFxManager>();
            if (fxManager)
            {
                if (Active)
                {
                    // A PivotId outside the Pivots array plays nothing; for example, with 3 pivots
                    // only 0, 1 and 2 play, while -1 and 3 are ignored.
                    if(PivotId >= 0 && PivotId < fxManager.Pivots.Length)
                    {
                        FX.ParticleData pdata = SceneFxManager.Play(key, fxManager.Pivots[PivotId]);
                        // The effect is recorded under the same key that StopSceneFX receives in
                        // the inactive branch below.
                        fxManager.AddToSceneFxMemory(key, pdata);
                    }
                }
                else fxManager.StopSceneFX(key);
            }
            else if (Active) SceneFxManager.Play(key, activeTargetGameObject.transform);
        }

        public override string Info()
        {
            return "CTE_FX key: " + key;
        }

        protected override void AudioSourceSkipEvent(bool IsRunning)
        {
            // Skipping a play event plays nothing, while a stop event still stops its effect.
            if (!Active) FxStartEvent();
        }
    }

    public class CTE_FxGlobal_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 1000;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            CutsceneTimeline.TimelineGameObjectType targetGameObjectType = (CutsceneTimeline.TimelineGameObjectType)timelineEvent.intValues[0];
            GameObject targetGameObject = timelineEvent.gameObjectValues[0];
            // The pivot index comes from intValues[1], after the target kind in intValues[0].
            int PivotId = timelineEvent.intValues[1];
            string Key = timelineEvent.stringValues[0];
            bool Active = timelineEvent.boolValues[0];

            return new CTE_FxGlobal(targetGameObjectType, targetGameObject, PivotId, Key, Active);
        }
    }
}
