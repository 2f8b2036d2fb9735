/*
 * Lets a player inside the trigger fire a configured use object by pressing its mapped action
 * while the trigger is in START or LOOP, and sends the use through the chosen synchronization.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	[RequireComponent(typeof(Collider))]
	public class UseTriggerCutscene : EnterTriggerCutscene
	{
		[System.Serializable]
		public class UseConfig
		{
			public GameInput.ActionInput action;
			public ExternalUseObject useObject;
		}

		public UseTriggerCutscene.UseConfig[] config;

		public SynchronizationType synchronization;

		public override bool StartExternalActionUsingInput(GameInput gameInput, ExternalActionUser externalActionUser)
		{
			if (config == null || config.Length == 0)
			{
				return false;
			}

			if (state != State.LOOP && state != State.START)
			{
				return false;
			}

			for (int i = 0; i < triggerOccupants.Count; ++i)
			{
				// The user must be one of the occupants, compared by reference as objects. Config
				// entries are tried in order, and the first whose synchronized press succeeds ends
				// the search.
				if ((object)triggerOccupants[i] == externalActionUser as object)
				{
					for (int j = 0; j < config.Length; ++j)
					{
						if (config[j].useObject != null && gameInput.IsActionInput(config[j].action))
						{
							if (config[j].useObject.CanUse(externalActionUser))
							{
								if (FreeBladesNetworkPlayer.PressTriggerCutsceneUseSynchronize(synchronization, this, config[j].useObject, externalActionUser))
								{
									return true;
								}
							}
						}
					}
				}
			}
			return false;
		}
	}
}
