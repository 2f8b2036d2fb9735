/*
 * Wraps an AudioSource so it is registered with SFXManager under an audio type, which scales its
 * volume, and so the AudioSource is enabled only while it plays. Each play method registers lazily
 * with DefaultType, enables the source and starts a finish coroutine that later stops the source,
 * disables it and clears its clip. With a reverb filter, the reverb zone is evaluated at the
 * current position and, for clips over half a second, re-evaluated while the object moves. Stop,
 * OnDisable and Unregister cancel these coroutines and invokes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

namespace SFX {
	[ExecuteInEditMode]
	public class SFXManagerSource : MonoBehaviour {

		[SerializeField]
		private AudioSource Source;
		public AudioReverbFilter ReverbFilter;
		public AudioConnectToTransform Connected;

		/// <summary>
		/// Only read after registration; before that RegisteredAudioType falls back to DefaultType.
		/// </summary>
		SFXManager.AudioTypes AudioType;
		bool Registered;

		[Header("Play on awake")]
		public bool PlayOnAwake;
		public SFXManagerClip Clip;
		public SFXManager.AudioTypes DefaultType;

		[System.NonSerialized] public SFXManagerClip LastPlayedClip;

		public AudioSource AS {
			get {
				return Source;
			}
			set {
				Source = value;
			}
		}

		public SFXManager.AudioTypes RegisteredAudioType {
			get {
				return Registered ? AudioType : DefaultType;
			}
		}

		/// <summary>
		/// The audio type is updated even when already registered, but the source, mixer hookup and
		/// SFXManager registration happen only once. The mixer is connected only when the source
		/// has no output group yet.
		/// </summary>
		public void RegisterSource(AudioSource Source, SFXManager.AudioTypes AudioType) {
			ChangeAudioType(AudioType);
			if (Registered) return;
			this.Source = Source;
			if (AS.outputAudioMixerGroup == null) {
				MusicManager.ConnectAudiomixer(this);
			}
			SFXManager.RegisterSource(this);
			Registered = true;
		}

		public void ChangeAudioType(SFXManager.AudioTypes AudioType) {
			this.AudioType = AudioType;
		}

		public void RegisterSource(SFXManager.AudioTypes AudioType) {
			ChangeAudioType(AudioType);
			if (Registered) return;
			// Without an explicitly given source, the AudioSource on the same object is used.
			if (Source == null) Source = GetComponent<AudioSource>();
			if (AS.outputAudioMixerGroup == null) {
				MusicManager.ConnectAudiomixer(this);
			}
			SFXManager.RegisterSource(this);
			Registered = true;
		}

		public void Unregister() {
			CancelInvoke();
			if (Registered) {
				SFXManager.UnregisterSource(this);
				Registered = false;
			}
			if (isPlaying) Stop(true);
		}

		void OnEnable() {
			if (PlayOnAwake) {
				PlayDefault();
			} else
			if (Source) SetSourceEnabled(false);
		}

		public void PlayDefault() {
			if (!Registered) RegisterSource(DefaultType);
			if (Clip) {
				// With a clip set, SFXManagerClip picks and plays the sound; otherwise the
				// assigned clip plays and the AudioSource's current volume becomes the local
				// volume.
				LastClipTime = 0;
				Clip.PlayRandomClip(this);
			} else {
				LocalVolume = AS.volume;
				Play();
			}
		}
		void OnDisable() {
			StopFinishCorroutine();
			CancelInvoke();
			Unregister();
			if (Source) SetSourceEnabled(false);
		}
		void OnDestroy() {
			Unregister();
		}
		public void UpdateVolume(bool stored = false) {
			// For example, a local volume of 0.5 and a type volume of 0.8 give a source volume of
			// 0.4.
			Source.volume = LocalVolume * SFXManager.VolumeByType(RegisteredAudioType, stored);
		}
		public AudioClip clip {
			get {
				return Source.clip;
			}
			set {
				Source.clip = value;
			}
		}
		public void Play() {
			CancelInvoke();

			if (!Registered) {
				RegisterSource(DefaultType);
			}

			if (ReverbFilter) {
				if (tr == null) tr = transform;
				LastPos = tr.position;
				SFXManagerZone.Evaluate(ReverbFilter, LastPos);
				if (clip && clip.length > 0.5f / 1f) {
					StartUpdateTask();
				}
			}
			LastClipTime = 0f;

			// Without a clip, the call ends after registration and reverb evaluation and no sound
			// starts.
			if (clip == null) return;
			StopFinishCorroutine();

			SetSourceEnabled(true);
			Source.time = 0f;
			Source.Play();
			StartFinishCorroutine(clip.length);
			if (ReverbFilter && clip.length > 0.5f / 1f) StartUpdateTask();
			Paused = false;
		}
		Coroutine OnFinishPlayingTask;
		WaitForSeconds FinishPlaytime;
		bool Paused;

		void StartFinishCorroutine(float time) {
			StopFinishCorroutine();

			// The wait is at least six seconds: a 2 s clip waits 6 s before polling, a 10 s clip
			// waits 10 s.
			FinishPlaytime = new WaitForSeconds(Mathf.Max(time, 6));
			if (OnFinishPlayingTask != null) StopCoroutine(OnFinishPlayingTask);
			OnFinishPlayingTask = StartCoroutine(OnFinishPlaying());
		}

		void StopFinishCorroutine() {
			if (OnFinishPlayingTask != null) StopCoroutine(OnFinishPlayingTask);
			OnFinishPlayingTask = null;
			if (InvokedUpdateReverbTask != null) StopCoroutine(InvokedUpdateReverbTask);
			InvokedUpdateReverbTask = null;
		}

		IEnumerator OnFinishPlaying() {
			yield return FinishPlaytime;
			// Looping or paused playback keeps the source alive, checked every 0.25 s.
			while (Source.isPlaying || Paused) {
				yield return new WaitForSeconds(0.25f);
			}

			Source.Stop();
			SetSourceEnabled(false);
			OnFinishPlayingTask = null;
		}

		public void RandomizeTime() {
			if (Source.isPlaying) {
				Source.time = UnityEngine.Random.Range(0f, Source.clip.length);
			}
		}

		public void Play(AudioClip PlayClip) {
			CancelInvoke();
			if (!Registered) {
				RegisterSource(DefaultType);
			}
			clip = PlayClip;
			Play();
		}

		public void PlayDelayed(float Delay) {
			CancelInvoke();
			if (!Registered) {
				RegisterSource(DefaultType);
			}
			LastClipTime = 0f;

			SetSourceEnabled(true);
			Source.time = 0f;
			Source.PlayDelayed(Delay);
			// The finish wait includes the start delay.
			StartFinishCorroutine(Source.clip.length + Delay);
			Paused = false;
		}

		public void Stop(bool Disable = true) {
			// Unity's null check also catches a destroyed component.
			if (this == null || gameObject == null) return;
			CancelInvoke();

			if (Source.isPlaying) {
				Source.Stop();
				StopFinishCorroutine();
			}

			if (Disable) SetSourceEnabled(false);
			Paused = false;
		}

		public void StopIfNeeded(bool Disable = true) {
			if (isPlaying) {
				CancelInvoke();

				Source.UnPause();
				Source.Stop();
				if (Disable) SetSourceEnabled(false);
				StopFinishCorroutine();
			}
		}

		public void SetSourceEnabled(bool on) {
			Source.enabled = on;
			if (!on) {
				// Clearing the clip means a plain Play after the source is disabled returns
				// silently until a clip is assigned again, for example through Play(AudioClip).
				Source.clip = null;
			}
		}

		public bool IsPaused {
			get {
				return Paused;
			}
		}

		public void Pause() {
			if (isPlaying) {
				Source.Pause();
				Paused = true;
			}
		}

		public void Unpause() {
			// Paused is checked too because a paused AudioSource does not report isPlaying.
			if (isPlaying || Paused) {
				Source.UnPause();
				Paused = false;
			}
		}

		Vector3 LastPos = Vector3.zero;

		const float InvokedFirstUpdateTime = 0.16f;
		const float InvokedUpdateTime = 0.16f;
		Coroutine InvokedUpdateReverbTask;

		void StartUpdateTask() {
			if (InvokedUpdateReverbTask != null) return;
			InvokedUpdateReverbTask = StartCoroutine(InvokedUpdateReverb());
		}

		IEnumerator InvokedUpdateReverb() {
			yield return new WaitForSeconds(InvokedFirstUpdateTime);
			while (isPlaying) {
				var p = tr.position;
				// A squared distance of 0.01 means the object must move more than 0.1 units before
				// the reverb zone is evaluated again.
				if ((LastPos - p).sqrMagnitude > 0.01f) {
					LastPos = p;
					SFXManagerZone.Evaluate(ReverbFilter, LastPos);
				}
				yield return new WaitForSeconds(InvokedUpdateTime);
			}
			StopCoroutine(InvokedUpdateReverbTask);
			InvokedUpdateReverbTask = null;
		}

		public const float AsLoopUpdate = 0.016f;
		float LastClipTime;
		void InvokedUpdateLoop() {
			// A new random clip is chosen when playback has stopped, the playhead is within 0.016
			// s of the clip end, or the time has gone backwards. For example, a 3 s clip at 2.99 s
			// passes 2.984 and triggers the next clip. Without a Clip, the invoke cancels itself.
			if (isPlaying && AS.time < AS.clip.length - AsLoopUpdate && AS.time >= LastClipTime) {
				LastClipTime = AS.time;
			} else {
				if (Clip != null) {
					LastClipTime = 0f;
					Clip.PlayRandomClip(this);
				} else {
					CancelInvoke("InvokedUpdateLoop");
				}
			}
		}

		float LocalVolume = 1f;
		public float volume {
			get {
				return LocalVolume;
			}
			set {
				LocalVolume = value;
				UpdateSourceVolume();
			}
		}

		void UpdateSourceVolume() {
			// Unlike UpdateVolume, this scales by SFXManager.GlobalVolume for the registered type.
			Source.volume = LocalVolume * SFXManager.GlobalVolume(RegisteredAudioType);
		}

		public bool loop {
			get {
				return Source.loop;
			}
			set {
				Source.loop = value;
			}
		}

		public bool isPlaying {
			get {
				// Reports not playing while no AudioSource is assigned.
				if (Source == null) return false;
				return Source.isPlaying;
			}
		}

		Transform tr;
	}
}
