/*
 * Keeps quest progress as one byte per quest name, along with a set of currently active action
 * names. Static methods forward to the singleton Instance. A quest that was never set reads as
 * QUEST_NOT_STARTED. Setting an action notifies registered listeners before the set changes, so a
 * listener that queries GetAction still sees the previous state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SolvaVo.Collections;


namespace SolvaVo.FreeBlades
{
	public class QuestManager : Singleton<QuestManager>
	{
		private Dictionary<string, byte> questProgress = new Dictionary<string, byte>();
		
		public const byte QUEST_NOT_STARTED = 0;
		/// <summary>
		/// Progress is compared only by equality, so a stored byte other than these four constants
		/// matches none of the IsQuest checks.
		/// </summary>
		public const byte QUEST_RESTARTING = 2;
		public const byte QUEST_RUNNING = 10;
		public const byte QUEST_FINISHED = 20;
		

		public static void ResetQuestProgress()
		{
			Instance._ResetQuestProgress();
		}

		private void _ResetQuestProgress()
		{
			questProgress.Clear();
		}

		
		public static void LoadQuestProgress()
		{
			Instance._LoadQuestProgress();
		}

		private void _LoadQuestProgress() {
		}

		public static string[] GetQuestsFinished() {
			return Instance._GetQuestsFinished();
		}

		private string[] _GetQuestsFinished() {
			List<string> quests = new List<string>();
			foreach (var pair in questProgress)
            {
				// Only quests stored with exactly QUEST_FINISHED are returned, in the dictionary's
				// enumeration order; if there are none, the array is empty.
				if(pair.Value == QUEST_FINISHED)
                {
					quests.Add(pair.Key);
                }
            }
			return quests.ToArray();

		}

		public static void SaveQuestProgress()
		{
			Instance._SaveQuestProgress();
		}

		
		private void _SaveQuestProgress()
		{
			
		}


		public static bool IsQuestNotStarted(string questName)
		{
			return GetQuestProgress(questName) == QUEST_NOT_STARTED;
		}

		public static bool IsQuestRestarting(string questName)
		{
			return GetQuestProgress(questName) == QUEST_RESTARTING;
		}

		public static bool IsQuestRunning(string questName)
		{
			return GetQuestProgress(questName) == QUEST_RUNNING;
		}

		public static bool IsQuestFinished(string questName)
		{
			return GetQuestProgress(questName) == QUEST_FINISHED;
		}

		public static byte GetQuestProgress(string questName)
		{
			return Instance._GetQuestProgress(questName);
		}

		private byte _GetQuestProgress(string questName)
		{
			byte progress;
			if (questProgress.TryGetValue(questName, out progress))
			{
				return progress;
			}

			return QUEST_NOT_STARTED;  // returns 0 as default value when it doesn't find questProgress element for a given key
		}


		public static bool SetQuestProgress(string questName, byte questProgress)
		{
			return Instance._SetQuestProgress(questName, questProgress);
		}

		private bool _SetQuestProgress(string questName, byte _questProgress)
		{
			// Overwrites any earlier value without checking it against the constants, and always
			// returns true.
			questProgress[questName] = _questProgress;

			return true;
		}


		// actions:


		private HashSet<string> activeActions = new HashSet<string>();

		// calls
		// ----------------------------------------------------------------------------
		// FSM_ClearQuestActions
		public static void ClearActions()
		{
			Instance._ClearActions();
		}

		private void _ClearActions()
		{
			activeActions.Clear();
		}

		
		// FSM_GetQuestAction
		public static bool GetAction(string actionName)
		{
			return Instance._GetAction(actionName);
		}

		private bool _GetAction(string actionName)
		{
			return activeActions.Contains(actionName);
		}


		// FSM_GetQuestActionSwitch
		public static int SwitchAction(string[] actionNames, int actionCount)
		{
			return Instance._SwitchAction(actionNames, actionCount);
		}

		private int _SwitchAction(string[] actionNames, int actionCount)
		{
			// Scans only the first actionCount names and returns the index of the first active
			// one, or -1. For example, with ["a","b","c"], count 2 and only "c" active, the result
			// is -1. actionCount must not exceed the array length.
			for (int i = 0; i < actionCount; ++i)
			{
				if (activeActions.Contains(actionNames[i]))
				{
					
					return i;
				}
			}

			return -1;
		}


		// FSM_SetQuestAction
		public static void SetAction(string actionName, bool _actionState)
		{
			Instance._SetAction(actionName, _actionState);
		}

		private static void ActionSetAction(string actionName, bool _actionState)
		{
			actionSetAction_?.Invoke(actionName, _actionState);
		}

		private static Action<string, bool> actionSetAction_;
		public static void RegisterActionSetAction(System.Action<string, bool> _event)
		{
			actionSetAction_ -= _event;
			actionSetAction_ += _event;
		}

		public static void UnregisterActionSetAction(Action<string, bool> _event)
		{
			actionSetAction_ -= _event;
		}

		private void _SetAction(string actionName, bool _actionState)
		{
			// Listeners see the requested state before it is stored. Removing a name that is not
			// active, or adding one that already is, leaves the set unchanged, but listeners are
			// still notified.
			ActionSetAction(actionName, _actionState);
			if (_actionState)
			{
				activeActions.Add(actionName);
			}
			else
			{
				activeActions.Remove(actionName);
			}
		}
	}

}
