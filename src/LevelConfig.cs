/*
 * Abstract serializable base for each mode's level entries. Its id is the key in
 * GameConfigManager's lookup. The text properties forward to the Description asset's MassTextId
 * fields through Text(). Init initializes that asset, and LoadLevelFlowConfig makes this level's
 * flow current.
 */
using UnityEngine;

[System.Serializable]
public abstract class LevelConfig
{
	[Tooltip("Id levelu, przydatne dla save i referencji")]
	public string id;
	[Tooltip("konfig flow leveli")]
	public LevelFlowConfig LevelFlow;
	[Tooltip("Konfig lokalizacji z opisami levelu")]
	public LevelDescriptionConfig Description;
	
	public string name
	{
		get
		{
			return Description.levelName.Text();
		}
	}

	public string mapNumber
    {
		get
        {
			return Description.mapNumber;
        }
    }

	public string mapName
    {
		get
        {
			return Description.mapName.Text();
        }
    }

	public string title
    {
		get
        {
			return Description.title.Text();
        }
    }

	public string subtitle
    {
		get
        {
			return Description.subtitle.Text();
        }
    }

	public string description
    {
		get
        {
			return Description.description.Text();
        }
    }

	public Sprite sprite
	{
		get
		{
			return Description.sprite;
		}
	}
	public Sprite background
	{
		get
		{
			return Description.background;
		}
	}
	public void Init()
	{
		Description.Init();
	}

	/// <summary>
	/// Writes the static LevelFlowConfig.current, which is shared game-wide, so only the most
	/// recently loaded level's flow is current; that same value is returned.
	/// </summary>
	public LevelFlowConfig LoadLevelFlowConfig()
	{
		LevelFlowConfig.current = this.LevelFlow;
		return LevelFlowConfig.current;
	}

}
