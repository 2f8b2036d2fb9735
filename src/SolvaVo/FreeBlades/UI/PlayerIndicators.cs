/*
 * Shows or hides each configured PlayerIndicator according to the local party. An indicator stays
 * active only when its playerId is within the member list and that member has a controller. It
 * recomputes on enable and on every party update, and a null party hides them all.
 */
using System;
using SolvaVo.Networking;
using SolvaVo.VirtualCamera;
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades.UI
{
	/// <summary>
	/// Unity adds a CanvasGroup when this component is attached.
	/// </summary>
	[RequireComponent(typeof(CanvasGroup))]
	public class PlayerIndicators : MonoBehaviour
	{
		private void OnEnable()
		{
			Party.RegisterUpdateAction(new Action<Party>(this.UpdatePartyAction));
			this.UpdatePartyAction(MassPartyManager.GetLocalParty());
		}

		private void OnDisable()
		{
			Party.UnregisterUpdateAction(new Action<Party>(this.UpdatePartyAction));
		}

		private void UpdatePartyAction(Party party)
		{
			int count = this.partyIndicators.Length;
			for (int i = 0; i < count; i++)
			{
				if (party == null || this.partyIndicators[i].playerId >= party.members.Length || party.members[this.partyIndicators[i].playerId].IsControllerTypeNone())
				{
					MassUtils.SetActive(this.partyIndicators[i].gameObject, false);
				}
				else
				{
					MassUtils.SetActive(this.partyIndicators[i].gameObject, true);
				}
			}
		}

		[Tooltip("Konfigi party indicatorów")]
		public PlayerIndicator[] partyIndicators;
	}
}
