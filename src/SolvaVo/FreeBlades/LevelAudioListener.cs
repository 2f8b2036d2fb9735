/*
 * Keeps an audio listener placed relative to the level as the camera moves. On enable it registers
 * the AudioListener on audioListenerTransform with MenuSounds. One frame later it adds a
 * LevelOffsetCameraEffect that moves that transform on every camera update. OnDisable unregisters
 * the listener and removes the effect if one was added.
 */
using UnityEngine;
using SolvaVo.VirtualCamera;
using System.Collections;

namespace SolvaVo.FreeBlades
{
	public class LevelAudioListener : MonoBehaviour
	{
		public Transform cameraTransform;
		public Transform audioListenerTransform;

		[Tooltip("Offset zależny od położenia kamery")]
		public Vector3 offset;

		[Tooltip("Priorytet dla efektu na kamerze")]
		public int priority;

		private MassVirtualCameraEffect levelOffsetCameraEffect;

		private void OnEnable() {
			MenuSounds.RegisterListener(audioListenerTransform.GetComponent<AudioListener>());
			StartCoroutine(StartEffect());
		}

		/// <summary>
		/// Waits one frame before adding the effect to the camera target.
		/// </summary>
		private IEnumerator StartEffect() {
			yield return null;

			levelOffsetCameraEffect = new LevelOffsetCameraEffect(priority, audioListenerTransform, offset);
			MassVirtualCameraTarget.AddVirtualCameraEffect(levelOffsetCameraEffect);
		}

		private void OnDisable() {
			MenuSounds.UnregisterListener(audioListenerTransform.GetComponent<AudioListener>());

			// The null check covers a disable that happens before the coroutine has created the
			// effect.
			if (levelOffsetCameraEffect != null) {
				MassVirtualCameraTarget.RemoveVirtualCameraEffect(levelOffsetCameraEffect);
				levelOffsetCameraEffect = null;
			}
		}
	}
}
