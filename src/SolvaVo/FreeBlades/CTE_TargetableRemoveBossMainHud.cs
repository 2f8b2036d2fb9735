/*
 * Immediate event that removes the boss main HUD of the timeline's targetable object. When
 * Hud.RemoveBossMainHud returns false, InitTargetable returns true and the event ends at once.
 */
using UnityEngine;
using SolvaVo.FreeBlades;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
	public class CTE_TargetableRemoveBossMainHud : CTE_TargetableCustomEventImmediate
	{
		public override string Info()
		{
			return "CTE_TargetableRemoveBossMainHud";
		}

		protected override bool InitTargetable(ITargetable targetable, CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			if(Hud.RemoveBossMainHud(targetable)) {
				return false;
			}
			return true;
		}
	}
}
