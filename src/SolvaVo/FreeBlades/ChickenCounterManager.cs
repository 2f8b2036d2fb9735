/*
 * Listens to GameConfig's level events and uses them to commit or discard the chicken kills held
 * in ChickenCounter's static counters. Saving a checkpoint adds the uncommitted count to the
 * persisted total. Restarting the level, restarting from a checkpoint, or exiting the level
 * discards the uncommitted kills. ChickenCounter instances report themselves here on enable and
 * disable.
 */
using SolvaVo.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class ChickenCounterManager : Singleton<ChickenCounterManager>
	{
		private void OnEnable()
		{
			GameConfig gameConfig = GameConfig.Instance;
			if (gameConfig != null)
			{
				gameConfig.RegisterActionRestartLevel(ActionRestartLevel);
				gameConfig.RegisterActionRestartCheckpoint(ActionRestartCheckpoint);
				gameConfig.RegisterActionSaveCheckpoint(ActionSaveCheckpoint);
				gameConfig.RegisterActionExitLevel(ActionExitLevel);
			}			
		}

		private void OnDisable()
		{
			// Unregisters the same four callbacks that OnEnable registered, reaching GameConfig
			// through InstanceOnDisable.
			GameConfig gameConfig = GameConfig.InstanceOnDisable;
			if (gameConfig != null)
			{
				gameConfig.UnregisterActionRestartLevel(ActionRestartLevel);
				gameConfig.UnregisterActionRestartCheckpoint(ActionRestartCheckpoint);
				gameConfig.UnregisterActionSaveCheckpoint(ActionSaveCheckpoint);
				gameConfig.UnregisterActionExitLevel(ActionExitLevel);
			}
		}

		void ActionRestartLevel()
		{
			ResetCheckpintCounter();
		}

		void ActionRestartCheckpoint()
		{
			ResetCheckpintCounter();
		}

		void ActionSaveCheckpoint()
		{
			AddCheckpointCounter();
		}

		void ActionExitLevel()
		{
			ResetCheckpintCounter();
		}

		void ResetCheckpintCounter()
		{
			ChickenCounter.CheckpointGlobalCounter = 0;
			ChickenCounter.ClientCheckpointGlobalCounter = 0;
		}

		void AddCheckpointCounter()
		{
			// Example: persisted 5 and checkpoint 3 give persisted 8, with both counters set to 0.
			// With a checkpoint count of 0, nothing is written and ClientCheckpointGlobalCounter
			// keeps its value.
			if (ChickenCounter.CheckpointGlobalCounter != 0)
			{
				ChickenCounter.SetGlobalCounter(ChickenCounter.GetGlobalCounter() + ChickenCounter.CheckpointGlobalCounter);
				ChickenCounter.CheckpointGlobalCounter = 0;
				ChickenCounter.ClientCheckpointGlobalCounter = 0;
			}
		}

		public static void AddChickenCounter(ChickenCounter chickenCounter)
		{
			Instance._AddChickenCounter(chickenCounter);
		}

		void _AddChickenCounter(ChickenCounter chickenCounter)
		{
		}

		public static void RemoveChickenCounter(ChickenCounter chickenCounter)
		{
			InstanceOnDisable._RemoveChickenCounter(chickenCounter);
		}

		void _RemoveChickenCounter(ChickenCounter chickenCounter)
		{
		}
	}
}
