/*
 * Runs the SpawnAction list as a queue. ResetSpawnActions, reached through ResetSpawnManager,
 * turns every entry into a runtime action in array order. Start prepares nothing, so the queue
 * stays empty until a reset. Each Update runs the active actions with the frame time, drops
 * finished ones, then tries to activate the next queued action whose begin conditions hold.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class SpawnManager : SpawnManagerBase
    {
        private Queue<RunningSpawnAction> queuedActions_ = new Queue<RunningSpawnAction>();
        private List<RunningSpawnAction> activeActions_ = new List<RunningSpawnAction>();

        private RunningSpawnAction nextAction_ = null;
        [SerializeField]
        public SpawnAction[] spawnActions_;

        private void Start()
        {
            PreloadSpawnActions();
        }

        void Update()
        {
            RunSpawnActions(Time.deltaTime);
        }
        private void PreloadSpawnActions()
        {
        }
        private void InitSpawnActions()
        {
            ResetSpawnActions();
        }
        public override void ResetSpawnManager()
        {
            ResetSpawnActions();
        }
        public void ResetSpawnActions()
        {
            queuedActions_.Clear();
            nextAction_ = null;
            activeActions_.Clear();
            for (int i = 0; i < spawnActions_.Length; i++)
            {
                AddQueuedAction(spawnActions_[i], i);
            }
        }
        private void AddQueuedAction(SpawnAction _spawnAction, int id)
        {
            queuedActions_.Enqueue(_spawnAction.GetRunningSpawnAction(this, id));
        }
        /// <summary>
        /// Also true before the first reset, when nothing has been queued.
        /// </summary>
        public override bool IsFinished()
        {
            return activeActions_.Count == 0 && queuedActions_.Count == 0 && nextAction_ == null;
        }
        public bool IsActiveAction()
        {
            return activeActions_.Count > 0;
        }
        public bool IsSpawnedEnemy()
        {
            return GameManager.GetActiveEnemyCount() > 0;
        }
        public override void FinishSpawnManager()
        {
            DisposeSpawnActions();
        }
        public void DisposeSpawnActions()
        {
            queuedActions_.Clear();
            nextAction_ = null;
            activeActions_.Clear();
        }
        /// <summary>
        /// Activates at most one action per call and returns false on every path. A dequeued action
        /// whose start() fails stays in nextAction_ and is re-tested each frame, holding back the
        /// rest of the queue. Example: for [wait 2 s, spawn with NoActiveAction], frame 1 activates
        /// the wait and frame 2 parks the spawn. The spawn activates on the frame the wait is
        /// removed.
        /// </summary>
        private bool AddNextAction()
        {
            if (nextAction_ != null && nextAction_.start())
            {
                activeActions_.Add(nextAction_);
                nextAction_ = null;
                return false;
            }
            if (nextAction_ == null && queuedActions_.Count > 0)
            {
                nextAction_ = queuedActions_.Dequeue();
                if (nextAction_ != null && nextAction_.start())
                {
                    activeActions_.Add(nextAction_);
                    nextAction_ = null;
                }
            }
            return false;
        }
        private void RunSpawnActions(float _time)
        {
            for (int i = 0; i < activeActions_.Count; i++)
            {
                activeActions_[i].run(_time);
            }
            // Removal walks backwards so RemoveAt doesn't shift unvisited entries. An action added
            // after this first runs on the next frame.
            for (int i = activeActions_.Count - 1; i >= 0; i--)
            {
                if (activeActions_[i].finished)
                {
                    activeActions_.RemoveAt(i);
                }
            }
            while (AddNextAction()) ;
        }
    }
}
