/*
 * Thin static wrappers over the Unity Playables factory and output calls that ClipAnimator uses;
 * each forwards its arguments unchanged and returns Unity's result.
 */
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;

namespace SolvaVo.FreeBlades
{

	public class AnimatorHelpers
	{

		public static AnimationPlayableOutput AnimationPlayableOutput_create(PlayableGraph graph, string name, Animator target)
		{
			return AnimationPlayableOutput.Create(graph, name, target);
		}

		public static AnimationMixerPlayable AnimationMixerPlayable_Create(PlayableGraph graph, int inputCount, bool normalizeWeights)
		{
			return AnimationMixerPlayable.Create(graph, inputCount, normalizeWeights);
		}

		public static AnimationLayerMixerPlayable AnimationLayerMixerPlayable_Create(PlayableGraph graph, int inputCount)
		{
			return AnimationLayerMixerPlayable.Create(graph, inputCount);
		}

		public static AnimationClipPlayable AnimationClipPlayable_Create(PlayableGraph graph, AnimationClip clip)
		{
			return AnimationClipPlayable.Create(graph, clip);
		}

		/// <summary>
		/// AnimationPlayableOutput is a handle struct, so setting the source on this copy changes
		/// the output it refers to.
		/// </summary>
		public static void AnimationPlayableOutput_SetSourcePlayable(AnimationPlayableOutput animOutput, Playable sourcePlayable)
		{
			animOutput.SetSourcePlayable(sourcePlayable);
		}

	}

}
