/*
 * Talk priorities, and the contract for a character that speaks, with its audio, face animation,
 * name and subtitle avatar.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public enum TalkPriority
	{
		None = -1,

		Bark = 0,
		OneShot = 10,
		Interrupt = 15,
		Banter = 20,
		Cutscene = 30,

		/// <summary>
		/// These three are aliases: Normal and SCENE_ONE_SHOTS equal OneShot (10), and SCENE_BANTER
		/// equals Banter (20).
		/// </summary>
		Normal = OneShot,
		SCENE_ONE_SHOTS = OneShot,
		SCENE_BANTER = Banter
	}

	public interface ITalkTarget
	{
		SFX.SFXManagerSource GetTalkAudioSource();

		void InitFaceAnimation();

		void PlayTalk(SceneTalkManager.CurrentTalk currentTalk);

		void StartFaceEmotion(string emotionName);

		void SetFaceEmotionWeight(float weight);

		void SetFaceVolume(float volume);

		float GetFaceVolume();
		float GetFaceDefaultVolume();

		string GetName();

		Sprite GetSubtitleAvatar();

		bool CanTalkWithPriority(TalkPriority talkPriority);
	}
}
