/*
 * SetAAQuality changes the global anti-aliasing quality. It then raises a static event that each
 * enabled instance with an AntiAliasing effect has subscribed to in OnEnable, so every such effect
 * gets SettingsChanged.
 */
using UnityEngine;
using UnityStandardAssets.CinematicEffects;
using System;

public class CameraSettings : MonoBehaviour
{
	public AntiAliasing AA;

	static Action OnAASettingsChanged;

	private void OnEnable()	{
		if (AA)
			OnAASettingsChanged += AA.SettingsChanged;
	}

	private void OnDisable()	{
		if (AA)
			OnAASettingsChanged -= AA.SettingsChanged;
	}

	public static void SetAAQuality(int qualityPreset)    {
		AntiAliasing.SetQuality(qualityPreset);
		OnAASettingsChanged?.Invoke();
	}
}
