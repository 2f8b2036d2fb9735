using UnityEngine;
using SolvaVo.FreeBlades;

//Konfigurajca flow dla poziomu
[CreateAssetMenu(menuName = "Gameplay/Level/Level flow config")]
public class LevelFlowConfig : ScriptableObject 
{

	public static LevelFlowConfig current = null;

	public enum ConfigType
	{
		/// <summary>
		/// Values are spaced by ten, and Invalid is negative so it never matches a mode.
		/// </summary>
		Invalid = -10,
		Story = 0,
		Lore = 10,
		Challenge = 20,
		Survival = 30,
		TimeAttack = 40,
	}

	//Config multilevel na jednym poziomie gry.
	[System.Serializable]
	public class LevelConfig
	{
		public string name
		{
			get
			{
				// Only name guards against a missing sceneSet. The other properties throw when it
				// is null.
				if(sceneSet == null)
				{
					return "";
				}
				return sceneSet.flowName;
			}
		}
		public string questName
		{
			get
			{
				return sceneSet.questName;
			}
		}
		public bool fadeOutOnRunning
        {
            get
            {
				return sceneSet.fadeOutOnStart;
            }
        }

		public SceneSet sceneSet;
		//sceny do załadowania przy starcie
		public string[] LoadLevels;
		//sceny do załadowania przy opuszczeniu
		public string[] LeaveLevels;
	}

    /// <summary>
    /// Returns null for an index outside the array, such as the -1 from GetActiveLevelNumber.
    /// </summary>
    public string GetLevelQuestName(int levelNumber)
    {
        if (levelNumber >= 0 && levelNumber < levelConfig.Length)
        {
            return levelConfig[levelNumber].questName;
        }
        return null;
    }

    public static string GetCurrentLevelName()
    {
        LevelFlowConfig currentConfig = current;
        if (currentConfig == null)
        {
            return "";
        }

        int activeLevelNumber = currentConfig.GetActiveLevelNumber();
        string questName = currentConfig.GetLevelQuestName(activeLevelNumber);
        if (string.IsNullOrEmpty(questName))
        {
            return "";
        }

        return questName;
    }

    #region TRACK_PROGRESS
    //zwraca numer aktualnego poziomu
    //zwracane -1 gdy wszystkie poziomy są wykonane
    public int GetActiveLevelNumber()
    {
		for(int i =0; i < levelConfig.Length; i++)
		{
			//szuka pierwszego poziomu niezakończonego
            if (QuestManager.GetQuestProgress(levelConfig[i].questName) != 20)
            {
				return i;
            }    
		}
        //cannot find any activateable level (this state is after all levels are finished)
		return -1;
    }

	//zwraca nazwę ostatniego zakończonego QuestName
	//"" gdy żaden poziom nie jest zakończony albo zakończony jest ostatni poziom
	public string GetLastFinishedQuestName()
    {
		//searching backwards
		for(int i = levelConfig.Length - 1; i >= 0; i--)
        {
            //if level finished return
            if (QuestManager.GetQuestProgress(levelConfig[i].questName) == 20)
            {
				// When the last level is finished, this returns an empty string instead of its
				// name, the same as when nothing is finished.
				if(i == levelConfig.Length - 1)
				{
					return "";
				}
				return levelConfig[i].questName;
            }
        }
		//no level finished
		return "";
	}

	/// <summary>
	/// Marks the named quest and all quests before it as finished. An unknown name changes nothing.
	/// </summary>
	public void LoadQuestProgressFromLastFinished(string lastQuestFinished)
    {
		//searching backwards
		for(int i = levelConfig.Length - 1; i >= 0; i--)
        {
			// With duplicate quest names, the last match decides the range.
			if(string.CompareOrdinal(levelConfig[i].questName, lastQuestFinished) == 0)
            {
				//mark all quests untill current as finished
				for(int j = i; j >= 0; j--)
                {
					QuestManager.SetQuestProgress(levelConfig[j].questName, 20);
                }
				//no point in searching further
				return;
            }
        }
    }

	//po tej funkcji dotychczasowy postęp zostanie utracony
    public void ResetActiveLevelProgress(int activeLevel)
    {
		for(int i =0; i < levelConfig.Length; i++)
		{
            if (i < activeLevel)
			{
				//positive result for all idxs < activelevel
				QuestManager.SetQuestProgress(levelConfig[i].questName, 20);
			}
			else
			{
				//negative result for all idxs >= activelevel
				QuestManager.SetQuestProgress(levelConfig[i].questName, 0);
			}
		}
    }

    public void ResetActiveLevelProgress(string activeLevel)
    {
        //flaga przestawiana na true gdy znaleziono poziom o nazwie activeLevel
        bool levelFlag = false;
        int levelIdx;
        for (levelIdx = 0; levelIdx < levelConfig.Length; levelIdx++)
        {
            // Matching is on the flow name. Once a level matches, it and all later levels are
            // reset. With no match, every level is marked finished.
            levelFlag |= levelConfig[levelIdx].name == activeLevel;
            if (!levelFlag)
            {
                QuestManager.SetQuestProgress(levelConfig[levelIdx].questName, 20);
            }
            else
            {
                //jeżeli flaga prawdziwa to zeruje progress
                QuestManager.SetQuestProgress(levelConfig[levelIdx].questName, 0);
            }
        }
    }

	/// <summary>
	/// The index is not range checked and throws outside the array.
	/// </summary>
	public void SetActiveLevelProgress(int activeLevel, byte progress)
    {
		QuestManager.SetQuestProgress(levelConfig[activeLevel].questName, progress);
	}

	public bool IsActiveLevelFinished(int activeLevel)
    {
		return QuestManager.GetQuestProgress(levelConfig[activeLevel].questName) == 20;
	}

    //czy fade out dla wybranego poziomu
    public bool IsFadeOutOnRunning(int activeLevel)
    {
		return levelConfig[activeLevel].fadeOutOnRunning;
    }

    public static string GetQuestNameFromLevelName(string levelName)
	{
		if(current != null)
		{
			return current._GetQuestNameFromLevelName(levelName);
		}
		return null;
	}

	string _GetQuestNameFromLevelName(string levelName)
	{
		for(int i =0; i < levelConfig.Length; i++)
		{
			if(string.CompareOrdinal(levelConfig[i].name, levelName) == 0)
			{
				return levelConfig[i].questName;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns Invalid when no flow is loaded.
	/// </summary>
	public static ConfigType GetConfigType()
    {
        if (current != null)
        {
            return current._GetConfigType();
        }
        return ConfigType.Invalid;
    }

	ConfigType _GetConfigType()
    {
        return this.configType;
    }
    #endregion

    //typ rozgrywki dla załadowanego configa
    [Tooltip("typ rozgrywki dla załadowanego configa")]
	public ConfigType configType;
	//sceny używane w tej grze
	public LevelConfig[] levelConfig;
}
