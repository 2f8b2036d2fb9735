using UnityEngine;

namespace SolvaVo.FreeBlades
{
	/// <summary>
	/// Tuning of the personal style meter: points fill toward pointsMax and turn into score, scaled
	/// by a multiplier that rises on varied play and decays after a wait.
	/// </summary>
	[CreateAssetMenu(menuName = "Gameplay/Personal Style Config")]
	public class PersonalStyleConfig : ScriptableObject
	{
		public float pointsMax = 100f;
		public float multiplierMax = 4f;
		public float multiplierDecreasePerSecond = 0.5f;
		public float multiplierDecreaseWaitTime = 2f;
		public float comboMultiplier = 0.5f;
		public float provocationMultiplier = 0.5f;
		public float uniqueHitMultiplier = 0.1f;
		public float uniqueHitTime = 3f;
	}
}
