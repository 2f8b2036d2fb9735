using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// Saves and reloads the post-processing settings of each listed volume as JSON files, pulling
/// fresh copies when the Use and Switch 4 buttons are pressed together.
/// </summary>
public class UpdateObjectData : MonoBehaviour
{
		/// <summary>
		/// Plain copy of the bloom parameters that JsonUtility can serialize, since the volume
		/// settings themselves are not saved field by field.
		/// </summary>
		[Serializable]
		public class BloomJson
		{
			public float intensity;
			public float threshold;
			public float softKnee;
			public float diffusion;
			/// <summary>
			/// Reads each parameter through its implicit conversion to the plain value.
			/// </summary>
			public BloomJson(Bloom bloom)
			{
				intensity 		= bloom.intensity;
				threshold 		= bloom.threshold;
				softKnee 		= bloom.softKnee;
				diffusion 		= bloom.diffusion;
			}
			/// <summary>
			/// Writes back through .value so the parameter object on the profile stays the same
			/// instance.
			/// </summary>
			public void ToVolume(Bloom bloom)
			{
				bloom.intensity.value 		= intensity;
				bloom.threshold.value 		= threshold;
				bloom.softKnee.value 		= softKnee;
				bloom.diffusion.value 		= diffusion;
			}
		}
		/// <summary>
		/// Snapshot of tone curve, white balance, grading, trackball and curve settings; every
		/// field is copied both ways, so a field added here must be added to both methods.
		/// </summary>
		[Serializable]
		public class ColorGradingJson
		{
			// Tone mapper
			public float toneCurveToeStrength;
			public float toneCurveToeLength;
			public float toneCurveShoulderStrength;
			public float toneCurveShoulderLength;
			public float toneCurveShoulderAngle;
			public float toneCurveGamma;
			
			// White balance
			public float temperature;
			public float tint;

			// Grading
			public float postExposure;					// Adjusts the overall exposure of the scene in EV units. This is applied after HDR effect and before tonemapping so it won't affect previous effects in the chain.
			public Color colorFilter;					// Tint the render by multiplying a color. This is applied after HDR effect and before tonemapping so it won't affect previous effects in the chain.
			public float hueShift;						// Shift the hue of all colors.
			public float saturation;					// Pushes the intensity of all colors.
			public float brightness;					// Pushes the brightness of all colors.
			public float contrast;						// Expands or shrinks the overall range of tonal values.

			// Trackballs
			public Vector4 lift;
			public Vector4 gamma;
			public Vector4 gain;

			// Grading (curve editors)
			public Spline masterCurve;
			public Spline redCurve;
			public Spline greenCurve;
			public Spline blueCurve;
			public Spline hueVsHueCurve;
			public Spline hueVsSatCurve;
			public Spline satVsSatCurve;
			public Spline lumVsSatCurve;
			public ColorGradingJson(ColorGrading colorGrading)
			{
				// Tone mapper
			    toneCurveToeStrength 			= colorGrading.toneCurveToeStrength;
			    toneCurveToeLength 				= colorGrading.toneCurveToeLength;
			    toneCurveShoulderStrength 		= colorGrading.toneCurveShoulderStrength;
			    toneCurveShoulderLength 		= colorGrading.toneCurveShoulderLength;
			    toneCurveShoulderAngle 			= colorGrading.toneCurveShoulderAngle;
			    toneCurveGamma 					= colorGrading.toneCurveGamma;
				
				// White balance
				temperature	 					= colorGrading.temperature;
				tint 							= colorGrading.tint;
				
				// Grading
				postExposure 				= colorGrading.postExposure;
				colorFilter 				= colorGrading.colorFilter;
				hueShift 					= colorGrading.hueShift;
				saturation 					= colorGrading.saturation;
				brightness 					= colorGrading.brightness;
				contrast 					= colorGrading.contrast;

				// Trackballs
				lift						= colorGrading.lift;
				gamma 						= colorGrading.gamma;
				gain 						= colorGrading.gain;

				// Grading (curve editors)
				masterCurve 				= colorGrading.masterCurve;
				redCurve					= colorGrading.redCurve;
				greenCurve					= colorGrading.greenCurve;
				blueCurve 					= colorGrading.blueCurve;
				hueVsHueCurve 				= colorGrading.hueVsHueCurve;
				hueVsSatCurve 				= colorGrading.hueVsSatCurve;
				satVsSatCurve 				= colorGrading.satVsSatCurve;
				lumVsSatCurve				= colorGrading.lumVsSatCurve;
			}
			
			public void ToVolume(ColorGrading colorGrading)
			{
				// Tone mapper
			    colorGrading.toneCurveToeStrength.value 				= toneCurveToeStrength;
			    colorGrading.toneCurveToeLength.value 					= toneCurveToeLength;
			    colorGrading.toneCurveShoulderStrength.value 			= toneCurveShoulderStrength;
			    colorGrading.toneCurveShoulderLength.value 				= toneCurveShoulderLength;
			    colorGrading.toneCurveShoulderAngle.value 				= toneCurveShoulderAngle;
			    colorGrading.toneCurveGamma.value 						= toneCurveGamma;
			
				// White balance
				colorGrading.temperature.value	 						= temperature;
				colorGrading.tint.value 								= tint;
			
				// Grading
				colorGrading.postExposure.value 					= postExposure;
				colorGrading.colorFilter.value 						= colorFilter;
				colorGrading.hueShift.value 						= hueShift;
				colorGrading.saturation.value 						= saturation;
				colorGrading.brightness.value 						= brightness;
				colorGrading.contrast.value 						= contrast;

				// Trackballs
				colorGrading.lift.value								= lift;
				colorGrading.gamma.value 							= gamma;
				colorGrading.gain.value 							= gain;

				// Grading (curve editors)
				colorGrading.masterCurve.value 						= masterCurve;
				colorGrading.redCurve.value							= redCurve;
				colorGrading.greenCurve.value						= greenCurve;
				colorGrading.blueCurve.value 						= blueCurve;
				colorGrading.hueVsHueCurve.value 					= hueVsHueCurve;
				colorGrading.hueVsSatCurve.value 					= hueVsSatCurve;
				colorGrading.satVsSatCurve.value 					= satVsSatCurve;
				colorGrading.lumVsSatCurve.value					= lumVsSatCurve;
			}
		}
		/// <summary>
		/// Snapshot of the sun shaft settings, copied the same way as bloom and colour grading.
		/// </summary>
		[Serializable]
		public class SunShaftsVolumeJson
		{
			// Screenspace position of the light source.
		    // You can set the z component if you want to use this as a volume.
		    public Vector2 sunScreenPosition;
		    // Color threshold to filter out unwanted pixels.
		    public Color sunThreshold;
		    // Used to adjust the color of the resulting shafts.
		    public Color sunColor;
		    // Maximum ray length. This parameter only affect the radial blur pass 
		    // and not the primary 2x2 blur pass, meaning that rays will never cover 
		    // more than the 50% top-right corner of the screen.
		    public float maxRadius;
		    // Radial blur iteration length for the light shafts.
		    public float sunShaftBlurRadius;
		    // Radial blur reconstruction steps.
		    public int radialBlurIterations;
		    // Increase to boost overall brightness of light shafts.
		    public float sunShaftIntensity;
		
		    public SunShaftsVolumeJson(SunShaftsVolume sunShaftsVolume)
		    {	
		    	sunScreenPosition 		= sunShaftsVolume.sunScreenPosition;
		    	sunThreshold 			= sunShaftsVolume.sunThreshold;
		    	sunColor 				= sunShaftsVolume.sunColor;
		    	maxRadius 				= sunShaftsVolume.maxRadius;
		    	sunShaftBlurRadius 		= sunShaftsVolume.sunShaftBlurRadius;
		    	radialBlurIterations 	= sunShaftsVolume.radialBlurIterations;
		    	sunShaftIntensity 		= sunShaftsVolume.sunShaftIntensity;
		    }
		    
		    public void ToVolume(SunShaftsVolume sunShaftsVolume)
		    {
		    	sunShaftsVolume.sunScreenPosition.value 	= sunScreenPosition;
		    	sunShaftsVolume.sunThreshold.value 			= sunThreshold;
		    	sunShaftsVolume.sunColor.value 				= sunColor;
		    	sunShaftsVolume.maxRadius.value 			= maxRadius;
		    	sunShaftsVolume.sunShaftBlurRadius.value 	= sunShaftBlurRadius;
		    	sunShaftsVolume.radialBlurIterations.value 	= radialBlurIterations;
		    	sunShaftsVolume.sunShaftIntensity.value 	= sunShaftIntensity;
		    }
		}
		/// <summary>
		/// Holds one snapshot per effect; an effect missing from the profile is stored as null and
		/// skipped when restoring.
		/// </summary>
		[Serializable]
		public class PostProcessVolumeJson
		{
			public BloomJson bloomJson;
			public ColorGradingJson colorGradingJson;
			public SunShaftsVolumeJson sunShaftsVolumeJson;
			
			public PostProcessVolumeJson(PostProcessVolume volume)
			{
				FromVolume(volume);
			}		
			public void FromVolume(PostProcessVolume volume)
			{
				// Reading uses the volume's own copy when one exists, otherwise the shared profile,
				// so no per-volume copy is created just to save.
				var profile 					= volume.HasInstantiatedProfile() ? volume.profile : volume.sharedProfile;
				
				Bloom bloom;
				if (profile.TryGetSettings(out bloom))
				{
					bloomJson 					= new BloomJson(bloom);
				}
				else
				{
					bloomJson 					= null;
				}
				
				ColorGrading colorGrading;
				if (profile.TryGetSettings(out colorGrading))
				{
					colorGradingJson 			= new ColorGradingJson(colorGrading);
				}
				else
				{
					colorGradingJson 			= null;
				}
				
				SunShaftsVolume sunShaftsVolume;
				if (profile.TryGetSettings(out sunShaftsVolume))
				{		
					sunShaftsVolumeJson 		= new SunShaftsVolumeJson(sunShaftsVolume);
				}
				else
				{
					sunShaftsVolumeJson 		= null;
				}
			}
			
			public void ToVolume(PostProcessVolume volume)
			{
				// Writing goes through volume.profile, which edits the profile owned by this
				// volume instead of the shared asset.
				var profile 					= volume.profile;
				
				Bloom bloom;
				// An effect is restored only when the JSON has it and the profile also has that
				// effect; otherwise it is left untouched.
				if (bloomJson != null && profile.TryGetSettings(out bloom))
				{
					bloomJson.ToVolume(bloom);
				}
				
				ColorGrading colorGrading;
				if (colorGradingJson != null && profile.TryGetSettings(out colorGrading))
				{
					colorGradingJson.ToVolume(colorGrading);
				}
				
				SunShaftsVolume sunShaftsVolume;
				if (sunShaftsVolumeJson != null && profile.TryGetSettings(out sunShaftsVolume))
				{
					sunShaftsVolumeJson.ToVolume(sunShaftsVolume);
				}
				
				// Toggling an active volume off and on makes it pick up the changed values; an
				// inactive volume is left inactive.
				if (volume.gameObject.activeInHierarchy == true)
				{
					volume.gameObject.SetActive(false);
					volume.gameObject.SetActive(true);
				}
			}
		}
		[Serializable]
		public class PostProcessVolumeData
		{
			public PostProcessVolume volume;
			public string fileName;
			
			/// <summary>
			/// Returns the current settings of the volume as a JSON string.
			/// </summary>
			public string GetData()
			{
				var tempJson = new PostProcessVolumeJson(volume);
				return JsonUtility.ToJson(tempJson);
			}
			
			/// <summary>
			/// Returns false only for null or empty input; JSON that parses to nothing still
			/// returns true without changing the volume.
			/// </summary>
			public bool SetData(string json)
			{
				if (string.IsNullOrEmpty(json))
				{
					return false;
				}
				
				var volumeJson = JsonUtility.FromJson<UpdateObjectData.PostProcessVolumeJson>(json);
				
				if (volumeJson != null)
				{
					volumeJson.ToVolume(volume);
				}
				
				return true;
			}
		}
		
		public PostProcessVolumeData[] postProcessVolumeData;
		
		/// <summary>
		/// Each volume goes to its own file name, and volumes that produce empty JSON are skipped.
		/// </summary>
		public void UploadData()
		{
			for (var i = 0;i < postProcessVolumeData.Length;i++)
			{
				var json = postProcessVolumeData[i].GetData();
				
				if (!string.IsNullOrEmpty(json))
				{
					FtpManager.Upload(json, postProcessVolumeData[i].fileName);
				}
			}
		}
		
		/// <summary>
		/// Any exception stops the loop, so volumes after a failing file keep their current
		/// settings.
		/// </summary>
		public void DownloadData()
		{
			try
			{
				for (var i = 0;i < postProcessVolumeData.Length;i++)
				{
					var json = FtpManager.Download(postProcessVolumeData[i].fileName);
				
					if (!string.IsNullOrEmpty(json))
					{
						postProcessVolumeData[i].SetData(json);
					}
				}
			}
			catch (Exception)
			{
			}
		}
		
		private bool DownloadDataInputPressed()
		{
			return InputModuleManager.ButtonHold("Use", 0) && InputModuleManager.ButtonPressed("Switch 4", 0);
		}
		
		private void Update()
		{
			if (DownloadDataInputPressed())
			{
				DownloadData();
			}
		}
}
