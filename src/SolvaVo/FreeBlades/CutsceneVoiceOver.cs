/*
 * Cutscene wrapper that forwards calls to an inner cutscene, which is always the english field.
 * Skip, enable, disable and target calls run the base version and then the inner one. Reset,
 * finish and the state queries go to the inner cutscene alone. With no inner cutscene, the wrapper
 * counts as finished and not running, and IsSkipped falls back to the base.
 */
using UnityEngine;
using BrinoVel.Utils;
using SolvaVo.FreeBlades;

namespace SolvaVo.FreeBlades
{
	public class CutsceneVoiceOver : CutsceneBase
	{
		[SerializeField, Tooltip("Cutscenka z angielskim VO")]
		CutsceneBase english;
		CutsceneBase Current =>
			english;

		/// <summary>
		/// Resets the whole inner cutscene, not only its skip state.
		/// </summary>
		public override void ResetSkipCutscene()
		{
			base.ResetSkipCutscene();
			Current?.ResetCutscene();
		}

		public override void SkipCutscene()
		{
			base.SkipCutscene();
			// The skip is forwarded to the inner cutscene.
			Current?.SkipCutscene();
		}

		public override bool IsSkipped()
		{
			if (Current != null)
				return Current.IsSkipped();

			return base.IsSkipped();
		}

		public override void EnableCutscene()
		{
			base.EnableCutscene();
			Current?.EnableCutscene();
		}

		public override void DisableCutscene()
		{
			base.DisableCutscene();
			Current?.DisableCutscene();
		}

		public override void ResetCutscene()
		{
			Current?.ResetCutscene();
		}

		public override void FinishCutscene()
		{
			Current?.FinishCutscene();
		}

		public override bool IsFinished() =>
			Current == null || Current.IsFinished();

		public override bool IsRunning() =>
			Current != null && Current.IsRunning();

		public override GameObject GetTarget(int targetNumber)
		{
			if (Current == null)
				return null;

			return Current.GetTarget(targetNumber);
		}

		public override void ResetTargets()
		{
			base.ResetTargets();
			Current?.ResetTargets();
		}

		public override void SetTarget(GameObject targetGameObject, int targetNumber = 0)
		{
			base.SetTarget(targetGameObject, targetNumber);
			Current?.SetTarget(targetGameObject, targetNumber);
		}
	}
}
