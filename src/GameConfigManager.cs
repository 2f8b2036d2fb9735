/*
 * Holds the config asset for each game mode and resolves level ids to their entries. Init runs
 * once per instance. It initializes each level's description, fills configDictionary with id →
 * (array index, mode type) across all five mode arrays, and registers SetCustomPrefabs with
 * BasicNetworkManager. Every id-based lookup goes through _GetConfigData, which calls Init first
 * and then indexes into the matching mode array. LoadLevelFlowConfig makes the chosen level's flow
 * current, records the entry in StoryData and then fires the static load action.
 */
using System.Collections.Generic;
using UnityEngine;

using BrataDor;
using SolvaVo.Collections;
using Mirror;
using SolvaVo.FreeBlades;

//konfig poszczególnych trybów gry
public class GameConfigManager : SingletonDestroyable<GameConfigManager>
{
	public StoryModeConfig storyModeConfig;
	public LoreModeConfig loreModeConfig;
	public ChallengeModeConfig challengeModeConfig;
	public SurvivalModeConfig survivalModeConfig;
	public TimeAttackModeConfig timeAttackModeConfig;
	[Tooltip("Config skinów do gry")]
	public GameSkinConfig gameSkinConfig;

	/// <summary>
	/// Not serialized, so every loaded instance starts with false and runs the body of Init once.
	/// </summary>
	[System.NonSerialized]
	private bool initialized = false;

	//inicjalizuje configi
	public void Init()
	{
		if(initialized == true)
			return;

		Settings.InitSettings(null);
		// All five modes share one dictionary, and entries are written with the indexer, so a
		// duplicate id silently overwrites the earlier one. For example, an id present in both
		// story and challenge resolves to Challenge, because that loop runs later.
		configDictionary.Clear();
		//storymode
		for(int i =0; i < storyModeConfig.levelConfig.Length; i++)
		{
			//inicjalizuj
			storyModeConfig.levelConfig[i].Init();
			//dodaj wpis do dictionary
			configDictionary[storyModeConfig.levelConfig[i].id] = new ConfigData(i, LevelFlowConfig.ConfigType.Story);
		}
		//loremode
		for(int i =0; i < loreModeConfig.levelConfig.Length; i++)
		{
			//inicjalizuj
			loreModeConfig.levelConfig[i].Init();
			//dodaj wpis do dictionary
			configDictionary[loreModeConfig.levelConfig[i].id] = new ConfigData(i, LevelFlowConfig.ConfigType.Lore);
		}
		//challengemode
		for(int i =0; i < challengeModeConfig.levelConfig.Length; i++)
		{
			//inicjalizuj
			challengeModeConfig.levelConfig[i].Init();
			//dodaj wpis do dictionary
			configDictionary[challengeModeConfig.levelConfig[i].id] = new ConfigData(i, LevelFlowConfig.ConfigType.Challenge);
		}
		//survivalmode
		for(int i =0; i < survivalModeConfig.levelConfig.Length; i++)
		{
			//inicjalizuj
			survivalModeConfig.levelConfig[i].Init();
			//dodaj wpis do dictionary
			configDictionary[survivalModeConfig.levelConfig[i].id] = new ConfigData(i, LevelFlowConfig.ConfigType.Survival);
		}
		//timeattackmode
		for(int i =0; i < timeAttackModeConfig.levelConfig.Length; i++)
		{
			//inicjalizuj
			timeAttackModeConfig.levelConfig[i].Init();
			//dodaj wpis do dictionary
			configDictionary[timeAttackModeConfig.levelConfig[i].id] = new ConfigData(i, LevelFlowConfig.ConfigType.TimeAttack);
		}
		// The flag is set before the network callback is registered, so a repeated Init returns
		// early and never registers the callback a second time.
		initialized = true;

		Mirror.BasicNetworkManager.RegisterSetCustomPrefabs(SetCustomPrefabs);
	}
    /// <summary>
    /// Callback invoked by BasicNetworkManager; it forwards to the skin config so its prefabs are
    /// applied.
    /// </summary>
    private void SetCustomPrefabs()
	{
        gameSkinConfig.SetCustomPrefabs();
    }
	[System.NonSerialized]
	Dictionary<string, ConfigData> configDictionary = new Dictionary<string, ConfigData>();
	/// <summary>
	/// number is an index into the levelConfig array of the mode chosen by type, as consumed by
	/// _GetLevelConfig, _LoadLevelFlowConfig and _GetLevelFlowConfig.
	/// </summary>
	public class ConfigData
	{
		public int number;
		public LevelFlowConfig.ConfigType type;
		public ConfigData(int number, LevelFlowConfig.ConfigType type)
		{
			this.number = number; 
			this.type = type;
		}
	}
	public static ConfigData GetConfigData(string id)
	{
		return Instance._GetConfigData(id);
	}
	/// <summary>
	/// Calling Init here lets lookups work without an explicit earlier Init. An unknown id returns
	/// null, while a null id makes ContainsKey throw ArgumentNullException.
	/// </summary>
	ConfigData _GetConfigData(string id)
	{
		//gdyby ktoś chciał uzyskać ConfigData bez inicializacji
		Init();
		if(configDictionary.ContainsKey(id))
		{
			return configDictionary[id];
		}

		return null;
	}

	/// <summary>
	/// The argument must not be null. GetConfigData returns null for unknown ids, so its result
	/// should be checked before it is passed here.
	/// </summary>
	public static LevelConfig GetLevelConfig(ConfigData configData)
	{
		return Instance._GetLevelConfig(configData.number, configData.type);
	}

	public static LevelConfig GetLevelConfig(int number, LevelFlowConfig.ConfigType type)
	{
		return Instance._GetLevelConfig(number, type);
	}

	/// <summary>
	/// There is no bounds check, so an out-of-range number throws IndexOutOfRangeException. A type
	/// with no case, such as Invalid, returns null. Unlike the id lookups, this path does not call
	/// Init.
	/// </summary>
	LevelConfig _GetLevelConfig(int number, LevelFlowConfig.ConfigType type)
	{
		switch(type)
		{
		case LevelFlowConfig.ConfigType.Story:
			return storyModeConfig.levelConfig[number];
		case LevelFlowConfig.ConfigType.Lore:
			return loreModeConfig.levelConfig[number];
		case LevelFlowConfig.ConfigType.Challenge:
			return challengeModeConfig.levelConfig[number];
		case LevelFlowConfig.ConfigType.Survival:
			return survivalModeConfig.levelConfig[number];
		case LevelFlowConfig.ConfigType.TimeAttack:
			return timeAttackModeConfig.levelConfig[number];
		default:
			return null;
		}
	}


	public static StoryModeConfig GetStoryModeConfig()
	{
		return Instance.storyModeConfig;
	}

	/// <summary>
	/// Returns null when no story config asset is assigned. Otherwise the id lookup happens inside
	/// StoryModeConfig.GetLevelConfig rather than in configDictionary.
	/// </summary>
	public static StoryModeConfig.StoryLevelConfig GetStoryLevelConfig(string id)
	{
		var config = GetStoryModeConfig();
		if(config == null)
		{
			return null;
		}

		return config.GetLevelConfig(id);
	}

	public static LoreModeConfig GetLoreModeConfig()
	{
		return Instance.loreModeConfig;
	}

	public static ChallengeModeConfig GetChallengeModeConfig()
	{
		return Instance.challengeModeConfig;
	}

	public static SurvivalModeConfig GetSurvivalModeConfig()
	{
		return Instance.survivalModeConfig;
	}

	public static TimeAttackModeConfig GetTimeAttackModeConfig()
	{
		return Instance.timeAttackModeConfig;
	}

	public static void LoadLevelFlowConfig(string id)
	{
		Instance._LoadLevelFlowConfig(id);
	}

	/// <summary>
	/// An unknown id returns without firing the load action. The order is deliberate:
	/// LevelFlowConfig.current is assigned first, then the StoryData entry is recorded, and
	/// subscribers run last, so handlers already see the new current flow.
	/// </summary>
	void _LoadLevelFlowConfig(string id)
	{
		ConfigData data = _GetConfigData(id);
		if(data == null)
		{
			return;
		}
		switch(data.type)
		{
		case LevelFlowConfig.ConfigType.Story:
			storyModeConfig.levelConfig[data.number].LoadLevelFlowConfig();
			StoryData.EnteredLevel(id, true);
			break;
		case LevelFlowConfig.ConfigType.Lore:
			loreModeConfig.levelConfig[data.number].LoadLevelFlowConfig();
			StoryData.EnteredLore(id, true);
			break;
		case LevelFlowConfig.ConfigType.Challenge:
			challengeModeConfig.levelConfig[data.number].LoadLevelFlowConfig();
			StoryData.EnteredChallenge(id, true);
			break;
		case LevelFlowConfig.ConfigType.Survival:
			survivalModeConfig.levelConfig[data.number].LoadLevelFlowConfig();
			StoryData.EnteredSurvival(id, true);
			break;
		case LevelFlowConfig.ConfigType.TimeAttack:
			timeAttackModeConfig.levelConfig[data.number].LoadLevelFlowConfig();
			StoryData.EnteredTimeAttack(id, true);
			break;
		}

		ActionLoadLevelFlowConfig();
	}

	public static LevelFlowConfig GetLevelFlowConfig(string id)
	{
		return Instance._GetLevelFlowConfig(id);
	}

	/// <summary>
	/// Returns the flow asset without assigning LevelFlowConfig.current and without touching
	/// StoryData, unlike _LoadLevelFlowConfig.
	/// </summary>
	LevelFlowConfig _GetLevelFlowConfig(string id)
	{
		ConfigData data = _GetConfigData(id);
		if(data == null)
		{
			return null;
		}
		switch(data.type)
		{
		case LevelFlowConfig.ConfigType.Story:
			return storyModeConfig.levelConfig[data.number].LevelFlow;
		case LevelFlowConfig.ConfigType.Lore:
			return loreModeConfig.levelConfig[data.number].LevelFlow;
		case LevelFlowConfig.ConfigType.Challenge:
			return challengeModeConfig.levelConfig[data.number].LevelFlow;
		case LevelFlowConfig.ConfigType.Survival:
			return survivalModeConfig.levelConfig[data.number].LevelFlow;
		case LevelFlowConfig.ConfigType.TimeAttack:
			return timeAttackModeConfig.levelConfig[data.number].LevelFlow;
		}
		return null;
	}

	/// <summary>
	/// Static, so subscriptions outlive any single manager instance. Registration removes before
	/// adding, so a handler is held at most once.
	/// </summary>
	static System.Action actionLoadLevelFlowConfig_ = null;
	static void ActionLoadLevelFlowConfig()
	{
		if(actionLoadLevelFlowConfig_ != null)
		{
			actionLoadLevelFlowConfig_();
		}
	}

	public static void RegisterActionLoadLevelFlowConfig(System.Action _event)
	{
		actionLoadLevelFlowConfig_ -= _event;
		actionLoadLevelFlowConfig_ += _event;
	}

	public static void UnregisterActionLoadLevelFlowConfig(System.Action _event)
	{
		actionLoadLevelFlowConfig_ -= _event;
	}

	public static GameSkinConfig.SkinConfig GetSkinConfig(GamePlayer.PlayerName playerName)
	{
		return Instance._GetSkinConfig(playerName);
	}

	GameSkinConfig.SkinConfig _GetSkinConfig(GamePlayer.PlayerName playerName)
	{
		return gameSkinConfig.GetSkinConfig(playerName);
	}
}
