/*
 * Property attribute carrying one opened flag, false when constructed.
 */
using UnityEngine;

public class SceneTalkKeyAttribute : PropertyAttribute
{
	public bool opened;

	public SceneTalkKeyAttribute()
	{
		opened = false;
	}
}
