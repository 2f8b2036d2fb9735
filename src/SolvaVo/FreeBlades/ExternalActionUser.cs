/*
 * Contract for an object that can run external actions. It checks whether an IExternalAction can
 * start, then starts or stops it. It swaps in extra animator controllers addressed by an integer
 * slot number, reads and writes their float parameters and plays their animations. It also lets
 * callers subscribe to the moment its own initialization finishes.
 */
using UnityEngine;
using System;

namespace SolvaVo.FreeBlades
{
	public interface ExternalActionUser
	{
		bool CanStartExternalAction(IExternalAction externalAction);
		bool StartExternalAction(IExternalAction externalAction);
		bool StopExternalAction(IExternalAction externalAction);
		bool StartExternalAnimatorController(RuntimeAnimatorController animatorController, int externalNumber);
		bool StopExternalAnimatorController(int externalNumber);
		void AnimationSetExternalFloat(int externalNumber, string name, float value);
		float AnimationGetExternalFloat(int externalNumber, string name);
		bool IsExternalAnimationPlaying(int externalNumber, string animationName);
		/// <summary>
		/// CrossfadeDuration and normalizedTime default to 0 when callers omit them.
		/// </summary>
		void StartExternalAnimation(int externalNumber, int layerNumber, string animationName, float CrossfadeDuration = 0.0f, float normalizedTime = 0.0f);
		void RegisterActionUserInitializationFinished(Action initializationFinished);
		void UnregisterActionUserInitializationFinished(Action initializationFinished);
		GameObject GetExternalGameObject();
	}
}
