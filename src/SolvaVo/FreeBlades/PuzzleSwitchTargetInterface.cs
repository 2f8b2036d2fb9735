/*
 * Puzzle switch target that can be checked for use and then used.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public interface PuzzleSwitchTargetInterface
	{
		bool Use();
		bool CanUse();
	}
}
