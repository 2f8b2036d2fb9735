/*
 * Object that starts a preload, reports when it has finished, and registers or unregisters itself.
 */
using Mirror;
using UnityEngine;
using UnityEngine.Networking;

namespace SolvaVo.FreeBlades
{
	public interface IPreloadable
	{
		void StartPreload();
		bool IsPreloadFinished();
		void RegisterPreloadable();
		void UnregisterPreloadable();
	}
}
