/*
 * Camera component that runs in edit mode and in the Scene view, and holds references to bloom,
 * tonemapping, anti-aliasing, sun shaft and lens aberration effects plus an effect camera.
 */
using UnityEngine;
using UnityStandardAssets.CinematicEffects;
using UnityStandardAssets.ImageEffects;

namespace SolvaVo.CinematicEffects
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(Camera))]
	[AddComponentMenu("Image Effects/PostProcessingEffectsPipeline")]
	[ImageEffectAllowedInSceneView]
	public class PostProcessingEffectsPipeline : MonoBehaviour
	{
		public Bloom Bloom;
		public TonemappingColorGrading TonemappingColorGrading;
		public AntiAliasing AntiAliasing;
		public SunShafts SunShafts;
		public LensAberrations LensAberrations;

		public Camera EffectCamera;
	}
}
