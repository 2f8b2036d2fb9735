/*
 * Serializable choice among the Original, PowerOfTwo and SquareRoot feature forms.
 */
namespace SolvaVo.MachineLearning
{
	[System.Serializable]
	public enum FeatureType
	{
		Original = 0,
		PowerOfTwo = 1,
		SquareRoot = 2
	}
}
