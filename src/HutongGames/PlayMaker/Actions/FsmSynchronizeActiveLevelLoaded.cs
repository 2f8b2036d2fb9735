using UnityEngine;
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Finishes on the first update after entering, without comparing levels between players.
	/// </summary>
	[ActionCategory("Mirror Networking")]
	[Tooltip("Czeka, ąz wszyscy będą mieli ten sam level załadowany")]
	public class FsmSynchronizeActiveLevelLoaded : FsmStateAction
	{
        [RequiredField]
        [Tooltip("aktywny level")]
		public FsmInt activeLevel;

        // Code that runs on entering the state.
        public override void OnEnter()
		{
            
		}

		// Code that runs every frame.
		public override void OnUpdate()
		{
            Finish();
        }
	}
}
