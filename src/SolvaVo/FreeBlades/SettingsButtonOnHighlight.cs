/*
 * Relays pointer enter, exit and click on this UI object to UnityEvents assigned in the inspector,
 * so reactions can be wired up without code.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades
{
	public class SettingsButtonOnHighlight : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
	{
		public UnityEvent onPointerEnter;
		public UnityEvent onPointerExit;
		public UnityEvent onPointerClick;

		public void OnPointerEnter(PointerEventData e)
		{
			onPointerEnter?.Invoke();
		}

		public void OnPointerExit(PointerEventData e)
		{
			onPointerExit?.Invoke();
		}

		public void OnPointerClick(PointerEventData e)
		{
			onPointerClick?.Invoke();
		}
	}
}
