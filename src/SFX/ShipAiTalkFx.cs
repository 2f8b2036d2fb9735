/*
 * Tints a particle system by the loudness of the clip playing on a source. Every updateStep
 * seconds, LateUpdate averages the absolute sample values from the playhead onward. Evaluate eases
 * toward that value, maps it through the gradient, and recolours the start colour and up to 16
 * live particles.
 */
using UnityEngine;

namespace SFX {
	public class ShipAiTalkFx : MonoBehaviour {

		public SFXManagerSource source;
		public ParticleSystem part;
		public Gradient colorOverLoudness;
		public float updateStep = 0.033333f;
		public int sampleDataLength = 1024;

		float currentUpdateTime;
		float clipLoudness;

		float[] clipSampleData;
		ParticleSystem.Particle[] Particles = new ParticleSystem.Particle[16];

		float LastValue;
		float smoothValue;

		void Awake() {
			clipSampleData = new float[sampleDataLength];
		}

		void LateUpdate() {
			// When nothing plays, the colour eases back toward the gradient's zero end.
			if (!source.isPlaying || source.AS.clip == null) {
				Evaluate(0f);
				return;
			}

			currentUpdateTime += Time.deltaTime;
			if (currentUpdateTime >= updateStep) {
				currentUpdateTime = 0f;
				source.AS.clip.GetData(clipSampleData, source.AS.timeSamples);
				clipLoudness = 0f;
				foreach (var sample in clipSampleData) {
					clipLoudness += Mathf.Abs(sample);
				}
				// For example, 1024 samples whose absolute values sum to 102.4 give a loudness of
				// 0.1.
				clipLoudness /= sampleDataLength;
			}

			Evaluate(clipLoudness);
		}

		void Evaluate(float value) {
			if (smoothValue == value) return;
			// At 60 fps the factor is about 0.133, so roughly 13% of the remaining gap closes each
			// frame. Snapping within 0.001 lets the early returns stop recolouring once the target
			// is reached.
			smoothValue = Mathf.Lerp(smoothValue, value, Time.deltaTime * 8f);
			if (Mathf.Abs(smoothValue - value) < 0.001f) {
				smoothValue = value;
			}
			if (LastValue == smoothValue) return;
			LastValue = smoothValue;

			var col = colorOverLoudness.Evaluate(LastValue);
			var mainmodule = part.main;
			mainmodule.startColor = col;
			// Only the first 16 live particles are read and recoloured, because the buffer has 16
			// slots.
			int count = part.GetParticles(Particles);
			for (int i = 0; i < count; i++) {
				Particles[i].startColor = col;
			}
			part.SetParticles(Particles, count);
		}
	}
}
