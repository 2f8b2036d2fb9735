/*
 * PlayMaker action that opens a menu prefab through MainMenuCanvas and, when the menu appears,
 * asks the other network players to open the same menu by prefab array and id. It can skip itself
 * for tutorials that are turned off in settings. It then either finishes at once or, when
 * WaitForMenuHide is set, finishes once the menu is gone, inactive and no longer animating.
 */
namespace SolvaVo.FreeBlades
{
    [HutongGames.PlayMaker.ActionCategory("Menu")]
    [HutongGames.PlayMaker.Tooltip("Otwiera menu")]
    public class FsmShowMenu : FsmStateActionWithComment
    {
        [HutongGames.PlayMaker.RequiredField]
        [HutongGames.PlayMaker.Tooltip("Prefab menu")]
        public HutongGames.PlayMaker.FsmGameObject MenuGameObject;

        [HutongGames.PlayMaker.RequiredField]
        [HutongGames.PlayMaker.Tooltip("Prefab menu w GameObjectArray obiekcie, zamiast menugameobject w multiplayer")]
        public HutongGames.PlayMaker.FsmGameObject MenuPrefabArrayObject;

        [HutongGames.PlayMaker.Tooltip("Id prefabu menu w GameObjectArray obiekcie, zamiast menugameobject w multiplayer")]
        public HutongGames.PlayMaker.FsmInt MenuPrefabArrayId;

        public HutongGames.PlayMaker.FsmEvent finishEvent;

        public HutongGames.PlayMaker.FsmBool WaitForMenuHide;

        public HutongGames.PlayMaker.FsmBool IsTutorial;
        public HutongGames.PlayMaker.FsmEvent skipTutorialEvent;
        private CustomMenu MenuInstance;

        /// <summary>
        /// Only the fields named here are reset, and MenuPrefabArrayObject, MenuPrefabArrayId and
        /// the tutorial fields keep their values.
        /// </summary>
        public override void Reset()
        {
            MenuGameObject = null;
            finishEvent = null;
            WaitForMenuHide = false;
            MenuInstance = null;
        }

        public override void OnEnter()
        {
            // A tutorial menu with tutorials turned off fires skipTutorialEvent instead of
            // finishEvent and ends the action without showing anything.
            if (IsTutorial.Value && !Settings.Values.Gameplay_Tutorials)
            {
                MenuInstance = null;
                Fsm.Event(skipTutorialEvent);
                Finish();
                return;
            }
            if (MenuGameObject.Value != null)
            {
                // All players are set to waiting before the menu opens. If ShowMenu returns no
                // instance, they are set back to none and no network message is sent.
                FreeBladesNetworkPlayer.SetAllReadyStateWaiting();
                MenuInstance = MainMenuCanvas.ShowMenu(MenuGameObject.Value);
                if (MenuInstance != null)
                {
                    // Only the prefab array and id are sent over the network, not the local
                    // MenuGameObject.
                    FreeBladesNetworkPlayer.MainMenuCanvasShowMenu(SynchronizationType.FromServerOnly, MenuPrefabArrayObject.Value, MenuPrefabArrayId.Value);
                }
                else
                {
                    FreeBladesNetworkPlayer.SetAllReadyStateNone();
                }
            }
            else
            {
                MenuInstance = null;
            }
            // Without waiting, finishEvent fires in the same frame, even if no menu was shown.
            if (!WaitForMenuHide.Value)
            {
                Fsm.Event(finishEvent);
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (WaitForMenuHide.Value)
            {
                // With no instance, for example when MenuGameObject was null, the action finishes
                // on its first update.
                if (MenuInstance == null || (!MenuInstance.gameObject.activeSelf && !MenuInstance.IsAnimating))
                {
                    Fsm.Event(finishEvent);
                    Finish();
                }
            }
        } 
    }
}
