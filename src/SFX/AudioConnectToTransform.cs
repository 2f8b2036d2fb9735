/*
 * Makes an SFX source follow a transform while it plays by moving its game object to the pivot
 * every other frame. It disables itself once the pivot is gone or playback ends. AddToSource adds
 * the component on first use and reuses it afterwards.
 */
using UnityEngine;

namespace SFX {
	public class AudioConnectToTransform : MonoBehaviour {
		bool FrameStep = true;
		public Transform ConnectPivot;
		SFXManagerSource Src;
		bool IsPlaying;

		public static void AddToSource(SFXManagerSource Source, Transform pivot) {
			if (Source == null) return;
			if (Source.Connected == null) {
				Source.Connected = Source.gameObject.AddComponent<AudioConnectToTransform>();
			}
			Source.Connected.ConnectTo(pivot);
		}

		public void ConnectTo(Transform pivot) {
			enabled = true;
			ConnectPivot = pivot;
			Src = GetComponent<SFXManagerSource>();
		}


		public void Unconnect() {
			ConnectPivot = null;
			if (IsPlaying) Src.Stop();
			IsPlaying = false;
			enabled = false;
		}

		void Update() {
			IsPlaying = Src.isPlaying;
			// Playback ending and pivot loss both end following, and a source still playing
			// without a pivot is stopped.
			if (ConnectPivot == null || !IsPlaying) {
				if (IsPlaying) Src.Stop();
				enabled = false;
				return;
			}
			if (FrameStep) {
				transform.position = ConnectPivot.position;
			}
			// Toggling means the position is copied on alternate frames only, halving the work.
			FrameStep = !FrameStep;
		}
	}
}
