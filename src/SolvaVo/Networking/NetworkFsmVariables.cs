/*
 * Mirrors a PlayMaker bool or int variable by name. UpdateData looks the variable up once, either
 * in a given FSM or among global variables, caches it, and copies its value through SetValue.
 * SetValue marks the wrapper dirty only when the value changes. OnSerialize and OnDeserialize
 * write and read the bare value, and deserializing does not set dirty.
 */
using UnityEngine;
using SolvaVo;
using System;
using HutongGames.PlayMaker;

namespace SolvaVo.Networking
{
	[System.Serializable]
	public class FsmBoolValue : FsmValue
	{
		public FsmBoolValue(string name) : base(name)
		{
			this.name = name;
		}

		public bool value = false;

		public void SetValue(bool value)
		{
			// An unchanged value leaves dirty as it is, so polling a variable that did not change
			// produces no update.
			if (this.value != value)
			{
				this.value = value;
				dirty = true;
			}
		}

		// Synchronization
		public void OnSerialize(Mirror.NetworkWriter writer)
		{
			writer.WriteBoolean(this.value);
		}

		public void OnDeserialize(Mirror.NetworkReader reader)
		{
			this.value = reader.ReadBoolean();
		}

		/// <summary>
		/// Shared by both UpdateData overloads, so whichever overload first finds the variable
		/// decides whether the FSM-local or the global variable is tracked from then on.
		/// </summary>
		private HutongGames.PlayMaker.FsmBool fsmValue = null;

		public void UpdateData(PlayMakerFSM fsm) // update data with fsm reference
		{
			if (fsmValue == null)
			{
				fsmValue = fsm.FsmVariables.GetFsmBool(name);
			}

			// When the name is not found the cache stays null and the lookup is retried on the
			// next call.
			if (fsmValue != null)
			{
				SetValue(fsmValue.Value);
			}
		}

		public void UpdateData() // update data without fsm reference (global variables)
		{
			if (fsmValue == null)
			{
				fsmValue = HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmBool(name);
			}

			if (fsmValue != null)
			{
				SetValue(fsmValue.Value);
			}
		}
	}

	[System.Serializable]
	public class FsmIntValue : FsmValue
	{

		public FsmIntValue(string name) : base(name)
		{
			this.name = name;
		}

		public int value = 0;

		/// <summary>
		/// Sets dirty only on a real change, as in the bool wrapper.
		/// </summary>
		public void SetValue(int value)
		{
			if (this.value != value)
			{
				this.value = value;
				dirty = true;
			}
		}

		// Synchronization
		public void OnSerialize(Mirror.NetworkWriter writer)
		{
			writer.WriteInt32(this.value);
		}

		public void OnDeserialize(Mirror.NetworkReader reader)
		{
			this.value = reader.ReadInt32();
		}

		/// <summary>
		/// Cached after the first successful lookup and shared by both UpdateData overloads.
		/// </summary>
		private HutongGames.PlayMaker.FsmInt fsmValue = null;

		public void UpdateData(PlayMakerFSM fsm) // update data with fsm reference
		{
			if (fsmValue == null)
			{
				fsmValue = fsm.FsmVariables.GetFsmInt(name);
			}

			if (fsmValue != null)
			{
				SetValue(fsmValue.Value);
			}
		}

		public void UpdateData() // update data without fsm reference (global variables)
		{
			if (fsmValue == null)
			{
				fsmValue = HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt(name);
			}

			if (fsmValue != null)
			{
				SetValue(fsmValue.Value);
			}
		}
	}
}
