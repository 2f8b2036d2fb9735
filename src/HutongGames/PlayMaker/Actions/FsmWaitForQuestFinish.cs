/*
 * Waits for QuestManager to report the quest named in questName finished, then sends
 * IsQuestFinishedEvent and finishes. A null or empty quest name counts as already finished on
 * entry. Otherwise the check runs on entry and then every frame.
 */
using UnityEngine.Rendering.PostProcessing;
using SolvaVo.FreeBlades;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Quest")]
    [Tooltip("Klasa do sprawdzania czy quest się skończył")]
	public class FsmWaitForQuestFinish : FsmStateAction
	{
        [RequiredField]
        [Tooltip("Nazwa questu")]
        public FsmString questName;

        [RequiredField]
		[Tooltip("Event:quest został ukończony")]
		public FsmEvent IsQuestFinishedEvent;

        public override void Reset()
		{

        }

        public override void OnEnter()
        {
            if(string.IsNullOrEmpty(questName.Value))
            {
                Fsm.Event(IsQuestFinishedEvent);
                Finish();
            }
            else if (QuestManager.IsQuestFinished(questName.Value))
            {
                Fsm.Event(IsQuestFinishedEvent);
                Finish();
            }
        }
        public override void OnUpdate()
        {
            // Only reached with a non-empty name, since the empty case finishes in OnEnter.
            if (QuestManager.IsQuestFinished(questName.Value))
            {
                Fsm.Event(IsQuestFinishedEvent);
                Finish();
            }
        }
	}
}
