using UnityEngine;
using Mirror; // https://mirror-networking.com/ 

namespace SolvaVo.Networking
{
	// because of Quaterion Project stuff, NetworkBehaviour is required in some time to be part of other scrypt chain.
	//
	// if NetworkBehaviour BaseClass is InitializedObject
	// public class childOfInitializedObject : InitializedObject, INetworkChildBehaviour
	//
	// if NetworkBehaviour chain is
	// 	Derived : Base : NetworkBehaviour
	// it will be needed to modify manually all methods from INetworkChildBehaviour in Base and redirect it into Derived methods.
	public interface INetworkChildBehaviour
	{
		bool IsOffline();

		NetworkChild NetworkChild { get; }

		void OnChildNetworkDestroy();
		void OnChildStartServer();
		void OnChildStartClient();
		void OnChildStartLocalPlayer();
		void OnChildStartAuthority();
		void OnChildStopAuthority();
		bool IsChildDirty();
		void ClearChildDirty();
		void SetChildDirty();
		void OnChildSerializeAll(NetworkWriter writer);
		void OnChildSerializeDelta(NetworkWriter writer);
		void OnChildDeserializeAll(NetworkReader reader);
		void OnChildDeserializeDelta(NetworkReader reader);
	}
}
