/*
 * PlayMaker action that tells CameraCutscene to show the cutscene bars over the given seconds,
 * then finishes in the same frame without waiting.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

namespace SolvaVo.FreeBlades
{
	[ActionCategory("Level Flow")]
	[Tooltip("Show cutscene bars. ")]
	public class FsmCameraCutsceneShow : FsmStateAction
	{
		[RequiredField]
		[HasFloatSlider(0f, 10f)]
		[Tooltip("Show in time in seconds.")]
		public FsmFloat time;

		public override void Reset()
		{
			time = (FsmFloat)1f;
		}

		public override void OnEnter()
		{
			CameraCutscene.Show(time.Value);
			Finish();
		}
	}

}
