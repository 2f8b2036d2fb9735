/*
 * Lists game modes spaced in steps of ten, with Invalid at -1.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public enum GameMode
	{
		Invalid = -1,

		Story = 0,
		Lore = 10,
		Challenge = 20,
		Survival = 30,
		TimeAttack = 40
	}
}
