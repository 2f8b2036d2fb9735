/*
 * Starts a blend of a GameCharacter animator float parameter from its current value to
 * parameterValue over blendTime. A MoverTimer driven by delta time carries the blend. The action
 * finishes right after starting the blend, so the blend goes on independently of the FSM state. It
 * exits quietly on an empty name, a missing GameObject or a missing GameCharacter.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
using UnityEngine;
using BrinoVel.Utils;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI"), Tooltip("Ustawia parametr float animatora na daną wartość")]
	public class AiGameCharacterSetAnimationFloat : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Nazwa parametru animacji")]
		public FsmString parameterName;

		[RequiredField]
		[Tooltip("Wartość parametru animacji")]
		public FsmFloat parameterValue;

		[RequiredField]
		[Tooltip("Czas blendowania, może być 0")]
		public FsmFloat blendTime;

		[RequiredField]
		[Tooltip("Typ Blendowania parametru")]
		[ObjectType(typeof(MassBlendType))]
		public FsmEnum blend;

		public override void Reset()
		{
			blend = MassBlendType.Linear;
		}

		public override void OnEnter()
		{
			if(string.IsNullOrEmpty(parameterName.Value)) { Finish(); return; }
			// The name is hashed once, and the hash is reused by every callback.
			int parameterID = GameCharacter.GetAnimatorParameterHash(parameterName.Value);
			GameObject go = Fsm.GameObject;
			if (go == null) {Finish(); return; }

			var targetCharacter = go.GetComponent<GameCharacter>();
			if(targetCharacter == null) { Finish(); return; }

			var mover = MoverTimer.GetMover(go, MoverTimer.TimeType.DeltaTime);
			// The start value is read once at entry. Later changes to the parameter are
			// overwritten by the blend.
			float startValue = targetCharacter.AnimationGetFloat(parameterID);
			float endValue = parameterValue.Value;

			// This local copies the field's enum value, so the callbacks capture a fixed blend
			// type.
			var blend = (MassBlendType)this.blend.Value;

			// The first callback applies progress 1, which is the end value. The second applies
			// whatever progress the mover reports between 0 and 1.
			mover.MoveTo(blendTime.Value, 0f, 1f,
				() => { SetParameterBlendValue(targetCharacter, parameterID, startValue, endValue, 1f, blend); },
				(float progress) => { SetParameterBlendValue(targetCharacter, parameterID, startValue, endValue, progress, blend); });

			Finish();
		}

		/// <summary>
		/// Blends start and end with the given type at the given progress and writes the result to
		/// the animator parameter.
		/// </summary>
		private static void SetParameterBlendValue(GameCharacter targetCharacter, int parameterID, float startValue, float endValue, float progress, MassBlendType blend)
		{
			targetCharacter.AnimationSetFloat(parameterID, MassBlendTypeUtils.Blend(startValue, endValue, progress, blend));
		}
	}
}
