/*
 * Drives the boot loading screen. At runtime load it turns off PlayMaker FSM logging and registers
 * language folders. A coroutine then waits on platform services, applies settings and loads the
 * next scene while moving a progress bar. Awake keeps the object across loads, draws the bar at 0
 * and starts Loading. The bar is set to 0.5 after setup, then follows scene load progress from
 * 0.55 up to 1.0, and the object destroys itself once the scene is loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using SolvaVo.FreeBlades;
using static MassPack;

public class PreloadMenu : MonoBehaviour
{
	public Shader defaultUiShader;
	[Header("Settings")]
	public SettingsConfig SettingsDefaultConfig;
	public SettingsConfig SettingsSteamDeck;
	public SettingsConfig SettingsDefaultJapan;
	public SettingsConfig SettingsSteamDeckJapan;

	public SettingsConfig SettingsPs4;
	public SettingsConfig SettingsPs4Pro;
	public SettingsConfig SettingsPs4_JP;
	public SettingsConfig SettingsPs4Pro_JP;
	public SettingsConfig SettingsPs4_Asian;
	public SettingsConfig SettingsPs4Pro_Asian;
	public SettingsConfig SettingsPs5;
	public SettingsConfig SettingsXboxOne;
	public SettingsConfig SettingsXboxOneS;
	public SettingsConfig SettingsXboxOneX;
	public SettingsConfig SettingsXboxSeriesS;
	public SettingsConfig SettingsXboxSeriesX;
	public SettingsConfig SettingsSwitch;
	public SettingsConfig SettingsSwitch_JP;

	[Header("UI")]
	public Transform	Fill;
	public Transform	GlowPivot;
	public Transform	Glow;

	[Tooltip("nazwa sceny do wczytania")]
	public string nextSceneName;
	Scene	CurrentScene;
	Coroutine Cor;

	/// <summary>
	/// Runs once per runtime load, with no instance needed. Several locales share one folder: both
	/// English variants use "english", and both French variants use "french".
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	static void	OnRuntimeMethodLoad()
		{
		HutongGames.PlayMaker.FsmLog.EnableDebugFlow = false;
		HutongGames.PlayMaker.FsmLog.MirrorDebugLog = false;
		HutongGames.PlayMaker.FsmLog.LoggingEnabled = false;

		MassText.AddLanguageDirectory( DeviceLocalization.english						, "english"						);
		MassText.AddLanguageDirectory( DeviceLocalization.english_us					, "english"						);
		MassText.AddLanguageDirectory( DeviceLocalization.japanese						, "japanese"					);
		MassText.AddLanguageDirectory( DeviceLocalization.chinese_simplified			, "chinese"						);
		MassText.AddLanguageDirectory( DeviceLocalization.chinese_traditional			, "chinese_traditional"			);
		MassText.AddLanguageDirectory( DeviceLocalization.french						, "french"						);
		MassText.AddLanguageDirectory( DeviceLocalization.french_canada					, "french"						);
		MassText.AddLanguageDirectory( DeviceLocalization.italian						, "italian"						);
		MassText.AddLanguageDirectory( DeviceLocalization.spanish						, "spanish_es"					);
		MassText.AddLanguageDirectory( DeviceLocalization.spanish_latam					, "spanish_latam"				);
		MassText.AddLanguageDirectory( DeviceLocalization.german						, "german"						);
		MassText.AddLanguageDirectory( DeviceLocalization.portuguese					, "portuguese_pt"				);
		MassText.AddLanguageDirectory( DeviceLocalization.portuguese_brazilian			, "portuguese_br"				);
		MassText.AddLanguageDirectory( DeviceLocalization.russian						, "russian"						);
		MassText.AddLanguageDirectory( DeviceLocalization.polish						, "polish"						);
		MassText.AddLanguageDirectory( DeviceLocalization.koreana						, "korean"						);
		}

	void		Awake()
	{
		CurrentScene = gameObject.scene; // otrzymanie Instancji Sceny w kturej jest TEN skrypt		
		DontDestroyOnLoad(this.gameObject);

		//--------visual first for test
		UpdateGraphics(0.0f);

		//init input
		BrataDor.InputControl.UnityInputManager unity_input_manager = BrataDor.InputControl.UnityInputManager.Instance;

		Cor = StartCoroutine(Loading());
	}

	void		InitSettings()
	{
		// The SteamDeck hardware type gets SettingsSteamDeck; every other type gets
		// SettingsDefaultConfig.
		BrataDor.SteamPlatform.HardwareType	hardware_type = BrataDor.SteamPlatform.SteamManager.GetHardwareType();
		if (hardware_type == BrataDor.SteamPlatform.HardwareType.SteamDeck)
			Settings.InitSettings(SettingsSteamDeck);
		else
			Settings.InitSettings(SettingsDefaultConfig);
		}
	void OnDestroy()
	{
		if (Cor != null)
		{
			StopCoroutine(Cor);
		}
	}

	IEnumerator	Loading()
	{		
	yield return new WaitForEndOfFrame();
	
	if (defaultUiShader != null)
		{
		// Replaces the shader on the default canvas material, which affects all UI drawn with it;
		// skipped when none is assigned.
		Canvas.GetDefaultCanvasMaterial().shader = defaultUiShader;
		}
	while (!BrataDor.Utils.ZalteVio.IsInitialized())
		{
		yield return null;
		}

	//------------wait until 10 frames (temporary solution)
	for (int i = 0; i < 10; ++i)
		{
		yield return new WaitForEndOfFrame();
		}

	//-----------get game center
	bool isStarted = false;
	// Both the success and the error callback set the flag, so loading goes on whichever one
	// reports back.
	MassPack.GameCenterInitialize(
		(string _id, string _name) =>
		{		
		isStarted = true;
		},
		(int _errorCode) =>
		{
		isStarted = true;
		}		);

	while (!isStarted)
		{
		yield return null;
		}

	// Settings are applied only after the initialization step above has reported back.
	InitSettings();

	//-----------wait at least 1 frame
	yield return new WaitForEndOfFrame();
	
	// iCloud is initialized only when enabled and not in manual mode; loading then waits until its
	// file operations finish.
	if (BrataDor.Utils.MassPackGameIcloud.IsIcloudEnabled()	&& !isIcloudManual())
		{
		BrataDor.Utils.MassPackGameIcloud.InitIcloud();

		while (BrataDor.Utils.MassPackGameIcloud.IsFileOperationInProgress())
			{
			yield return null;
			}
		}
	
	yield return null;
	UpdateGraphics(0.5f);

	AsyncOperation LoadOperation = SolvaVo.AssetsManager.AssetManager.LoadSceneAsync(
		nextSceneName,
		LoadSceneMode.Single);
	
	yield return null;
	while (!SolvaVo.AssetsManager.AssetManager.IsLoadSceneDone(LoadOperation))
		{
		//offset from 0.5f
		UpdateGraphics(0.55f + Mathf.Clamp01(SolvaVo.AssetsManager.AssetManager.GetLoadSceneProgress(LoadOperation)) * 0.45f);
		yield return null;
		}

	yield return null;

	Destroy(this.gameObject);
	}

	void		UpdateGraphics(float lerp	)
		{
			{
			// Mathf.Lerp clamps lerp to 0..1 and the cast truncates toward zero, e.g. lerp 0.5
			// gives -485.5, stored as -485.
			float fill_x = (float)((int)Mathf.Lerp(
				/*FILL_X_NEW_MIN_POSITION_X*/-723f,
				/*FILL_X_NEW_MAX_POSITION_X*/-248f,
				lerp
				));
			Fill.localPosition = new Vector3(	
				fill_x, 
				-4f, 
				0
				);
			// The glow is moved to the pivot's world position on every update, so it follows the
			// bar.
			Glow.position = GlowPivot.position;			
			}
		}
}
