using System.Collections.Generic;
using SolvaVo.VirtualCamera;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class GameCharacterCameraShakeEvents : MonoBehaviour
	{
		public GameCharacter gameCharacter;
		
		/// <summary>
		/// Trzęsie ekranem zgodnie z intParameter eventu
		/// </summary>
		public void CamShake(AnimationEvent evt)
		{
			if (KinEaterAnimationEvents.IsAnimationActive(evt, 0, gameCharacter))
			{
				MassVirtualCameraTarget.AddVirtualCameraEffect(new VirtualCameraShake(gameCharacter.transform, evt.intParameter));
			}
		}
	}

	public class KinEaterAnimationEvents : MonoBehaviour
	{
		/// <summary>
		/// A shared static buffer, reused by every call to avoid allocation; it is overwritten on
		/// each call.
		/// </summary>
		private static readonly List<AnimatorClipInfo> clips = new List<AnimatorClipInfo>(8);
		
		public GameEnemyKinEater kinEater;

		/// <summary>
		/// Zwraca stan animacji, czy jest animacja jest najważniejsza (true) czy nie (false)
		/// W przypadku najbardziej wpływowej animacji (późniejszy event) odpala animację (czyli w View) a w tym skrypcie odpala event na logice
		/// </summary>
		public static bool IsAnimationActive(AnimationEvent evt, int layerIndex, GameCharacter gameCharacter)
		{
			gameCharacter.GetCurrentAnimatorClipInfo(layerIndex, clips);
			// With a single clip there is no blend to settle, so the event always counts as
			// active.
			if (clips.Count > 1)
			{
				var weight = evt.animatorClipInfo.weight;
				for (int i = clips.Count - 1; i >= 0; i--)
				{
					// Only the heaviest blended clip passes; when weights are equal, every one of
					// them fires.
					if (clips[i].weight > weight)
					{
						return false;
					}	
				}
			}
			return true;
		}

		/// <summary>
		/// Trzęsie ekranem zgodnie z intParameter eventu
		/// </summary>
		public void CamShake(AnimationEvent evt)
		{
			if (IsAnimationActive(evt, 0, kinEater))
			{
				kinEater.CamShake(evt.intParameter);
			}
		}

		public void BlindAttackHitRight(AnimationEvent evt)
		{
			if (IsAnimationActive(evt, 0, kinEater))
			{
				kinEater.BlindAttackHitRight();
			}
		}

		public void BlindAttackHitLeft(AnimationEvent evt)
		{
			if (IsAnimationActive(evt, 0, kinEater))
			{
				kinEater.BlindAttackHitLeft();
			}
		}
		/// <summary>
		/// This event is received but has no effect.
		/// </summary>
		public void StompAttack(AnimationEvent evt)
		{
		}
	}

}
