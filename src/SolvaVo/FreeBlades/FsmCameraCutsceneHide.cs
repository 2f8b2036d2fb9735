/*
 * PlayMaker action that tells CameraCutscene to hide the cutscene bars over the given seconds,
 * then finishes in the same frame without waiting.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

namespace SolvaVo.FreeBlades
{
	[ActionCategory("Level Flow")]
	[Tooltip("Hide cutscene bars. ")]
	public class FsmCameraCutsceneHide : FsmStateAction
	{
		[RequiredField]
		[HasFloatSlider(0f, 10f)]
		[Tooltip("Hide in time in seconds.")]
		public FsmFloat time;

		public override void Reset()
		{
			time = (FsmFloat)1f;
		}

		public override void OnEnter()
		{
			CameraCutscene.Hide(time.Value);
			Finish();
		}
	}

}
