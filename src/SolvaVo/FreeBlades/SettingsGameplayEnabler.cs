/*
 * Turns groups of scene objects on or off to match gameplay settings such as blood and tutorials.
 * It applies the current values once on enable and again on each settings change while enabled.
 * Each Enabler activates its Enable objects and deactivates its Disable objects when its setting
 * is true, and does the reverse when it is false.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class SettingsGameplayEnabler : MonoBehaviour
	{
		public Enabler Blood;
		public Enabler Tutorials;
		public Enabler MomentumAttacksReady;
		public Enabler MomentumAttacksDirections;
		public Enabler ParryAttackDirections;

		void OnEnable()
		{
			// Applies the settings right away, so the objects match even if no change event
			// arrives later.
			OnSettingsChanged();
			Settings.RegisterSettingsChanged(OnSettingsChanged);
		}

		void OnDisable()
		{
			Settings.UnregisterSettingsChanged(OnSettingsChanged);
		}

		void OnSettingsChanged()
		{
			Blood.SetActive(Settings.Values.Gameplay_Blood);
			Tutorials.SetActive(Settings.Values.Gameplay_Tutorials);
			MomentumAttacksReady.SetActive(Settings.Values.Gameplay_MomentumAttackReady);
			MomentumAttacksDirections.SetActive(Settings.Values.Gameplay_MomentumAttackDirections);
			ParryAttackDirections.SetActive(Settings.Values.Gameplay_ParryAttackDirections);
		}

		[System.Serializable]
		public struct Enabler
		{
			public GameObject[] Enable;
			public GameObject[] Disable;

			public void SetActive(bool Active)
			{
				if (Enable != null)
				{
					for (int i = 0; i < Enable.Length; i++)
					{
						Enable[i].SetActive(Active);
					}
				}
				if (Disable != null)
				{
					for (int i = 0; i < Disable.Length; i++)
					{
						Disable[i].SetActive(!Active);
					}
				}
			}
		}
	}
}
