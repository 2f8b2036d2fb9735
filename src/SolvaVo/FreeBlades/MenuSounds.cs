/*
 * Plays menu UI sounds and menu music through one shared MenuSounds instance. Awake on the first
 * instance registers its audio sources and fills a static name-to-clip table from Sounds. It also
 * decides whether the instance's own AudioListener stays on. Sounds rotate over the sources in
 * turn, while score counting holds one source until it is stopped.
 */
using UnityEngine;
using System.Collections.Generic;
using SFX;

namespace SolvaVo.FreeBlades{

	public class MenuSounds : MonoBehaviour{

		[Header("Sounds")]
		public SFXManagerClip[] Sounds;

		[Header("Music")]
		public SFX.MusicSet MusicSetAsset;
		public SFX.MusicManager.MusicChannel[] MenuChannels;

		[Header("Objects")]
		public SFX.SFXManagerSource[] Sources;
		public AudioListener AListener;

		public static MenuSounds Instance;

		/// <summary>
		/// Index of the source last handed out by FreeSource. It starts at 0, so the first sound
		/// goes to Sources[1] when there are at least two sources.
		/// </summary>
		int LastSourceId;

		/// <summary>
		/// Keys for PlaySound; each one is found only if it equals the name of a clip in Sounds.
		/// </summary>
		public class SoundType{
			public const string MenuStart = "MenuStart";
			public const string ButtonClick = "ButtonClick";
			public const string ButtonBack = "ButtonBack";
			public const string ButtonHighlight1 = "ButtonHighlight1";
			public const string ButtonHighlight2 = "ButtonHighlight2";
			public const string NextPage = "NextPage";
			public const string PreviousPage = "PreviousPage";
			public const string CharacterSelect = "CharacterSelect";
			public const string CharacterHighlight = "CharacterHighlight";
			public const string CharacterSelectCounter = "CharacterSelectCounter";
			public const string MissionSelect = "MissionSelect";
			public const string GameStart = "GameStart";

			public const string ScoreCount = "ScoreCount";
			public const string ScoreRating = "ScoreRating";
			public const string ScoreTotal = "ScoreTotal";

			public const string Join = "Join";
		}

		#region Static

		static Dictionary<string, SFXManagerClip> ClipsDictionary = new Dictionary<string, SFXManagerClip>();

		static HashSet<AudioListener> OtherListeners = new HashSet<AudioListener>();

		/// <summary>
		/// Removing first and then returning on null keeps null out of the set. The instance's own
		/// listener is enabled only while the set is empty.
		/// </summary>
		public static void RegisterListener(AudioListener OtherListener){
			OtherListeners.Remove(OtherListener);

			if(OtherListener == null)
				return;

			OtherListeners.Add(OtherListener);

			UpdateListener();
		}

		public static void UnregisterListener(AudioListener OtherListener){
			OtherListeners.Remove(OtherListener);

			UpdateListener();
		}

		public static void UpdateListener(){
			if(Instance == null)
				return;

			Instance.AListener.enabled = OtherListeners.Count <= 0;
		}

		void Awake(){

			// Only the first instance sets itself up. Later ones return before registering sources
			// or rebuilding the clip table.
			if(Instance){
				return;
			}

			Instance = this;

			// Applies listener registrations made before any instance existed.
			UpdateListener();

			for(int i = 0; i < Sources.Length; i++){
				Sources[i].RegisterSource (SFXManager.AudioTypes.UI);
			}
	
			if(ClipsDictionary == null){
				ClipsDictionary = new Dictionary<string, SFXManagerClip> ();
			}else{
				ClipsDictionary.Clear ();
			}
			
			for(int i = 0; i < Sounds.Length; i++){
				// Dictionary.Add throws on a duplicate key, so the clip names in Sounds must be
				// unique.
				ClipsDictionary.Add(Sounds[i].name, Sounds[i]);
			}
			
			SFXManager.UpdateVolumes();
		}

		private SFXManagerSource FreeSource{
			get{
				// Picks by position only: with three sources the order is 1, 2, 0, 1, and a source
				// can be handed out again while it is still playing.
				LastSourceId++;

				if(LastSourceId >= Sources.Length){
					LastSourceId = 0;
				}

				return Sources[LastSourceId];
			}
		}

		public static void PlaySound(string Key){

			if(string.IsNullOrEmpty(Key)){
				return;
			}

			if(!ClipsDictionary.ContainsKey(Key)){
				return;
			}

			if(Instance == null){
				return;
			}
			
			ClipsDictionary[Key].PlayRandomClip(Instance.FreeSource, 0);
		}
		
		static SFXManagerSource LastScoreSource;

		/// <summary>
		/// A second call while a score source is held does nothing; StopScoreCount releases it.
		/// </summary>
		public static void StartScoreCount(){

			if(LastScoreSource != null){
				return;
			}

			LastScoreSource = Instance.FreeSource;

			ClipsDictionary[SoundType.ScoreCount].PlayRandomClip(LastScoreSource, 0);
		}
		
		public static void UpdateScorePitch(float lerp){
			if(LastScoreSource){
				LastScoreSource.AS.pitch = ClipsDictionary[SoundType.ScoreCount].GetPitch(lerp);
			}
		}
		
		public static void StopScoreCount(){
			
			if(LastScoreSource == null){
				return;
			}

			LastScoreSource.Stop(true);
			LastScoreSource = null;
		}

		public static void StartMusic(bool forceStart = false){

			// The single bar evaluates both sides. The channel restarts when it is idle or when
			// forceStart is set.
			if(!Instance.MenuChannels[0].IsPlaying | forceStart){

				Instance.MenuChannels[0].Set = Instance.MusicSetAsset;
				Instance.MenuChannels[0].Weight = 1;
				Instance.MenuChannels[0].Start(false, 0);
			}
		}

		public static void StopMusic(){
			if(Instance.MenuChannels[0].IsPlaying){
				Instance.MenuChannels[0].Stop();
			}
		}

		void Update(){
			MenuChannels[0].Update(Time.deltaTime);
		}
		
		public static void UpdateVolumes(){
			if(Instance){
				Instance.MenuChannels[0].UpdateVolume();
			}
		}

		#endregion
	}
}
