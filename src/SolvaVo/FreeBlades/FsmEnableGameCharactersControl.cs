/*
 * PlayMaker action that enables or disables control of all game characters through the network
 * player with the chosen synchronization type, then finishes in the same frame. Reset sets it to
 * enable.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

namespace SolvaVo.FreeBlades
{
	[ActionCategory("Level Flow")]
	[Tooltip("Enable/Disable control over all GameCharacters. Usefull for cutscenes")]
	public class FsmEnableGameCharactersControl : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Check to enable, uncheck to disable control over all GameCharacters.")]
		public FsmBool enable;

		[Tooltip("Jaki jest typ synchronizacji networkingowej")]
		public SynchronizationType synchronization;

		public override void Reset()
		{
			enable = true;
		}

		public override void OnEnter()
		{
			DoEnableGameCharactersControl();
			Finish();
		}

		void DoEnableGameCharactersControl()
		{
			// Only the flag's value on entry counts; later changes take effect only on the next
			// entry.
			if (enable.Value == true)
			{
				FreeBladesNetworkPlayer.EnableControlForAllGameCharacters(synchronization);
			}
			else
			{
				FreeBladesNetworkPlayer.DisableControlForAllGameCharacters(synchronization);
			}
		}
	}
}
