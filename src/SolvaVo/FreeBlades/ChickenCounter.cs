/*
 * Counts chicken deaths under this object and activates configured objects when a kill tally
 * reaches a trigger amount. The tally is either this counter's own count or the run total. The run
 * total has two parts. One is a persisted count read and written through ZalteVio under
 * chickenCounterKey. The other is the static CheckpointGlobalCounter, which holds kills not yet
 * committed; ChickenCounterManager adds it into the persisted count on a checkpoint save and
 * zeroes it on a restart or exit. Each local death is reported through FreeBladesNetworkPlayer,
 * and reports from other peers arrive in SynchronizeOnChickenDeath.
 */
using System;
using SolvaVo.Collections;
using SolvaVo.Networking;
using UnityEngine;
using Object = System.Object;

namespace SolvaVo.FreeBlades
{
	public class ChickenCounter : MonoBehaviour, INetworkChildBehaviour
	{
		/// <summary>
		/// Pairs a kill threshold with an object to activate. Local chooses whether Amount is
		/// compared with this counter's own deaths or with the persisted count plus
		/// CheckpointGlobalCounter.
		/// </summary>
		[Serializable]
		public class ChickenActionTrigger
		{
			public int Amount
			{
				get { return amount; }
				private set { amount = value; }
			}

			public bool Local
			{
				get { return local; }
				private set { local = value; }
			}

			[SerializeField] private int amount;

			[SerializeField] private GameObject fsmObject;

			[SerializeField] private bool local;

			public string GetFsmObjectName()
			{
				return fsmObject.name;
			}

			/// <summary>
			/// Only ever sets the object active; nothing here turns it off again.
			/// </summary>
			public void TriggerFSMAction()
			{
				if (fsmObject != null)
				{
					fsmObject?.SetActive(true);
				}
			}
		}

		private const string chickenCounterKey = "ChickenCount";
		private const int achievementCount = 10;

		/// <summary>
		/// Deaths of this counter's own chickens. It is never reset here, and it grows by one per
		/// death, so each Local trigger fires at most once.
		/// </summary>
		private int localCounter;

		/// <summary>
		/// Shared by every counter: uncommitted kills since the last checkpoint, kept at the
		/// highest value seen locally or from the network.
		/// </summary>
		public static int CheckpointGlobalCounter;
		/// <summary>
		/// Uncommitted kills counted on this machine. CheckpointGlobalCounter is raised to this
		/// value whenever it falls behind.
		/// </summary>
		public static int ClientCheckpointGlobalCounter;

		[SerializeField] private ChickenActionTrigger[] chickenActionTriggers;

		private LANSALIX.Chicken[] _allChickens;

		private void Start()
		{
			// The search includes this object itself. Each chicken's callback is set by plain
			// assignment, which replaces whatever handler it held.
			_allChickens = GetComponentsInChildren<LANSALIX.Chicken>();
			foreach (var chicken in _allChickens)
			{
				chicken.OnDeathCallback = OnChickenDeath;
			}

			GameConfig gameConfig = GameConfig.Instance;
		}

		private void OnEnable()
		{
			ChickenCounterManager.AddChickenCounter(this);
		}

		private void OnDisable()
		{
			ChickenCounterManager.RemoveChickenCounter(this);
		}

		private void OnDestroy()
		{
		}

		private void OnChickenDeath()
		{
			localCounter++;
			ClientCheckpointGlobalCounter++;
			bool increaseAchievementCounter = false;
			// Global triggers run only when this death moved CheckpointGlobalCounter up. Example:
			// persisted 5 and both counters 2. The death makes the client count 3, the checkpoint
			// count becomes 3, and a global trigger with Amount 8 fires because 5 + 3 = 8. If the
			// network had already pushed the checkpoint count to 4, it stays 4 and no global
			// trigger fires.
			if (CheckpointGlobalCounter < ClientCheckpointGlobalCounter)
			{
				CheckpointGlobalCounter = ClientCheckpointGlobalCounter;
				increaseAchievementCounter = true;
			}

			if (chickenActionTriggers != null)
			{
				foreach (var chickenActionTrigger in chickenActionTriggers)
				{
					if (chickenActionTrigger.Local)
					{
						// Exact equality, so the trigger fires on the one death that reaches
						// Amount.
						if (localCounter == chickenActionTrigger.Amount)
						{
							chickenActionTrigger.TriggerFSMAction();
						}
					}
					else
					{
						if (increaseAchievementCounter)
						{
							int counter = GetGlobalCounter();
							// Also exact equality. A global amount that a network jump skips over
							// is caught by the range test in SynchronizeOnChickenDeath.
							if (counter + CheckpointGlobalCounter == chickenActionTrigger.Amount)
							{
								chickenActionTrigger.TriggerFSMAction();
							}
						}
					}
				}
			}

			// Sends the client count, not the checkpoint count, to the other peers.
			FreeBladesNetworkPlayer.ChickenCounterOnChickenDeath(SynchronizationType.FromLocalPlayer, this,
				ClientCheckpointGlobalCounter);
		}

		public void SynchronizeOnChickenDeath(int networkCheckpointGlobalCounter)
		{
			if (chickenActionTriggers != null)
			{
				foreach (var chickenActionTrigger in chickenActionTriggers)
				{
					if (!chickenActionTrigger.Local)
					{
						int counter = GetGlobalCounter();
						// Fires each global trigger whose Amount is above the current total and no
						// higher than the network total. Example: persisted 5, checkpoint 2,
						// network 4. Amount 8 fires because 7 < 8 and 9 >= 8; Amount 7 does not.
						// Local triggers are ignored here.
						if (counter + CheckpointGlobalCounter < chickenActionTrigger.Amount &&
							counter + networkCheckpointGlobalCounter >= chickenActionTrigger.Amount)
						{
							chickenActionTrigger.TriggerFSMAction();
						}
					}
				}
			}

			// Raised only, never lowered. ClientCheckpointGlobalCounter is left alone, so the next
			// local death compares against the higher value.
			if (CheckpointGlobalCounter < networkCheckpointGlobalCounter)
			{
				CheckpointGlobalCounter = networkCheckpointGlobalCounter;
			}
		}

		/// <summary>
		/// The persisted part of the total; every threshold test adds CheckpointGlobalCounter to
		/// it.
		/// </summary>
		public static int GetGlobalCounter()
		{
			return BrataDor.Utils.ZalteVio.GetCloudInt(chickenCounterKey, 0);
		}

		public static void SetGlobalCounter(int counter)
		{
			BrataDor.Utils.ZalteVio.SetCloudInt(chickenCounterKey, counter);
		}

		/// <summary>
		/// Zeroes the persisted count and both static counters, then calls AddCloudCounter, and
		/// calls Flush only after the zero has been written.
		/// </summary>
		public static void ResetGlobalCounter()
		{
			SetGlobalCounter(0);
			CheckpointGlobalCounter = 0;
			ClientCheckpointGlobalCounter = 0;
			FreeBladesPlayerPrefsCloudComparer.AddCloudCounter();
			BrataDor.Utils.ZalteVio.Flush();
		}

		/// <summary>
		/// Example: persisted 7 plus checkpoint 3 reaches the achievementCount of 10 and unlocks; 7
		/// plus 2 does not.
		/// </summary>
		public static void UnlockAchievement()
		{
			if (GetGlobalCounter() + CheckpointGlobalCounter >= achievementCount)
			{
				AchievementsManager.UnlockAchievementEasterEgg(SolvaVo.FreeBlades.AchievementId.ChickenChasersAchievement);
			}
		}

		public static bool IsGlobalCounterAchievement()
		{
			return GetGlobalCounter() + CheckpointGlobalCounter >= achievementCount;
		}

		//network-------------
		public NetworkChild NetworkChild
		{
			get
			{
				// InitializeComponents sets the flag whether or not a NetworkChild is found. If
				// the lookup returns null, that null is returned on every later read without
				// retrying.
				if (!initializedComponents)
				{
					InitializeComponents();
				}

				return networkChild_;
			}
		}

		public void InitializeComponents()
		{
			if (networkChild_ == null)
			{
				networkChild_ = GetComponent<NetworkChild>();
			}

			initializedComponents = true;
		}

		private NetworkChild networkChild_;

		private bool initializedComponents = false;

		private bool netServer;
		private bool netClient;

		/// <summary>
		/// True until OnChildStartServer or OnChildStartClient runs, and true again after
		/// OnChildNetworkDestroy.
		/// </summary>
		public bool IsOffline()
		{
			return !netServer && !netClient;
		}

		public void OnChildNetworkDestroy()
		{
			netServer = false;
			netClient = false;
		}

		public void OnChildStartServer()
		{
			netServer = true;
		}

		public void OnChildStartClient()
		{
			netClient = true;
		}
		public void OnChildStartLocalPlayer()
		{
		}

		public void OnChildStartAuthority()
		{
		}

		public void OnChildStopAuthority()
		{
		}

		public virtual bool IsChildDirty()
		{
			return false;
		}

		public virtual void ClearChildDirty()
		{
		}

		public virtual void SetChildDirty()
		{
		}

		/// <summary>
		/// Writes the checkpoint count, then the persisted count. OnChildDeserializeAll reads them
		/// in that order, so the two methods must change together.
		/// </summary>
		public void OnChildSerializeAll(Mirror.NetworkWriter writer)
		{
			writer.WriteInt32(CheckpointGlobalCounter);
			writer.WriteInt32(GetGlobalCounter());
		}

		public void OnChildDeserializeAll(Mirror.NetworkReader reader)
		{
			CheckpointGlobalCounter = reader.ReadInt32();
			// Overwrites this peer's persisted count with the sender's value rather than adding to
			// it.
			SetGlobalCounter(reader.ReadInt32());
		}

		public void OnChildSerializeDelta(Mirror.NetworkWriter writer)
		{
		}

		public void OnChildDeserializeDelta(Mirror.NetworkReader reader)
		{
		}
	}
}
