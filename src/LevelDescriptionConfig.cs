/*
 * Holds a level's display text ids, its map number and two sprites. Init initializes the five
 * MassTextId fields and is reached through LevelConfig.Init during GameConfigManager.Init.
 */
using UnityEngine;


//Konfigurajca lokalizacji dla poziomu
[CreateAssetMenu(menuName = "Gameplay/Level/Level desc config")]
public class LevelDescriptionConfig : ScriptableObject 
{
	public MassTextId levelName;
	[Tooltip("numer wyświetlania na mapie")]
	public string mapNumber;
	[Tooltip("nazwa wyświetlania na mapie")]
	public MassTextId mapName;
	public MassTextId title;
	public MassTextId subtitle;
	public MassTextId description;

	[Tooltip("sprite do wyświetlania na mapie")]
	public Sprite sprite;
	[Tooltip("sprite do wyświetlania podczas loadingu")]
	public Sprite background;

	public void Init()
	{
		levelName.Init();
		mapName.Init();
		title.Init();
		subtitle.Init();
		description.Init();
	}
}
