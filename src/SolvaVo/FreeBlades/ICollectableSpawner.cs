/*
 * Tells whether a collectable is provoked and gives the position to spawn it at.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public interface ICollectableSpawner
	{
		bool IsCollectableProvoked();
		Vector3 GetCollectableSpawnPosition();
	}
}
