/*
 * Lists camera cutscene modes, with NONE set apart at -100, away from the 0 to 2 range.
 */
using Mirror;
using UnityEngine;
using UnityEngine.Events;

namespace SolvaVo.FreeBlades
{
	public enum CameraCutsceneMode
	{
		ALL = 0,
		CAMERA_BARS = 1,
		GAME_HUD = 2,

		NONE = -100
	}
}
