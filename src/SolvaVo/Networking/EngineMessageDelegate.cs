/*
 * Callback type for handlers that take a single EngineMessage.
 */
using UnityEngine;
using Mirror; // https://mirror-networking.com/ 

namespace SolvaVo.Networking
{
	public delegate void EngineMessageDelegate(EngineMessage netMsg);
}
