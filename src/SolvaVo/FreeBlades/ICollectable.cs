/*
 * A collectable that is also a buff target and initializer; it is set up from a position and a
 * config, then sized and started.
 */
using SolvaVo.Networking;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public interface ICollectable : IBuffTarget, INetworkChildBehaviour, IInitializer
	{
		void InitCollectable(Vector3 position, CollectableInstanceConfig CollectableTypeConfig);
		void SetSize(float size);
		void StartCollectable();
	}
}
