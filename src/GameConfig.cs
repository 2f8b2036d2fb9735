/*
 * Holds game-wide settings and hooks on a singleton. Static accessors read and write game-mode and
 * option values through ZalteVio keys. A static input switch is also written to and read from
 * Mirror's NetworkWriter and NetworkReader. StoryData is created on first request. Four Action
 * delegates (restart level, restart checkpoint, save checkpoint, exit level) collect handlers from
 * other code, and the matching Action* methods invoke them. OnEnable registers with GameFlowFsm
 * and primes ZalteVio, and OnDisable reverses both steps and then flushes ZalteVio.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using BrataDor;
using SolvaVo.Collections;
using BrataDor.Utils;
using Mirror;
using SolvaVo.FreeBlades;

//global static game config
public class GameConfig : Singleton<GameConfig>
{
	/// <summary>
	/// Per-player slot whose constructor marks it unassigned: inputId is INVALID_INPUT_ID,
	/// partyNumber is -1 and joined is false, while playerName keeps its enum default.
	/// </summary>
	public class GamePlayerConfig
	{
		public int inputId;
		public int partyNumber;
		public bool joined;
		public GamePlayer.PlayerName playerName;
		public GamePlayerConfig()
		{
			inputId = INVALID_INPUT_ID;
			partyNumber = -1;
			joined = false;
		}
	}

	/// <summary>
	/// Sentinel for an input id that does not refer to any device, used as the default in
	/// GamePlayerConfig.
	/// </summary>
	public const int INVALID_INPUT_ID = -1;
	public const string ACTIVE_GAME_MODE_SAVE_NAME = "ActiveGameModeSaveEnum";
	public const string LAST_GAME_MODE_SAVE_NAME = "LastGameModeSaveEnum";

	//global game input enable switch
	static bool globalGameInputEnabled = true;


	/// <summary>
	/// Null until the first GetStoryData call, which creates it on this singleton instance.
	/// </summary>
	StoryData storyData;
	

	/// <summary>
	/// Multicast delegates, one per hook; each stays null until a handler registers and becomes
	/// null again when the last handler is removed.
	/// </summary>
	System.Action actionRestartLevel_ = null;
	System.Action actionRestartCheckpoint_ = null;
	System.Action actionSaveCheckpoint_ = null;
	System.Action actionExitLevel_ = null;

	public const string CROSSPLAY_SAVE_NAME = "CrossplaySave";
	public const string ARCADE_MODE_SAVE_NAME = "ArcadeModeSave";

	public const string IS_TUTORIAL_SKINS_SAVE_NAME = "IsTutorialSkins";

	void Awake()
	{
		InitGameSave();
	}

	void OnEnable()
	{
		GameFlowFsm.RegisterActionStartStartMenu(ActionStartStartMenu);
		// Reads a dummy key only to force ZalteVio to load and cache its data.
		ZalteVio.GetBoolWithoutInit("HACK", false); //initialize cached preferences data
	}

	/// <summary>
	/// Unregisters the handler added in OnEnable, then calls FlushImmediately so values set through
	/// the static setters are flushed when this component is disabled.
	/// </summary>
	void OnDisable()
	{
		GameFlowFsm.UnregisterActionStartStartMenu(ActionStartStartMenu);
		ZalteVio.FlushImmediately();
	}

	void ActionStartStartMenu()
	{
	}

	void InitGameSave()
	{

	}

    #region SAVE & LOAD
    /// <summary>
    /// When the key was never saved, the -1 default is cast to GameMode, so callers get
    /// (GameMode)-1 rather than an exception.
    /// </summary>
    public static GameMode GetActiveGameMode()
    {
        return (GameMode)ZalteVio.GetLocalInt(ACTIVE_GAME_MODE_SAVE_NAME, -1);
    }

    /// <summary>
    /// The active mode is always written with SetLocalInt, but the last mode is written with
    /// SetCloudInt only for non-Invalid values. For example, SetActiveGameMode(Story) followed by
    /// SetActiveGameMode(Invalid) leaves the active mode as Invalid while GetLastGameMode still
    /// returns Story.
    /// </summary>
    public static void SetActiveGameMode(GameMode gameMode)
    {
        ZalteVio.SetLocalInt(ACTIVE_GAME_MODE_SAVE_NAME, (int)gameMode);

        if (gameMode != GameMode.Invalid)
        {
            ZalteVio.SetCloudInt(LAST_GAME_MODE_SAVE_NAME, (int)gameMode);
        }
    }

    public static GameMode GetLastGameMode()
    {
        return (GameMode)ZalteVio.GetCloudInt(LAST_GAME_MODE_SAVE_NAME, -1);
    }
    #endregion

    public static bool IsActiveGameModeStory()
    {
        return GetActiveGameMode() == GameMode.Story;
    }

    public static StoryData GetStoryData()
    {
        return Instance._GetStoryData();
    }

    StoryData _GetStoryData()
    {
        if(storyData == null)
        {
            storyData = new StoryData();
        }
        return storyData;
    }

	//global game input enable switch
	public static bool IsGlobalGameInputEnabled()
	{
		return globalGameInputEnabled;
	}

	public static void EnableGlobalGameInput()
	{
		globalGameInputEnabled = true;
	}

	public static void DisableGlobalGameInput()
	{
		globalGameInputEnabled = false;
	}

	/// <summary>
	/// The null check makes firing with no subscribers a no-op. The same pattern is used by the
	/// other three Action* methods.
	/// </summary>
	public void ActionRestartLevel()
	{
		if(actionRestartLevel_ != null)
		{
			actionRestartLevel_();
		}
	}

	/// <summary>
	/// Removing before adding makes registration idempotent: registering the same handler twice
	/// still invokes it once per fire. Removing a handler that was never added leaves the delegate
	/// unchanged.
	/// </summary>
	public void RegisterActionRestartLevel(System.Action _event)
	{
		actionRestartLevel_ -= _event;
		actionRestartLevel_ += _event;
	}

	public void UnregisterActionRestartLevel(System.Action _event)
	{
		actionRestartLevel_ -= _event;
	}

	public void ActionRestartCheckpoint()
	{
		if(actionRestartCheckpoint_ != null)
		{
			actionRestartCheckpoint_();
		}
	}

	public void RegisterActionRestartCheckpoint(System.Action _event)
	{
		actionRestartCheckpoint_ -= _event;
		actionRestartCheckpoint_ += _event;
	}

	public void UnregisterActionRestartCheckpoint(System.Action _event)
	{
		actionRestartCheckpoint_ -= _event;
	}

	public void ActionSaveCheckpoint()
	{
		if(actionSaveCheckpoint_ != null)
		{
			actionSaveCheckpoint_();
		}
	}

	public void RegisterActionSaveCheckpoint(System.Action _event)
	{
		actionSaveCheckpoint_ -= _event;
		actionSaveCheckpoint_ += _event;
	}

	public void UnregisterActionSaveCheckpoint(System.Action _event)
	{
		actionSaveCheckpoint_ -= _event;
	}

	public void ActionExitLevel()
	{
		if(actionExitLevel_ != null)
		{
			actionExitLevel_();
		}
	}

	public void RegisterActionExitLevel(System.Action _event)
	{
		actionExitLevel_ -= _event;
		actionExitLevel_ += _event;
	}

	public void UnregisterActionExitLevel(System.Action _event)
	{
		actionExitLevel_ -= _event;
	}

	#region GAME MODE SETTING
	public static int GetCrossplay()
	{
		return 1;
	}

	public static void SetCrossplay(int crossplay)
	{
		ZalteVio.SetCloudInt(CROSSPLAY_SAVE_NAME, crossplay);
	}

	/// <summary>
	/// Any nonzero stored value counts as enabled. A missing key reads as 0, so arcade mode starts
	/// disabled.
	/// </summary>
	public static bool IsArcadeModeEnabled()
	{
		return GetArcadeMode() != 0;
	}

	public static void SetArcadeMode(bool enabled)
	{
		SetArcadeMode(enabled ? 1 : 0);
	}

	static int GetArcadeMode()
	{
		return ZalteVio.GetCloudInt(ARCADE_MODE_SAVE_NAME, 0);
	}

	static void SetArcadeMode(int arcadeMode)
	{
		ZalteVio.SetCloudInt(ARCADE_MODE_SAVE_NAME, arcadeMode);
	}

	/// <summary>
	/// The default of 1 means tutorial skins count as on until SetTutorialSkins(false) stores 0.
	/// </summary>
	public static bool IsTutorialSkins()
	{
		return ZalteVio.GetCloudInt(IS_TUTORIAL_SKINS_SAVE_NAME, 1) != 0;
	}

	public static void SetTutorialSkins(bool enabled)
	{
		ZalteVio.SetCloudInt(IS_TUTORIAL_SKINS_SAVE_NAME, enabled ? 1 : 0);
	}
	#endregion

	/// <summary>
	/// Writes only the input switch. OnChildDeserializeAll must read the same single boolean so
	/// both sides stay aligned.
	/// </summary>
	public static void OnChildSerializeAll(NetworkWriter writer)
	{
		writer.WriteBoolean(globalGameInputEnabled);
	}

	public static void OnChildDeserializeAll(NetworkReader reader)
	{
		globalGameInputEnabled = reader.ReadBoolean();
	}

}
