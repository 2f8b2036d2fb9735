/*
 * PlayMaker action that starts a fade in from a full-screen color over the given seconds, then
 * finishes at once without waiting for the fade.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

namespace SolvaVo.FreeBlades
{
	[ActionCategory("Level Flow")]
	[Tooltip("Fade from a fullscreen Color.")]
	public class FsmFadeIn : FsmStateAction
	{
		[RequiredField]
		[HasFloatSlider(0f, 10f)]
		[Tooltip("Fade in time in seconds.")]
		public FsmFloat time;

		public override void Reset()
		{
			time = (FsmFloat)1f;
		}

		public override void OnEnter()
		{
			CameraFade.FadeIn(time.Value);
			Finish();
		}
	}

}
