/*
 * Lets an ExternalActionUser check whether it can use an object, and then use it.
 */
namespace SolvaVo.FreeBlades
{
	public interface ExternalUseInterface
	{
		bool Use(ExternalActionUser externalActionUser);
		bool CanUse(ExternalActionUser externalActionUser);
	}
}
