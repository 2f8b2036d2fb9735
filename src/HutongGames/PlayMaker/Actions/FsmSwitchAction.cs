/*
 * Picks an event from a list of named game actions by asking QuestManager.SwitchAction which of
 * them is active. The names are copied once into actionNames and reused on later entries until
 * Reset clears that cache. On entry, a non-negative index sends that entry's actionEvent. If no
 * action is active, NoActionEvent is sent, unless everyFrame is set; in that case OnUpdate polls
 * every frame until an action becomes active.
 */
using SolvaVo.FreeBlades;
using System.Resources;
using static HutongGames.PlayMaker.FsmEventTarget;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("GameAction")]
    [Tooltip("Klasa do sprawdzania czy któraś z akcji się skończyła")]
    public class FsmSwitchAction : FsmStateAction
    {
        /// <summary>
        /// One choice: the action name to test, and the event to send when QuestManager reports
        /// that action as active.
        /// </summary>
        public class FsmActionState
        {
            [RequiredField]
            [Tooltip("Nazwa akcji")]
            public FsmString actionName;

            [RequiredField]
            [Tooltip("Event:akcja jest aktywna")]
            public FsmEvent actionEvent;
        }

        [RequiredField]
        [Tooltip("Akcje do wyboru")]
        public FsmActionState[] actions;
        
        [Tooltip("Event:żadna akcja nie jest aktywna")]
        public FsmEvent NoActionEvent;

        [Tooltip("Będzie sprawdzać w każdej klatce czy jakaś akcja jest odpalona, a jak nie to nic nie robi. Nigdy się nie odpali NoActionEvent")]
        public FsmBool everyFrame;


        private int actionsCount;
        private string[] actionNames;

        public override void Reset()
        {
            actionNames = null;
        }

        /// <summary>
        /// Builds the cache only while actionNames is null. Changes to actions or to their names
        /// after the first entry are ignored until Reset.
        /// </summary>
        private void InitActions()
        {
            if(actionNames == null)
            {
                actionsCount = actions.Length;
                actionNames = new string[actionsCount];
                for (int i = 0; i < actionsCount; i++)
                {
                    actionNames[i] = actions[i].actionName.Value;
                }
            }
        }

        // Code that runs on entering the state.
        public override void OnEnter()
        {
            InitActions();
            int n = GetActionActiveNumber();
            // Any non-negative result is used directly as an index into actions, so it must be
            // below actionsCount.
            if (n >= 0)
            {
                Fsm.Event(actions[n].actionEvent);
                Finish();
                return;
            }
            // With everyFrame set, the action stays running and NoActionEvent is never sent.
            if (!everyFrame.Value)
            {
                Fsm.Event(NoActionEvent);
                Finish();
            }
        }

        /// <summary>
        /// Passes the cached names and their count to QuestManager.SwitchAction. A negative return
        /// means no listed action is active.
        /// </summary>
        private int GetActionActiveNumber()
        {
            return QuestManager.SwitchAction(actionNames, actionsCount);
        }


        // Code that runs every frame.
        public override void OnUpdate()
        {
            // Reuses the names cached on entry and sends only an action's event, never
            // NoActionEvent.
            int n = GetActionActiveNumber();
            if(n>=0)
            {
                Fsm.Event(actions[n].actionEvent);
                Finish();
                return;
            }
        }
    }
}
