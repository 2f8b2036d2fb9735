/*
 * Blends selected properties of a Unity Light (range, color, intensity and spot angle) from their
 * current values to targets over the event length. Each property has its own change flag, and only
 * flagged ones are captured, blended or set. StartEvent finds the Light on the timeline's game
 * object and records start values. RunEvent blends them with a MassBlendType curve. A non-positive
 * length, or a skip that finds the Light, writes the targets directly.
 */
using BrinoVel.Utils;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_LightChange : CutsceneTimelineEvent
	{
		/// <summary>
		/// Init resolves this and ResetEvent clears it; IsValid reports false while it is null.
		/// </summary>
		private Light light;

		private float range;

		private float startRange;

		private bool changeRange;

		private Color color;

		private Color startColor;

		private bool changeColor;

		private float intensity;

		private float startIntensity;

		private bool changeIntensity;

		private float spotAngle;

		private float startSpotAngle;

		private bool changeSpotAngle;

		private MassBlendType blend;

		public CTE_LightChange(float range, bool changeRange, Color color, bool changeColor, float intensity, bool changeIntensity, float spotAngle, bool changeSpotAngle, MassBlendType blend)
		{
			this.range = range;
			this.changeRange = changeRange;
			this.color = color;
			this.changeColor = changeColor;
			this.intensity = intensity;
			this.changeIntensity = changeIntensity;
			this.spotAngle = spotAngle;
			this.changeSpotAngle = changeSpotAngle;
			this.blend = blend;
		}

		public override void ResetEvent(GameObject ownerGameObject)
		{
			light = null;
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			if (Init(cutsceneTimeline, timeline))
			{
				return true;
			}
			// A zero or negative length is applied at once and reported finished, instead of being
			// blended.
			if (length <= 0f)
			{
				SetLightImmediate();
				return true;
			}
			// Start values are read only for flagged properties. Unflagged ones keep whatever the
			// Light has, since SetLight skips them too.
			if (changeRange)
			{
				startRange = light.range;
			}
			if (changeColor)
			{
				startColor = light.color;
			}
			if (changeIntensity)
			{
				startIntensity = light.intensity;
			}
			if (changeSpotAngle)
			{
				startSpotAngle = light.spotAngle;
			}
			// length is positive on this path, so this returns false and the event keeps running.
			return length <= 0f;
		}

		public override bool IsValid()
		{
			return light != null;
		}

		private void SetLightImmediate()
		{
			if (changeRange)
			{
				light.range = range;
			}
			if (changeColor)
			{
				light.color = color;
			}
			if (changeIntensity)
			{
				light.intensity = intensity;
			}
			if (changeSpotAngle)
			{
				light.spotAngle = spotAngle;
			}
		}

		/// <summary>
		/// lerp is elapsed time over length. For example, 1.5 seconds into a 3-second event gives
		/// 0.5, which is passed to MassBlendTypeUtils.Blend for each flagged property.
		/// </summary>
		private void SetLight(float lerp)
		{
			if (changeRange)
			{
				light.range = MassBlendTypeUtils.Blend(startRange, range, lerp, blend);
			}
			if (changeColor)
			{
				light.color = MassBlendTypeUtils.Blend(startColor, color, lerp, blend);
			}
			if (changeIntensity)
			{
				light.intensity = MassBlendTypeUtils.Blend(startIntensity, intensity, lerp, blend);
			}
			if (changeSpotAngle)
			{
				light.spotAngle = MassBlendTypeUtils.Blend(startSpotAngle, spotAngle, lerp, blend);
			}
		}

		public override bool RunEvent(float _timer, float time)
		{
			timer = _timer - start;
			SetLight(timer / length);
			return timer >= length;
		}

		public override string Info()
		{
			return "CTE_LightChange changeRange: " + changeRange + " range: " + range + " changeColor: " + changeColor + " color: " + color + " changeIntensity: " + changeIntensity + " intensity: " + intensity + " changeSpotAngle: " + changeSpotAngle + " spotAngle: " + spotAngle + " blend: " + blend;
		}

		private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			GameObject timelineGameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			if (timelineGameObject == null)
			{
				return true;
			}
			light = timelineGameObject.GetComponent<Light>();
			if (light == null)
			{
				return true;
			}
			return false;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			// A running event already holds the Light from StartEvent. A never-started one
			// resolves it here and gives up if it is missing.
			if (!IsRunning && Init(cutsceneTimeline, timeline))
			{
				return true;
			}
			SetLightImmediate();
			return true;
		}
	}
}
