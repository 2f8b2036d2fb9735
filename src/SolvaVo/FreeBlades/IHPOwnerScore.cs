/*
 * An HP owner that also reports a score value per unit of health.
 */
namespace SolvaVo.FreeBlades
{
	public interface IHPOwnerScore : IHpOwner
	{
		int ScorePerHealth();
	}
}
