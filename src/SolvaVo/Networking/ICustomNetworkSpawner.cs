using UnityEngine;
using Mirror; // https://mirror-networking.com/ 

namespace SolvaVo.Networking
{
	// GameObject that requires changing Network Identity Prefab,
	//		is this interface perform the task;
	// This interface is to be used instead of OnStartServer method;
	// This interface is required if NetworkIdentity exists in the Hierarchy,
	//		but connection is done with code used NetworkIdentity from Prefab.
	public interface ICustomNetworkSpawner
	{
		void SetCustomPrefabs();
	}
}
