/*
 * Keeps an animal in random idles, restarting them whenever it is enabled.
 */
using UnityEngine;

namespace LANSALIX
{
public class StaticAnimal : BirdInstance
{
	private void OnEnable()
	{
		ResetBird();
	}

	#region Overrides
	public override void ResetBird()
	{
		BirdState = BirdStates.Idle;

		PlayRandomIdle(true);
	}
	#endregion
}
}
