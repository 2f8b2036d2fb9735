/*
 * Tracks guard hits, queried by time and, for unique hits, also by count.
 */
using UnityEngine;
using UnityEngine.Events;
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades
{
	public interface IFencer
	{
		void ResetUniqueGuardHits();
		bool WasGuardHit(float time);
		bool WasUniqueGuardHit(float time, int count);
	}
}
