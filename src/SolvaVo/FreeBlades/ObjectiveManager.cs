/*
 * Singleton registry that maps objective ids to their ObjectiveBase components. Objectives add and
 * remove themselves from OnEnable and OnDisable through the static register methods, and HUD code
 * finds them with GetObjectiveWithId. While enabled, the manager listens to GameConfig level
 * events. It resets every registered objective on level restart, checkpoint restart and level
 * exit, and does nothing on a checkpoint save.
 */
using System.Collections.Generic;
using SolvaVo.Collections;

namespace SolvaVo.FreeBlades
{
    public class ObjectiveManager : Singleton<ObjectiveManager>
    {
        /// <summary>
        /// Keyed by objective id. Objectives with a null or empty id are not stored, and neither is
        /// a second objective whose id is already present.
        /// </summary>
        private Dictionary<string, ObjectiveBase> objectiveDictionary = new Dictionary<string, ObjectiveBase>();

        #region Behavoiur Methods
        private void OnEnable ()
        {
            AddGameListeners();
        }
        private void OnDisable ()
        {
            RemoveGameListeners();
        }
        #endregion Behavoiur Methods

        #region Game Listeners
        private void AddGameListeners ()
        {
            GameConfig gameConfig = Singleton<GameConfig>.Instance;
            if (gameConfig != null) {
                gameConfig.RegisterActionRestartLevel(ActionRestartLevel);
                gameConfig.RegisterActionRestartCheckpoint(ActionRestartCheckpoint);
                gameConfig.RegisterActionSaveCheckpoint(ActionSaveCheckpoint);
                gameConfig.RegisterActionExitLevel(ActionExitLevel);
            }
        }
        private void RemoveGameListeners ()
        {
            // Listeners are removed through InstanceOnDisable but added through Instance; the same
            // split appears in UnregisterObjective and GetObjectiveWithId.
            GameConfig gameConfig = GameConfig.InstanceOnDisable;
            if (gameConfig != null) {
                gameConfig.UnregisterActionRestartLevel(ActionRestartLevel);
                gameConfig.UnregisterActionRestartCheckpoint(ActionRestartCheckpoint);
                gameConfig.UnregisterActionSaveCheckpoint(ActionSaveCheckpoint);
                gameConfig.UnregisterActionExitLevel(ActionExitLevel);
            }
        }
        private void ActionRestartLevel ()
        {
            ResetAllObjectives();
        }
        private void ActionRestartCheckpoint ()
        {
            ResetAllObjectives();
        }
        private void ActionSaveCheckpoint ()
        {
        }
        private void ActionExitLevel ()
        {
            ResetAllObjectives();
        }
        #endregion Game Listeners

        #region Methods - Objectives
        public void ResetAllObjectives()
        {
            ObjectiveBase objective;
            // ResetObjective changes only objectives not already at NONE, so objectives that are
            // already reset raise no events.
            foreach (KeyValuePair<string, ObjectiveBase> kvp in objectiveDictionary) {
                objective = kvp.Value;
                if (objective != null) {
                    objective.ResetObjective();
                }
            }
        }
        public void FinishAllObjectives()
        {
            ObjectiveBase objective;
            foreach (KeyValuePair<string, ObjectiveBase> kvp in objectiveDictionary) {
                objective = kvp.Value;
                if (objective != null) {
                    objective.FinishObjective();
                }
            }
        }
        #endregion Methods - Objectives

        #region Methods - Register/Unregister Objective
        public static void RegisterObjective (ObjectiveBase objective)
        {
            Instance._RegisterObjective(objective);
        }
        private void _RegisterObjective (ObjectiveBase objective)
        {
            string id = objective.id;
            // The first registration wins: a later objective with the same id is ignored, and
            // lookups keep returning the first one.
            if (!string.IsNullOrEmpty(id) && !objectiveDictionary.ContainsKey(id)) {
                objectiveDictionary[id] = objective;
            }
        }
        public static void UnregisterObjective (ObjectiveBase objective)
        {
            if (InstanceOnDisable != null) {
                Singleton<ObjectiveManager>.InstanceOnDisable._UnregisterObjective(objective);
            }
        }
        private void _UnregisterObjective (ObjectiveBase objective)
        {
            string id = objective.id;
            // Objectives with an empty id were never registered, so they are skipped here too.
            if (!string.IsNullOrEmpty(id) && objectiveDictionary.ContainsKey(id)) {
                objectiveDictionary.Remove(id);
            }
        }
        #endregion Methods - Register/Unregister Objective

        #region Methods - GetObjectiveWithId
        /// <summary>
        /// Returns null when the manager is unavailable, when the id is null or empty, or when
        /// nothing is registered under that id, so callers must check the result.
        /// </summary>
        public static ObjectiveBase GetObjectiveWithId (string id)
        {
            if (Singleton<ObjectiveManager>.InstanceOnDisable != null) {
                return Singleton<ObjectiveManager>.InstanceOnDisable._GetObjectiveWithId(id);
            }
            return null;
        }
        private ObjectiveBase _GetObjectiveWithId (string id)
        {
            if (string.IsNullOrEmpty(id)) {
                return null;
            }
            if (objectiveDictionary.ContainsKey(id)) {
                return objectiveDictionary[id];
            } else {
                return null; 
            }
        }
        #endregion Methods - GetObjectiveWithId
    }
}
