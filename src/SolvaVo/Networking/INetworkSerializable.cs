/*
 * Sync contract for serializable parts. Implementers report dirtiness, set dirty bits, write, read
 * and reset. A ref counter is passed through the dirty-bit, serialize and deserialize calls.
 */
using UnityEngine;
using Mirror; // https://mirror-networking.com/ 

namespace SolvaVo.Networking
{
	public interface INetworkSerializable
	{
		bool IsNetworkDirty();

		void NetworkDirtyBits(ref ulong dirtyBits, ref int counter);

		void NetworkSerialize(NetworkWriter writer, ref int counter, bool initialState);

		void NetworkResetDirty();

		bool NetworkDeserialize(NetworkReader reader, ulong dirtyBits, ref int counter, bool initialState);
	}
}
