/*
 * Shows spoken lines in a fixed pool of subtitle slots. ShowSubtitles puts each line into a slot:
 * one that has finished, one that already belongs to the same speaker, or else the one with the
 * most elapsed time. It then registers UpdateUI with UiManager. UpdateUI advances every slot's
 * timer, ends finished slots and unregisters itself once none is running. LateUpdate moves each
 * speaker's talk audio source every frame according to the slot's offscreen state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades.UI
{
	public class UiSubtitles : MonoBehaviour
	{
		[System.Serializable]
		public class TextElement
		{
			public TextMeshProWithOutline nameText;
			public TextMeshProWithOutline text;
			public Image Avatar;
			public GameObject AudioIcon;
			public ContentSizeFitter csf;
			public LayoutGroup lg;
			[System.NonSerialized]
			public float length;
			[System.NonSerialized]
			public float time;
			public SFX.SFXManagerSource ConnectedSource;
			[System.NonSerialized]
			public ITalkTarget target;
			public GameCharacter gc;
			public RectTransform Bg;
			public Canvas cv;
			/// <summary>
			/// The source the current line was started or continued with, which TrySkip matches
			/// against; ConnectedSource is instead the speaker's talk source, which gets moved and
			/// checked for pause.
			/// </summary>
			SFX.SFXManagerSource source;

			/// <summary>
			/// Last state applied by SetOffscreen, letting unforced calls return early when nothing
			/// changed.
			/// </summary>
			bool Offscreen;

			public bool TrySkip(SFX.SFXManagerSource source)
			{
				if (source == null)
					return false;
				// Only skips the slot whose line came with this exact source, and leaves 0.2 seconds so
				// the line ends on the next updates instead of vanishing at once.
				if (this.source == source && (length - time) > 0.2f)
				{
					// For example, length 5 and time 1 becomes time 4.8.
					time = length - 0.2f;
					return true;
				}

				return false;
			}

			public void OnStart(ITalkTarget target, SFX.SFXManagerSource source, string text, float length)
			{
				this.target = target;
				this.source = source;
				if (target != null)
					gc = target as GameCharacter;
				ShowText(text, length);
				// A line without a speaker (a cutscene subtitle) has no source or avatar.
				ConnectedSource = target?.GetTalkAudioSource();
				Avatar.sprite = target?.GetSubtitleAvatar();
				// Forced so the text, icon, avatar and background are refreshed even when the
				// offscreen state did not change since the previous line.
				SetOffscreen(gc != null && gc.CanShowHudRender(), true);
				UpdateSource();
			}

			void ShowText(string text, float length)
			{
				this.text.SetText(text);
				time = 0;
				this.length = length;
			}

			//TMPro is really bad dependency and doesnt update very well
			void RebuildLayout()
			{
				// The layout group and fitter stay disabled between rebuilds, so layout is
				// recomputed only here, once per call.
				var rt = lg.GetComponent<RectTransform>();
				lg.enabled = true;
				csf.enabled = true;
				LayoutRebuilder.ForceRebuildLayoutImmediate(rt);
				csf.enabled = false;
				lg.enabled = false;
			}

			public void UpdateSource()
			{
				if (target == null)
				{
					return;
				}
				if (gc != null)
				{
					SetOffscreen(gc.CanShowHudRender(), false);
				}
				if (ConnectedSource == null)
					return;
				// When offscreen the speaker's audio is placed at the HUD dialogue position;
				// otherwise it goes back to its parent's origin.
				if (Offscreen)
					ConnectedSource.transform.position = HudDialogueRenderer.GetPosition();
				else
					ConnectedSource.transform.localPosition = Vector3.zero;
			}

			public void SetOffscreen(bool IsOffscreen, bool Forced = false)
			{
				// Every caller passes gc.CanShowHudRender(); with subtitles off, a true flag shows
				// only the audio icon and avatar, while a false flag hides everything.
				if (IsOffscreen == Offscreen && Forced == false)
					return;
				if (IsOffscreen)
				{
					if (AllowSubtitles())
					{
						if (string.IsNullOrEmpty(text.Text))
							text.Disable();
						else
							text.Enable();
						AudioIcon.SetActive(false);
						Avatar.gameObject.SetActive(Avatar.sprite != null);
					}
					else
					{
						text.Disable();
						AudioIcon.SetActive(true);
						Avatar.gameObject.SetActive(Avatar.sprite != null);
					}
				}
				else
				{
					if (AllowSubtitles())
					{
						if (string.IsNullOrEmpty(text.Text))
							text.Disable();
						else
							text.Enable();

						AudioIcon.SetActive(false);
						Avatar.gameObject.SetActive(Avatar.sprite != null);
					}
					else
					{
						text.Disable();
						AudioIcon.SetActive(false);
						Avatar.gameObject.SetActive(false);
					}
				}

				// Pushes the background's lower-left corner further out (-51 instead of -14 on x)
				// while the avatar is shown.
				if (Avatar.gameObject.activeSelf)
					Bg.offsetMin = new Vector2(-51, -4);
				else
					Bg.offsetMin = new Vector2(-14, -4);
				Offscreen = IsOffscreen;

				RebuildLayout();
			}

			/// <summary>
			/// Keeps the speaker, avatar and connected source from OnStart; only the line's source,
			/// text and timer change, and the forced refresh runs only when the speaker is a
			/// GameCharacter.
			/// </summary>
			public void OnContinue(SFX.SFXManagerSource source, string text, float length)
			{
				this.source = source;
				ShowText(text, length);
				if (gc != null)
				{
					SetOffscreen(gc.CanShowHudRender(), true);
				}
				UpdateSource();
			}

			public bool IsFinished()
			{
				return time >= length;
			}

			public bool OnUpdate(float deltaTime)
			{
				// Unity's bool conversion treats a null or destroyed source as false, so time only
				// stalls while an existing connected source is paused; with length 3 and 0.5 s
				// ticks the slot reports finished on the sixth call.
				if (!ConnectedSource || !ConnectedSource.IsPaused)
					time += deltaTime;

				if (gc != null)
				{
					SetOffscreen(gc.CanShowHudRender(), false);
				}

				if (time >= length)
				{
					return false;
				}
				return true;
			}

			/// <summary>
			/// Clearing target stops UpdateSource from moving the speaker's audio for this slot.
			/// </summary>
			public void OnEnd()
			{
				text.Disable();
				Avatar.gameObject.SetActive(false);
				target = null;
			}
		}

		int Id;

		public float MinimumTime = 2;
		/// <summary>
		/// The array size caps how many lines show at once; texts[0] is read unconditionally and no
		/// element is null-checked, so it must be non-empty and fully assigned.
		/// </summary>
		public TextElement[] texts = new TextElement[1];

		public static bool AllowSubtitles()
		{
			return Settings.Values.Gameplay_Subtitles;
		}

		/// <summary>
		/// Resets Id, ends every slot and drops any pending tick registration.
		/// </summary>
		void OnEnable()
		{
			Clean();
			for (int I = 0; I < texts.Length; I++)
			{
				texts[I].OnEnd();
			}
			EndUpdate();
		}

		void OnDisable()
		{
			EndUpdate();
		}

		public void ShowSubtitles(ITalkTarget target, SFX.SFXManagerSource source, string text, float length)
		{
			bool isContinue = false;
			var TargetId = -1;
			//Try to overwrite target
			for (int I = 0; I < texts.Length; I++)
			{
				if (texts[I].IsFinished())
				{
					TargetId = I;
					break;
				}
				else if (texts[I].target == target)
				{
					TargetId = I;
					isContinue = true;
					break;
				}
			}
			//Try to overwrite oldest
			if (TargetId < 0)
			{
				// Falls back to the slot with the largest elapsed time; times 1.0, 2.5, 0.3 pick
				// slot 1.
				TargetId = 0;
				var time = texts[0].time;
				for (int I = 1; I < texts.Length; I++)
				{
					if (time < texts[I].time)
					{
						time = texts[I].time;
						TargetId = I;
					}
				}
			}

			// Lengths below MinimumTime are raised to it, so a 0.5 s clip stays up for 2 s with
			// the default.
			if (isContinue)
				texts[TargetId].OnContinue(source, text, Mathf.Max(length, MinimumTime));
			else
				texts[TargetId].OnStart(target, source, text, Mathf.Max(length, MinimumTime));

			// Re-registers UpdateUI so the tick runs again even if it had stopped when all slots
			// finished.
			EndUpdate();
			BeginUpdate();

			//go to next ID
			Id++;
			if (Id >= texts.Length)
			{
				Id = 0;
			}
		}

		public void SkipSubtitles(ITalkTarget target, SFX.SFXManagerSource source)
		{
			for (int I = 0; I < texts.Length; I++)
			{
				texts[I].TrySkip(source);
			}
		}

		public void HideSubtitles(ITalkTarget target)
		{
		}

		public void Clean()
		{
			Id = 0;
		}

		void BeginUpdate()
		{
			UiManager.AddUpdate(UpdateUI);
		}

		void EndUpdate()
		{
			UiManager.RemoveUpdate(UpdateUI);
		}

		public void UpdateUI(float DeltaTime)
		{
			// Set when at least one slot is still running; only when none is does the tick
			// unregister itself.
			bool allFinished = false;
			for (int I = 0; I < texts.Length; I++)
			{
				if (texts[I].OnUpdate(DeltaTime))
				{
					allFinished = true;
				}
				else
				{
					// While other slots still run, a finished slot gets OnEnd again on every tick,
					// which just keeps it hidden.
					texts[I].OnEnd();
				}
			}
			if (!allFinished)
			{
				EndUpdate();
			}
		}

		void LateUpdate()
		{
			for (int I = 0; I < texts.Length; I++)
			{
				texts[I].UpdateSource();
			}
		}
	}
}
