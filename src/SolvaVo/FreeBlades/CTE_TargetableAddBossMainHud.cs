/*
 * Immediate event that adds the boss main HUD for the timeline's targetable object. A null result
 * from Hud.AddBossMainHud makes InitTargetable return true, which ends the event at once.
 */
using UnityEngine;
using SolvaVo.FreeBlades;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
	public class CTE_TargetableAddBossMainHud : CTE_TargetableCustomEventImmediate
	{
		public override string Info()
		{
			return "CTE_TargetableAddBossMainHud";
		}

		protected override bool InitTargetable(ITargetable targetable, CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			if(Hud.AddBossMainHud(targetable) != null) {
				return false;
			}
			return true;
		}
	}
}
