using UnityEngine;

//FlowMode to moda gry. Może zawierać więcej niż jeden poziom.
[CreateAssetMenu(menuName = "Gameplay/Level/Lore Mode Config")]
public class LoreModeConfig : ScriptableObject, IFlowModeConfig
{
	//poszczególne poziomy trybu Lore
	public LoreLevelConfig[] levelConfig = new LoreLevelConfig[]{};

	[System.Serializable]
	public class LoreLevelConfig : LevelConfig
    {
	}

}
