/*
 * Defines serialized spawn steps and their runtime counterparts. Each SpawnAction is inspector
 * data: a type, begin conditions, a numeric value, a group and a prefab id. GetRunningSpawnAction
 * turns it into a fresh RunningSpawnAction subclass that holds per-run state. SpawnManager calls
 * start() to test the begin conditions, then calls run() each frame with the frame time until the
 * action calls end() and reports finished.
 */
using System;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [Serializable]
    public class SpawnAction
    {
        /// <summary>
        /// The explicit values matter because Unity stores serialized enums by number. Renumbering
        /// them changes what existing assets mean.
        /// </summary>
        public enum BeginCondition
        {
            Now = 0x00,
            NoActiveAction = 0x01,
            NoSpawnedEnemy = 0x02,
        }
        public enum SpawnType
        {
            WaitForSeconds = 0x00,
            WaitForNoEnemy = 0x01,
            Spawn = 0x02,
            WaitForEnemyNumberLessThan = 0x03,
        }
        [SerializeField]
        public BeginCondition[] beginConditions_;
        [SerializeField]
        public SpawnType type_;
        /// <summary>
        /// Meaning depends on type_: seconds to wait for WaitForSeconds, an enemy count for Spawn,
        /// a threshold for WaitForEnemyNumberLessThan. WaitForNoEnemy ignores it. The last two
        /// truncate it to int.
        /// </summary>
        [SerializeField]
        public float value_ = 0.0f;
        [SerializeField]
        public SpawnGroup spawnGroup_;
        /// <summary>
        /// Looked up through PreloadManager.GetGameCharacterPrefab when a Spawn action runs.
        /// </summary>
        [SerializeField]
        public string prefabId_;

        /// <summary>
        /// Builds a new runtime object on each call, so repeated resets never share timers or
        /// finished flags. An unrecognised type falls back to a WaitForSeconds action.
        /// </summary>
        public RunningSpawnAction GetRunningSpawnAction(SpawnManager _spawnManager, int id)
        {
            switch (type_)
            {
                case SpawnType.WaitForSeconds:
                    return new RunningSpawnAction_WaitForSeconds(_spawnManager, this, id);
                case SpawnType.WaitForNoEnemy:
                    return new RunningSpawnAction_WaitForNoEnemy(_spawnManager, this, id);
                case SpawnType.Spawn:
                    return new RunningSpawnAction_Spawn(_spawnManager, this, id);
                case SpawnType.WaitForEnemyNumberLessThan:
                    return new RunningSpawnAction_WaitForEnemyNumberLessThan(_spawnManager, this, id);
                default:
                    return new RunningSpawnAction_WaitForSeconds(_spawnManager, this, id);
            }
        }
    }

    public abstract class RunningSpawnAction
    {
        public int id_ = 0;
        protected SpawnAction spawnAction_;
        protected SpawnManager spawnManager_;
        protected bool finished_;
        public bool finished
        {
            get
            {
                return finished_;
            }
        }
        public RunningSpawnAction(SpawnManager _spawnManager, SpawnAction _spawnAction, int id)
        {
            id_ = id;
            spawnAction_ = _spawnAction;
            spawnManager_ = _spawnManager;
            finished_ = false;
        }
        public virtual bool start()
        {
            // Every listed condition must hold. The first failing one returns false, and an empty
            // list starts at once. Now adds no check.
            for (int beginConditionID = 0; beginConditionID < spawnAction_.beginConditions_.Length; beginConditionID++)
            {
                switch (spawnAction_.beginConditions_[beginConditionID])
                {
                    case SpawnAction.BeginCondition.Now:
                        break;
                    case SpawnAction.BeginCondition.NoActiveAction:
                        if (spawnManager_.IsActiveAction())
                        {
                            return false;
                        }
                        break;
                    case SpawnAction.BeginCondition.NoSpawnedEnemy:
                        if (spawnManager_.IsSpawnedEnemy())
                        {
                            return false;
                        }
                        break;
                }
            }
            return true;
        }
        public abstract void run(float _time);
        public virtual void end()
        {
            // Only sets the flag. Removal from the active list is done by SpawnManager.
            finished_ = true;
        }
    }
    #region RunningSpawnAction_WaitForSeconds
    public class RunningSpawnAction_WaitForSeconds : RunningSpawnAction
    {
        protected float timer_ = 0.0f;
        protected float timerMax_ = 0.0f;
        public RunningSpawnAction_WaitForSeconds(SpawnManager _spawnManager, SpawnAction _spawnAction, int id) : base(_spawnManager, _spawnAction, id)
        {
            timer_ = 0.0f;
            timerMax_ = _spawnAction.value_;
        }
        public override void run(float _time)
        {
            if (finished)
            {
                return;
            }
            // Accumulates frame time. With value_ 2 and 0.5-second frames it ends on the fourth
            // run; with value_ 0 it ends on the first.
            timer_ += _time;
            if (timer_ >= timerMax_)
            {
                end();
            }
        }
    }
    #endregion
    #region RunningSpawnAction_WaitForNoEnemy
    public class RunningSpawnAction_WaitForNoEnemy : RunningSpawnAction
    {
        public RunningSpawnAction_WaitForNoEnemy(SpawnManager _spawnManager, SpawnAction _spawnAction, int id) : base(_spawnManager, _spawnAction, id)
        {
        }
        public override void run(float _time)
        {
            if (finished)
            {
                return;
            }
            // Ends on the first run that sees no active enemies.
            if (GameManager.GetActiveEnemyCount() <= 0)
            {
                end();
            }
        }
    }
    #endregion
    #region RunningSpawnAction_Spawn
    public class RunningSpawnAction_Spawn : RunningSpawnAction
    {
        protected int count_ = 0;
        protected string prefabId = "";
        protected SpawnGroup spawnGroup_ = null;
        public RunningSpawnAction_Spawn(SpawnManager _spawnManager, SpawnAction _spawnAction, int id) : base(_spawnManager, _spawnAction, id)
        {
            // The cast truncates, so a value_ of 3.7 spawns 3.
            count_ = (int)_spawnAction.value_;
            prefabId = _spawnAction.prefabId_;
            spawnGroup_ = _spawnAction.spawnGroup_;
        }
        public override void run(float _time)
        {
            if (finished)
            {
                return;
            }
            GameObject gameCharacterPrefab = PreloadManager.GetGameCharacterPrefab(prefabId);
            // Spawns everything in a single run and ends right after. It ends even when the prefab
            // isn't found, the group is null or the count is zero.
            if (count_ > 0 && gameCharacterPrefab != null && spawnGroup_ != null)
            {
                spawnGroup_.Spawn(SynchronizationType.None, gameCharacterPrefab, count_);
            }
            end();
        }
    }
    #endregion
    #region RunningSpawnAction_WaitForEnemyNumberLessThan
    public class RunningSpawnAction_WaitForEnemyNumberLessThan : RunningSpawnAction
    {
        protected int counter_ = 0;
        public RunningSpawnAction_WaitForEnemyNumberLessThan(SpawnManager _spawnManager, SpawnAction _spawnAction, int id) : base(_spawnManager, _spawnAction, id)
        {
            counter_ = (int)_spawnAction.value_;
        }
        public override void run(float _time)
        {
            if (finished)
            {
                return;
            }
            // Strict comparison: with value_ 3 it ends once two or fewer enemies are active.
            if (GameManager.GetActiveEnemyCount() < counter_)
            {
                end();
            }
        }
    }
    #endregion
}
