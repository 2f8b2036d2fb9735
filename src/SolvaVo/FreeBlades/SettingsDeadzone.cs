/*
 * Draws a setting's int value as an arc: fill is value/180 and the image turns by the same number
 * of degrees, so 90 gives a half fill rotated 90 degrees.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
	public class SettingsDeadzone : MonoBehaviour
	{
		public SettingsField owner;
		public Image img;
		public RectTransform imgRt;

		public void OnValueChanged(SettingsField source, bool ChangeEnd)
		{
			Repaint(source.intValue);
		}

		public void OnValueChangedSlider()
		{
			Repaint(owner.intValue);
		}

		void Repaint(int angle)
		{
			img.fillAmount = angle / 180f;
			imgRt.localRotation = Quaternion.Euler(Vector3.forward * angle);
		}
	}
}
