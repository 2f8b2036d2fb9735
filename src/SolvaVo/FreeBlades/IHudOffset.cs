/*
 * Returns a HUD offset vector chosen by an integer offset ID.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public interface IHudOffset
	{
		Vector3 GetHudOffset(int offsetId);
	}
}
