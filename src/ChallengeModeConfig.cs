using UnityEngine;

//FlowMode to moda gry. Może zawierać więcej niż jeden poziom.
[CreateAssetMenu(menuName = "Gameplay/Level/Challenge Mode Config")]
public class ChallengeModeConfig : ScriptableObject, IFlowModeConfig
{
	//poszczególne poziomy trybu challenge
	public ChallengeLevelConfig[] levelConfig = new ChallengeLevelConfig[]{};

	[System.Serializable]
	public class ChallengeLevelConfig : LevelConfig
	{
		[Tooltip("Id leaderboardu")]
		public string leaderboardId;
	}
}
