/*
 * PlayMaker action that starts a fade to the chosen color over the given seconds, then finishes at
 * once without waiting for the fade. Reset picks black and one second.
 */
using HutongGames.PlayMaker;

namespace SolvaVo.FreeBlades
{
	[ActionCategory("Level Flow")]
	[Tooltip("Fade to a fullscreen Color. ")]
	public class FsmFadeOut : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Color to fade to. E.g., Fade to black.")]
		public FsmColor color;

		[RequiredField]
		[HasFloatSlider(0f, 10f)]
		[Tooltip("Fade in time in seconds.")]
		public FsmFloat time;

		public override void Reset()
		{
			color = UnityEngine.Color.black;
			time = (FsmFloat)1f;
		}

		public override void OnEnter()
		{
			CameraFade.FadeOut(time.Value, color.Value);
			Finish();
		}
	}

}
