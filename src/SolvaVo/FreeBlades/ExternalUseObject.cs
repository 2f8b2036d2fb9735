/*
 * Abstract base for components that an external action user can check and trigger.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public abstract class ExternalUseObject : MonoBehaviour, ExternalUseInterface
	{
		public abstract bool Use(ExternalActionUser externalActionUser);

		public abstract bool CanUse(ExternalActionUser externalActionUser);
	}
}
