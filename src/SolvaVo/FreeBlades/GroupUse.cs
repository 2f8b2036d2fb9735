/*
 * Forwards one use to a list of use objects so that they act together as a single use.
 */
namespace SolvaVo.FreeBlades
{
	public class GroupUse : ExternalUseObject
	{
		public ExternalUseObject[] useObjects;

		public override bool Use(ExternalActionUser externalActionUser)
		{
			if (!CanUse(externalActionUser))
			{
				return false;
			}

			bool rtn = false;

			for (int i = 0; i < useObjects.Length; ++i)
			{
				if (useObjects[i] != null)
				{
					// The |= runs every non-null member even after one succeeds, and the group
					// reports success if any member did.
					rtn |= useObjects[i].Use(externalActionUser);
				}
			}

			return rtn;
		}

		public override bool CanUse(ExternalActionUser externalActionUser)
		{
			if (useObjects == null || useObjects.Length == 0)
			{
				return false;
			}

			return true;
		}
	}
}
