/*
 * Three concrete chain steps for the action queue. A test step finishes by itself after a fixed
 * wait on a coroutine. The two host steps ask MirrorNetworkManager to start or stop hosting. They
 * finish when a matching message reaches the handlers they hook in RegisterMessages and unhook in
 * UnregisterMessages.
 */
using SolvaVo.Collections;
using SolvaVo.Networking.Internal;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.Networking
{
    public class CustomEditorTestAction : CustomAction
    {
        MonoBehaviour testMonoBehaviour;
        float testTimer;
        IEnumerator testCoroutine;
        bool success;

        public CustomEditorTestAction(MonoBehaviour testMonoBehaviour, float testTimer, bool success = true)
        {
            this.testMonoBehaviour = testMonoBehaviour;
            this.testTimer = testTimer;
            this.success = success;
        }

        public override string Info()
        {
            return "CustomEditorTestAction testTimer: " + testTimer + " success: " + success;
        }

        /// <summary>
        /// Waits five seconds of unscaled real time, then reports Success or Error(0) according to
        /// the constructor flag.
        /// </summary>
        private IEnumerator CreateTestCoroutine()
        {
            yield return new WaitForSecondsRealtime(5.0f);

            if (success)
            {
                Success();
            }
            else
            {
                Error(0);
            }
        }

        public override void InitAction()
        {
            testCoroutine = CreateTestCoroutine();
            // The coroutine runs on the supplied MonoBehaviour, and its reference is kept so
            // CancelAction can stop it.
            testMonoBehaviour.StartCoroutine(testCoroutine);
        }

        public override void CancelAction()
        {
            // Stopping first keeps the wait from also reporting a result after this cancel reports
            // ERROR_CODE_USER_CANCEL.
            testMonoBehaviour.StopCoroutine(testCoroutine);
            Error(CustomAction.ERROR_CODE_USER_CANCEL);
        }

        public override void RegisterMessages()
        {
        }

        public override void UnregisterMessages()
        {
        }
    }

    public class InitNetworkHostAction : CustomAction
    {
        public InitNetworkHostAction()
        {
        }

        public override string Info()
        {
            return "InitNetworkHostAction";
        }

        public override void InitAction()
        {
            // The handlers are already in place here, because CustomAction.Start calls
            // RegisterMessages before InitAction.
            MirrorNetworkManager.StartHost(4444, 5444, null);
        }

        public override void CancelAction()
        {
            MirrorNetworkManager.CancelStartHost();
        }

        public override void RegisterMessages()
        {
            // UnregisterMessages must pass the same ids and methods: method-group delegates
            // compare equal by target and method, which is what lets the later removal find these
            // entries.
            MirrorNetworkManager.RegisterHandler(1, NetworkServerAlreadyActiveError);
            MirrorNetworkManager.RegisterHandler(2, NetworkServerConfigureError);
            MirrorNetworkManager.RegisterHandler(3, NetworkServerListenError);
            MirrorNetworkManager.RegisterHandler(6, NetworkServerConnected);
        }

        public override void UnregisterMessages()
        {
            MirrorNetworkManager.UnregisterHandler(1, NetworkServerAlreadyActiveError);
            MirrorNetworkManager.UnregisterHandler(2, NetworkServerConfigureError);
            MirrorNetworkManager.UnregisterHandler(3, NetworkServerListenError);
            MirrorNetworkManager.UnregisterHandler(6, NetworkServerConnected);
        }

        /// <summary>
        /// A server that is already active is taken as success, so the step does not fail when
        /// hosting was started earlier.
        /// </summary>
        private void NetworkServerAlreadyActiveError(EngineMessage msg)
        {
            Success();
        }

        private void NetworkServerConfigureError(EngineMessage msg)
        {
            Error(CustomAction.ERROR_CODE_DEFAULT);
        }

        private void NetworkServerListenError(EngineMessage msg)
        {
            Error(CustomAction.ERROR_CODE_DEFAULT);
        }

        private void NetworkServerConnected(EngineMessage msg)
        {
            Success();
        }
    }

    public class DestroyNetworkServerAction : CustomAction
    {
        public DestroyNetworkServerAction()
        {
        }

        public override string Info()
        {
            return "DestroyNetworkServerAction";
        }

        public override void InitAction()
        {
            MirrorNetworkManager.MassStopHost();
        }

        public override void CancelAction()
        {
            MirrorNetworkManager.CancelMassStopHost();
        }

        public override void RegisterMessages()
        {
            MirrorNetworkManager.RegisterHandler(10, NetworkServerShutdown);
            MirrorNetworkManager.RegisterHandler(34, NetworkServerAlreadyNotActiveError);
            MirrorNetworkManager.RegisterHandler(3, NetworkServerListenError);
        }

        public override void UnregisterMessages()
        {
            MirrorNetworkManager.UnregisterHandler(10, NetworkServerShutdown);
            MirrorNetworkManager.UnregisterHandler(34, NetworkServerAlreadyNotActiveError);
            MirrorNetworkManager.UnregisterHandler(3, NetworkServerListenError);
        }

        /// <summary>
        /// Stopping a server that is not active counts as success, so the step can run whatever the
        /// host's current state.
        /// </summary>
        private void NetworkServerAlreadyNotActiveError(EngineMessage msg)
        {
            Success();
        }

        private void NetworkServerShutdown(EngineMessage msg)
        {
            Success();
        }

        /// <summary>
        /// Same id and handler name as in InitNetworkHostAction; here it fails the teardown step.
        /// </summary>
        private void NetworkServerListenError(EngineMessage msg)
        {
            Error(CustomAction.ERROR_CODE_DEFAULT);
        }
    }
}
