/*
 * Starts one cutscene on the user's external object, and refuses when none is assigned or it is
 * still running, so a use cannot restart it mid-play.
 */
namespace SolvaVo.FreeBlades
{
	public class UseCutscene : ExternalUseObject
	{
		public CutsceneBase cutscene;

		public override bool Use(ExternalActionUser externalActionUser)
		{
			if (!CanUse(externalActionUser))
			{
				return false;
			}

			if (CutsceneBase.StartCutscene(cutscene, externalActionUser.GetExternalGameObject()))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public override bool CanUse(ExternalActionUser externalActionUser)
		{
			if (cutscene == null)
			{
				return false;
			}

			if (cutscene.IsRunning())
			{
				return false;
			}

			return true;
		}
	}
}
