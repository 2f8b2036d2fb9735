/*
 * Passes IdleAnimEnd calls on to the assigned PlayerAiController and ignores them when that field
 * is unset.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class PlayerAiControllerEvents : MonoBehaviour
	{
		public PlayerAiController PlayerAiController;
        
		public void IdleAnimEnd()
		{
			if (PlayerAiController != null)
			{
				PlayerAiController.IdleAnimEnd();
			}
		}
    
		public void WalkStart(int parameter)
		{
		}
    
		public void WalkStop(int parameter)
		{
		}
    
		public void RunStart(int parameter)
		{
		}
    
		public void RunStop(int parameter)
		{
		}
	}
}
