/*
 * Lets a custom menu be told to show or hide its end.
 */
namespace SolvaVo.FreeBlades
{
	public interface ICustomMenu
	{
		void ShowEnd();
		void HideEnd();
	}
}
