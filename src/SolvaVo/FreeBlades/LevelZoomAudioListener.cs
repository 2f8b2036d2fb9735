/*
 * Adds a zoom-limited offset effect to the audio listener of a level. One frame after enable it
 * finds the first MassVirtualCameraTarget in the scene and reads its LevelAudioListener component.
 * From that component it takes the listener's transform. If all three exist, it registers a
 * LevelOffsetZoomCameraEffect that moves that transform using this component's offset, distance
 * and priority. OnDisable removes the effect if one was created.
 */
using UnityEngine;
using SolvaVo.VirtualCamera;
using System.Collections;

namespace SolvaVo.FreeBlades
{
	public class LevelZoomAudioListener : MonoBehaviour
	{
		[Tooltip("Offset zależny od położenia kamery")]
		public Vector3 offset;

		[Tooltip("Dystans od kamery")]
		public float distance;

		[Tooltip("Priorytet dla efektu na kamerze")]
		public int priority;

		private MassVirtualCameraEffect levelOffsetCameraEffect;

		private MassVirtualCameraTarget instance;

		private void OnEnable() {
			StartCoroutine(StartEffect());
		}

		/// <summary>
		/// Searches the scene only while nothing is cached; when several targets exist the first
		/// one returned is used, and null is returned when there is none.
		/// </summary>
		public MassVirtualCameraTarget Instance {
			get {
				if (instance == null) {
					var array = FindObjectsOfType(typeof(MassVirtualCameraTarget)) as MassVirtualCameraTarget[];
					if (array.Length != 0) {
						instance = array[0];
						return instance;
					}
				}
				return instance;
			}	
		}

		/// <summary>
		/// Waits one frame, then adds the effect only when the target, its LevelAudioListener and
		/// that listener's transform are all present; otherwise nothing is added.
		/// </summary>
		private IEnumerator StartEffect() {
			yield return null;

			var obj = Instance;
			if (obj != null)
			{
				var levelAudioListener = obj.GetComponent<LevelAudioListener>();
				if (levelAudioListener != null)
				{
					var transform = levelAudioListener.audioListenerTransform;
					if (transform != null)
					{
						levelOffsetCameraEffect = new LevelOffsetZoomCameraEffect(priority, transform, offset, distance);
						MassVirtualCameraTarget.AddVirtualCameraEffect(levelOffsetCameraEffect);
					}
				}
			}
		}

		private void OnDisable() {
			if (levelOffsetCameraEffect != null) {
				MassVirtualCameraTarget.RemoveVirtualCameraEffect(levelOffsetCameraEffect);
				levelOffsetCameraEffect = null;
			}
		}
	}
}
