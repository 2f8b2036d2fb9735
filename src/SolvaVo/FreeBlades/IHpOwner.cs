/*
 * Reports current and maximum health as floats; the other HP interfaces build on it.
 */
namespace SolvaVo.FreeBlades
{
	public interface IHpOwner
	{
		float GetHp();
		float GetMaxHp();
	}
}
