/*
 * Plays UI feedback animations for menus and the HUD, using either each component's own Update or
 * a shared per-frame callback list. UiManager keeps a static multicast delegate and calls it from
 * its Update with unscaled delta time. UiComboText, UiGlow and UiShake add their UpdateUI to that
 * list while animating and remove it when done, so they advance only while a UiManager instance is
 * updating. UiComboText fades a clamped counter through a CanvasGroup and drives a UiShake to
 * jitter it. UiGlow blends the colors of text and image targets along a curve. UiSimpleAnimation
 * plays curves on its own RectTransform, and UiSimpleClipAnimation steps through a list of
 * UiSimpleClip assets.
 */
using System;
using System.Collections.Generic;
using Mirror;
using UnityEngine;
using UnityEngine.Events;
using HutongGames.PlayMaker;
using UnityEngine.UI;
using TMPro;

namespace SolvaVo.FreeBlades.UI
{
	/// <summary>
	/// Shows a combo count that fades out over the combo window while shaking; each ShowCombo call
	/// resumes the fade at the elapsed part of that window.
	/// </summary>
	public class UiComboText : MonoBehaviour
	{
		public void Reset()
		{
			this.Lerp = 0f;
			if (this.Grp != null)
			{
				this.Grp.alpha = 0f;
			}
			this.SetValue(0);
			this.TextShake.SetShake(0f);
			this.EndUpdate();
		}

		public void ShowCombo(int Count, float comboTimer, float comboTimerMax)
		{
			// previousValue holds the raw count from the last call, before clamping, so a change
			// above 9999 still counts as a change.
			if (Count != this.previousValue)
			{
				this.LerpShake = comboTimerMax - comboTimer;
			}
			this.SetValue(Count);
			// Lerp is the elapsed time in the combo window: with comboTimerMax 3 and comboTimer 2,
			// one second has passed, so the fade resumes a third of the way in rather than from
			// the start.
			this.Lerp = comboTimerMax - comboTimer;
			this.length = comboTimerMax;
			// Uses the time of the curve's last key so UpdateUI can stretch the whole curve across
			// the combo window, whatever length the curve was authored at.
			this.visibilityCurveLength = this.VisibilityCurve[this.VisibilityCurve.length - 1].time;
			// Repeated calls while animating keep a single registration, because BeginUpdate
			// returns early when Animating is set.
			this.BeginUpdate();
		}

		private void BeginUpdate()
		{
			if (this.Animating)
			{
				return;
			}
			// Delegates compare by target and method, so the new Action built in EndUpdate matches
			// this one and removes it.
			UiManager.AddUpdate(new Action<float>(this.UpdateUI));
			this.Animating = true;
		}

		private void EndUpdate()
		{
			if (!this.Animating)
			{
				return;
			}
			this.Animating = false;
			UiManager.RemoveUpdate(new Action<float>(this.UpdateUI));
		}

		private void OnDisable()
		{
			this.EndUpdate();
		}

		private void UpdateUI(float DeltaTime)
		{
			if (this.Grp == null)
			{
				this.EndUpdate();
				return;
			}
			this.Lerp += DeltaTime;
			this.LerpShake += DeltaTime;
			// Maps elapsed seconds to curve time: with length 3 and a curve ending at 1, Lerp 1.5
			// evaluates the curve at 0.5.
			this.Grp.alpha = this.VisibilityCurve.Evaluate(this.Lerp * this.visibilityCurveLength / this.length);
			// The shake reads ShakeCurve at raw elapsed seconds, using the curve's own timing and
			// not the stretched one.
			this.TextShake.SetShake(this.ShakeCurve.Evaluate(this.Lerp));
			if (this.Lerp >= this.length)
			{
				// When the window runs out, alpha is forced to 0 whatever the curve's last value
				// is.
				this.Grp.alpha = 0f;
				this.EndUpdate();
			}
		}

		private void SetValue(int value)
		{
			this.previousValue = value;
			// The display is clamped to 0..9999, so 12000 shows as 9999 and -3 shows as 0.
			if (value < 0)
			{
				value = 0;
			}
			if (value > 9999)
			{
				value = 9999;
			}
			this.Score.SetText(value.ToString());
		}

		[Header("Settings")]
		[SerializeField]
		private AnimationCurve VisibilityCurve;

		[SerializeField]
		private AnimationCurve ShakeCurve;

		[Header("UI")]
		[SerializeField]
		private CanvasGroup Grp;

		[SerializeField]
		private UiComboText.Number[] Numbers;

		[SerializeField]
		private TextMeshProWithOutline Score;

		[SerializeField]
		private Image[] Fields;

		public RectTransform NumbersParent;

		[SerializeField]
		private UiShake TextShake;

		private bool Animating;

		private float Lerp;

		private float LerpShake;

		private float visibilityCurveLength;

		private float length;

		private const float numberWidth = 31f;

		private int previousValue;

		[Serializable]
		public class Number
		{
			public Sprite Image;
		}
	}

	/// <summary>
	/// Plays one of three short curves (glow, press down, press up) and feeds its value to every
	/// Images and Texts entry as a blend factor from normal to glow color; starting one replaces
	/// whichever is running.
	/// </summary>
	public class UiGlow : MonoBehaviour
	{
		public bool Animating
		{
			get
			{
				return this.AnimType > UiGlow.AnimTypes.None;
			}
		}

		public void Reset()
		{
		}

		public string text
		{
			get
			{
				// Reads only the first entry, preferring TmpFieldMeshPro.text, then TmpField, then
				// Field, and returns an empty string when none is set.
				if (this.Texts.Length != 0)
				{
					if (this.Texts[0].TmpFieldMeshPro.text)
					{
						return this.Texts[0].TmpFieldMeshPro.text.text;
					}
					if (this.Texts[0].TmpField)
					{
						return this.Texts[0].TmpField.text;
					}
					if (this.Texts[0].Field)
					{
						return this.Texts[0].Field.text;
					}
					return "";
				}
				else
				{
					// When no Texts are configured, it falls back to a Text on this object, looked
					// up once and cached in LastComponent.
					if (this.LastComponent == null)
					{
						this.LastComponent = base.GetComponent<Text>();
					}
					if (this.LastComponent != null)
					{
						return this.LastComponent.text;
					}
					return "";
				}
			}
			set
			{
				if (this.Texts.Length != 0)
				{
					// Unlike the getter, this writes every entry, each one to the first of its
					// targets that is set.
					for (int i = 0; i < this.Texts.Length; i++)
					{
						if (this.Texts[i].TmpFieldMeshPro.text)
						{
							this.Texts[i].TmpFieldMeshPro.SetText(value);
						}
						else if (this.Texts[i].TmpField)
						{
							this.Texts[i].TmpField.text = value;
						}
						else
						{
							this.Texts[i].Field.text = value;
						}
					}
					return;
				}
				if (this.LastComponent == null)
				{
					this.LastComponent = base.GetComponent<Text>();
				}
				if (this.LastComponent != null)
				{
					this.LastComponent.text = value;
				}
			}
		}

		public void Glow()
		{
			this.lerp = 0f;
			this.AnimType = UiGlow.AnimTypes.Glow;
			// The duration is the time of the curve's last key; a curve ending at or before 0 gets
			// 0.1 s so UpdateUI still runs and then finishes.
			this.GlowTime = this.GlowCurve[this.GlowCurve.length - 1].time;
			if (this.GlowTime <= 0f)
			{
				this.GlowTime = 0.1f;
			}
			// Restarting mid-animation does not add a second callback, because AddUpdate removes
			// the method before adding it again.
			this.BeginUpdate();
		}

		public void PressDown()
		{
			this.lerp = 0f;
			this.AnimType = UiGlow.AnimTypes.Down;
			this.GlowTime = this.PressDownCurve[this.PressDownCurve.length - 1].time;
			if (this.GlowTime <= 0f)
			{
				this.GlowTime = 0.1f;
			}
			this.BeginUpdate();
		}

		public void PressUp()
		{
			this.lerp = 0f;
			this.AnimType = UiGlow.AnimTypes.Up;
			this.GlowTime = this.PressUpCurve[this.PressUpCurve.length - 1].time;
			if (this.GlowTime <= 0f)
			{
				this.GlowTime = 0.1f;
			}
			this.BeginUpdate();
		}

		/// <summary>
		/// Default curves span 0.2 s: glow goes 0 → 1 at 0.1 → 0 at 0.2, press down rises 0 → 1
		/// over 0.1, and press up falls 1 → 0 over 0.1. Curves serialized in the inspector replace
		/// these after construction.
		/// </summary>
		public UiGlow()
		{
			float duration = 0.2f;
			this.GlowCurve = new AnimationCurve();
			this.GlowCurve.AddKey(new Keyframe(0f, 0f, 0f, 0f));
			this.GlowCurve.AddKey(new Keyframe(duration * 0.5f, 1f, 0f, 0f));
			this.GlowCurve.AddKey(new Keyframe(duration, 0f, 0f, 0f));
			this.PressDownCurve = new AnimationCurve();
			this.PressDownCurve.AddKey(new Keyframe(0f, 0f, 0f, 0f));
			this.PressDownCurve.AddKey(new Keyframe(duration * 0.5f, 1f, 0f, 0f));
			this.PressUpCurve = new AnimationCurve();
			this.PressUpCurve.AddKey(new Keyframe(0f, 1f, 0f, 0f));
			this.PressUpCurve.AddKey(new Keyframe(duration * 0.5f, 0f, 0f, 0f));
		}

		private void OnEnable()
		{
			// Reset runs only when the object is re-enabled after a disable, not on its first
			// enable.
			if (this.WasDisabled)
			{
				this.Reset();
				this.WasDisabled = false;
			}
		}

		private void OnDisable()
		{
			this.WasDisabled = true;
		}

		private void BeginUpdate()
		{
			UiManager.AddUpdate(new Action<float>(this.UpdateUI));
		}

		private void EndUpdate()
		{
			this.AnimType = UiGlow.AnimTypes.None;
			UiManager.RemoveUpdate(new Action<float>(this.UpdateUI));
		}

		private void UpdateUI(float DeltaTime)
		{
			// lerp counts seconds since the last Glow, PressDown or PressUp, and the curve is
			// evaluated at that raw time.
			this.lerp += DeltaTime;
			switch (this.AnimType)
			{
			case UiGlow.AnimTypes.Glow:
				// The graphic is updated before the end check, so the last frame applies the curve
				// at or past its final key.
				this.UpdateGraphic(this.GlowCurve);
				if (this.lerp >= this.GlowTime)
				{
					this.EndUpdate();
					return;
				}
				break;
			case UiGlow.AnimTypes.Down:
				this.UpdateGraphic(this.PressDownCurve);
				if (this.lerp >= this.GlowTime)
				{
					this.EndUpdate();
					return;
				}
				break;
			case UiGlow.AnimTypes.Up:
				this.UpdateGraphic(this.PressUpCurve);
				if (this.lerp >= this.GlowTime)
				{
					this.EndUpdate();
					return;
				}
				break;
			default:
				this.EndUpdate();
				break;
			}
		}

		private void UpdateGraphic(AnimationCurve curve)
		{
			// Color.Lerp and Mathf.Lerp clamp their factor to 0..1, so a curve that overshoots
			// stops at the normal or glow color.
			float lerp = curve.Evaluate(this.lerp);
			for (int i = 0; i < this.Images.Length; i++)
			{
				this.Images[i].Evaluate(lerp);
			}
			for (int j = 0; j < this.Texts.Length; j++)
			{
				this.Texts[j].Evaluate(lerp);
			}
		}

		[Header("Animation")]
		[SerializeField]
		private AnimationCurve GlowCurve;

		[SerializeField]
		private AnimationCurve PressDownCurve;

		[SerializeField]
		private AnimationCurve PressUpCurve;

		[Header("Components")]
		public RectTransform RectTrans;

		public UiGlow.TextField[] Texts;

		public UiGlow.ImageRenderer[] Images;

		private float GlowTime;

		private float lerp;

		private UiGlow.AnimTypes AnimType;

		private Text LastComponent;

		private bool WasDisabled;

		private enum AnimTypes
		{
			None,
			Glow,
			Down,
			Up
		}

		[Serializable]
		public class TextField
		{
			public TextField()
			{
				this.NormalColor = Color.white;
				this.GlowColor = Color.white;
			}

			public void Reset()
			{
				Color normalColor = this.NormalColor;
				if (this.TmpFieldMeshPro.text)
				{
					if (!this.AnimateAlpha)
					{
						// Without AnimateAlpha, the target's current alpha is kept and only RGB
						// changes.
						normalColor.a = this.TmpFieldMeshPro.text.color.a;
					}
					this.TmpFieldMeshPro.SetColor(normalColor);
					return;
				}
				if (this.TmpField)
				{
					if (!this.AnimateAlpha)
					{
						normalColor.a = this.TmpField.color.a;
					}
					this.TmpField.color = normalColor;
					return;
				}
				if (this.Field)
				{
					if (!this.AnimateAlpha)
					{
						normalColor.a = this.Field.color.a;
					}
					this.Field.color = normalColor;
				}
			}

			public void Evaluate(float lerp)
			{
				Color color = Color.Lerp(this.NormalColor, this.GlowColor, lerp);
				if (this.TmpFieldMeshPro.text)
				{
					if (!this.AnimateAlpha)
					{
						color.a = this.TmpFieldMeshPro.text.color.a;
					}
					this.TmpFieldMeshPro.SetColor(color);
					// The outline is set to black each frame with the blended alpha, so it fades
					// together with the text.
					Color outlineColor = Color.black;
					outlineColor.a = color.a;
					this.TmpFieldMeshPro.SetOutlineColor(outlineColor);
					return;
				}
				if (this.TmpField)
				{
					if (!this.AnimateAlpha)
					{
						color.a = this.TmpField.color.a;
					}
					this.TmpField.color = color;
					return;
				}
				if (this.Field)
				{
					if (!this.AnimateAlpha)
					{
						color.a = this.Field.color.a;
					}
					this.Field.color = color;
				}
			}

			public Text Field;

			public TMP_Text TmpField;

			public TextMeshProWithOutline TmpFieldMeshPro;

			public Color NormalColor;

			public Color GlowColor;

			public bool AnimateAlpha;
		}

		[Serializable]
		public class ImageRenderer
		{
			public ImageRenderer()
			{
				this.NormalColor = Color.white;
				this.GlowColor = Color.white;
			}

			public void Reset()
			{
				Color color = this.Img.color;
				// Reset applies NormalColor using the same channel choice as Evaluate.
				switch (this.BlendType)
				{
				case UiGlow.ImageRenderer.BlendTypes.Colors:
					color = this.NormalColor;
					color.a = this.Img.color.a;
					break;
				case UiGlow.ImageRenderer.BlendTypes.ColorsAlpha:
					color = this.NormalColor;
					break;
				case UiGlow.ImageRenderer.BlendTypes.Alpha:
					color.a = this.NormalColor.a;
					break;
				}
				this.Img.color = color;
			}

			public void Evaluate(float lerp)
			{
				Color color = this.Img.color;
				// Colors blends RGB and keeps the image's alpha, ColorsAlpha blends all four
				// channels, and Alpha blends only alpha and keeps the image's RGB.
				switch (this.BlendType)
				{
				case UiGlow.ImageRenderer.BlendTypes.Colors:
					color = Color.Lerp(this.NormalColor, this.GlowColor, lerp);
					color.a = this.Img.color.a;
					break;
				case UiGlow.ImageRenderer.BlendTypes.ColorsAlpha:
					color = Color.Lerp(this.NormalColor, this.GlowColor, lerp);
					break;
				case UiGlow.ImageRenderer.BlendTypes.Alpha:
					color.a = Mathf.Lerp(this.NormalColor.a, this.GlowColor.a, lerp);
					break;
				}
				this.Img.color = color;
			}

			public Image Img;

			[Tooltip("What values should be affected")]
			public UiGlow.ImageRenderer.BlendTypes BlendType;

			public Color NormalColor;

			public Color GlowColor;

			public enum BlendTypes
			{
				Colors,
				ColorsAlpha,
				Alpha
			}
		}
	}

	public class UiManager : MonoBehaviour
	{
		public static void AddUpdate(Action<float> UpdateVoid)
		{
			// Removing before combining keeps at most one copy of each callback, so registering
			// twice never makes it run twice in one frame.
			Action<float> action = UiManager.actionUpdate;
			action = (Action<float>)Delegate.Remove(action, UpdateVoid);
			action = (Action<float>)Delegate.Combine(action, UpdateVoid);
			UiManager.actionUpdate = action;
		}

		public static void RemoveUpdate(Action<float> UpdateVoid)
		{
			UiManager.actionUpdate -= UpdateVoid;
		}

		private void Update()
		{
			if (UiManager.actionUpdate != null)
			{
				// Delegates are immutable, so callbacks that add or remove entries during this
				// call take effect from the next frame. Unscaled time keeps the UI animating while
				// Time.timeScale is 0.
				UiManager.actionUpdate(Time.unscaledDeltaTime);
			}
		}

		/// <summary>
		/// Static, so the list is shared: every active UiManager calls all callbacks in its own
		/// Update.
		/// </summary>
		private static Action<float> actionUpdate;
	}

	/// <summary>
	/// Moves Tr around the position it had when it was first shaken, using Perlin noise scaled by
	/// Amplitude and the current Power.
	/// </summary>
	public class UiShake : MonoBehaviour
	{
		public bool IsAnimating
		{
			get
			{
				return this.Animating;
			}
		}

		private void BeginUpdate()
		{
			if (this.Animating)
			{
				return;
			}
			if (!this.Initialised)
			{
				// The rest position is captured once and reused on later starts, so EndUpdate
				// snaps Tr back to it even if Tr was moved between shakes.
				this.Initialised = true;
				this.LocalPosition = this.Tr.localPosition;
			}
			this.EndUpdate();
			UiManager.AddUpdate(new Action<float>(this.UpdateUI));
			this.Animating = true;
		}

		public void SetShake(float Power)
		{
			// Power is clamped to 0..1; any value at or below 0 stops the shake and puts Tr back
			// at its rest position.
			this.Power = Mathf.Clamp01(Power);
			if (this.Power > 0f)
			{
				this.BeginUpdate();
				return;
			}
			this.EndUpdate();
		}

		private void EndUpdate()
		{
			if (!this.Animating)
			{
				return;
			}
			this.Tr.localPosition = this.LocalPosition;
			this.Animating = false;
			UiManager.RemoveUpdate(new Action<float>(this.UpdateUI));
		}

		private void OnDisable()
		{
			this.EndUpdate();
		}

		private void UpdateUI(float DeltaTime)
		{
			// Lerp is never reset, so each new shake continues the noise where the last one
			// stopped.
			this.Lerp += DeltaTime;
			Vector3 localPosition = this.LocalPosition;
			// Noise of roughly 0..1 is mapped to -1..1: with Amplitude 10, Power 0.5 and noise
			// 0.75, x moves by 0.5 × 10 × 0.5 = 2.5. Y samples the other noise axis, so the two
			// offsets differ.
			localPosition.x += (Mathf.PerlinNoise(this.Lerp * this.Frequency, 0f) * 2f - 1f) * this.Amplitude * this.Power;
			localPosition.y += (Mathf.PerlinNoise(0f, this.Lerp * this.Frequency) * 2f - 1f) * this.Amplitude * this.Power;
			this.Tr.localPosition = localPosition;
		}

		public float Frequency;

		public float Amplitude;

		public Transform Tr;

		private float Power;

		private bool Animating;

		private bool Initialised;

		private float Lerp;

		private Vector3 LocalPosition;
	}

	/// <summary>
	/// Evaluates its curves at Lerp seconds on its own RectTransform in its own Update, and can
	/// also fade a CanvasGroup and play a menu sound once a delay has passed.
	/// </summary>
	public class UiSimpleAnimation : MonoBehaviour
	{
		private RectTransform Rt
		{
			get
			{
				if (this.rt == null)
				{
					this.rt = base.GetComponent<RectTransform>();
				}
				return this.rt;
			}
		}

		private void OnEnable()
		{
			// Without ResetOnEnable, Lerp keeps its old value, and SoundPlayed stays set so a
			// delayed sound is not played again.
			this.isPlaying = this.PlayOnAwake;
			if (this.ResetOnEnable)
			{
				this.Lerp = 0f;
				this.SoundPlayed = false;
			}
			// A delay of exactly 0 plays the sound on every enable, whatever SoundPlayed holds;
			// positive delays are handled in Repaint.
			if (!string.IsNullOrEmpty(this.PlayMenuSound) && this.PlayMenuSoundDelay == 0f)
			{
				this.PlaySound();
			}
			this.Repaint();
		}

		public void Play()
		{
			this.Lerp = 0f;
			if (!base.gameObject.activeSelf)
			{
				base.gameObject.SetActive(true);
			}
			this.Repaint();
			this.isPlaying = true;
		}

		public void Skip()
		{
			this.Play();
			// 1000 s lies past the last key of any normal curve, so the repaint shows the end pose
			// at once.
			this.Lerp = 1000f;
			this.Repaint();
		}

		private void Update()
		{
			if (this.isPlaying)
			{
				this.Lerp += Time.unscaledDeltaTime;
				this.Repaint();
			}
			// Without Loop, playback stops after 1 s and Lerp returns to 0 without a repaint, so
			// the last drawn pose stays on screen. With Loop, Lerp keeps growing and each curve's
			// wrap mode decides what repeats.
			if (this.Lerp >= 1f && !this.Loop)
			{
				this.isPlaying = false;
				this.Lerp = 0f;
			}
		}

		private void Repaint()
		{
			if (this.Horizontal || this.Vertical)
			{
				bool moved = false;
				// The current position is read first so axes that are not animated keep their
				// values; each value is written only when it differs from the current one.
				if (this.UseAnchoredPosition)
				{
					this.Pos = this.Rt.anchoredPosition3D;
				}
				else
				{
					this.Pos = this.Rt.localPosition;
				}
				float animatedValue;
				if (this.Horizontal)
				{
					animatedValue = this.HorizontalAnim.Evaluate(this.Lerp);
					if (this.Pos.x != animatedValue)
					{
						this.Pos.x = animatedValue;
						moved = true;
					}
				}
				if (this.Vertical)
				{
					animatedValue = this.VerticalAnimation.Evaluate(this.Lerp);
					if (this.Pos.y != animatedValue)
					{
						this.Pos.y = animatedValue;
						moved = true;
					}
				}
				if (moved)
				{
					if (this.UseAnchoredPosition)
					{
						this.Rt.anchoredPosition3D = this.Pos;
					}
					else
					{
						this.Rt.localPosition = this.Pos;
					}
				}
			}
			if (this.Scale)
			{
				float scale = this.ScaleAnimation.Evaluate(this.Lerp);
				Vector3 localScale = this.Rt.localScale;
				// Only x and y are scaled; z is left unchanged.
				if (localScale.x != scale || localScale.y != scale)
				{
					localScale.x = scale;
					localScale.y = scale;
					this.Rt.localScale = localScale;
				}
			}
			if (this.Visibility)
			{
				float alpha = this.VisibilityAnimation.Evaluate(this.Lerp);
				if (alpha != this.Visibility.alpha)
				{
					this.Visibility.alpha = alpha;
				}
			}
			// The delayed sound plays on the first repaint where Lerp is at or past the delay, and
			// only once until an enable with ResetOnEnable clears SoundPlayed.
			if (this.PlayMenuSoundDelay > 0f && !this.SoundPlayed && !string.IsNullOrEmpty(this.PlayMenuSound) && this.Lerp >= this.PlayMenuSoundDelay)
			{
				this.PlaySound();
			}
		}

		private void PlaySound()
		{
			MenuSounds.PlaySound(this.PlayMenuSound);
			this.SoundPlayed = true;
		}

		public string PlayMenuSound = "";

		public bool PlayOnAwake = true;

		public bool ResetOnEnable;

		public bool UseAnchoredPosition;

		public bool Horizontal;

		public AnimationCurve HorizontalAnim;

		public bool Vertical;

		public AnimationCurve VerticalAnimation;

		public bool Scale;

		public AnimationCurve ScaleAnimation;

		public bool Loop = true;

		public CanvasGroup Visibility;

		public AnimationCurve VisibilityAnimation;

		public float PlayMenuSoundDelay;

		private bool isPlaying;

		private float Lerp;

		private RectTransform rt;

		private bool SoundPlayed;

		private Vector3 Pos;
	}

	/// <summary>
	/// A shared asset describing one clip; it reads and writes a target only through the
	/// UiSimpleClipAnimation passed in, so one asset can drive many targets.
	/// </summary>
	[CreateAssetMenu(menuName = "Gameplay/UI/Simple Animation Clip")]
	public class UiSimpleClip : ScriptableObject
	{
		public void Evaluate(float time, UiSimpleClipAnimation Target)
		{
			Vector3 a = Vector3.zero;
			if (this.Horizontal || this.Vertical)
			{
				// In absolute mode, axes that are not animated keep the target's current
				// localPosition. In relative mode they start at 0, so only animated axes offset
				// the start position.
				if (!this.Relative)
				{
					a = Target.rt.localPosition;
				}
				if (this.Horizontal)
				{
					a.x = this.HorizontalAnim.Evaluate(time);
				}
				if (this.Vertical)
				{
					a.y = this.VerticalAnimation.Evaluate(time);
				}
				// Absolute positions are written to localPosition, while relative offsets are
				// added to the starting anchoredPosition3D.
				Target.ApplyPosition(a, this.Relative);
			}
			if (this.Scale)
			{
				float scale = this.ScaleAnimation.Evaluate(time);
				Target.ApplyScale(scale, this.Relative);
			}
			if (this.Visibility)
			{
				float alpha = this.VisibilityAnimation.Evaluate(time);
				// Alpha follows AlphaRelative rather than Relative, so opacity can be relative
				// while position and scale are absolute, or the reverse.
				Target.ApplyVisibility(alpha, this.AlphaRelative);
			}
		}

		public bool Relative;

		[Header("Position")]
		public bool Horizontal;

		public AnimationCurve HorizontalAnim;

		public bool Vertical;

		public AnimationCurve VerticalAnimation;

		[Header("Scale")]
		public bool Scale;

		public AnimationCurve ScaleAnimation;

		[Header("Visibility")]
		public bool Visibility;

		public bool AlphaRelative;

		public AnimationCurve VisibilityAnimation;

		[Header("Finish")]
		public bool GoNextWhenFinish;

		public float FinishTime;
	}

	/// <summary>
	/// Plays UiSimpleClip assets on a RectTransform and records its start pose once, so relative
	/// clips offset from that pose and disabling restores it.
	/// </summary>
	public class UiSimpleClipAnimation : MonoBehaviour
	{
		private void Init()
		{
			// The start pose is captured only on the first Init, so later enables keep the
			// original anchored position, scale and alpha.
			if (this.Initialised)
			{
				return;
			}
			if (this.rt == null)
			{
				this.rt = base.GetComponent<RectTransform>();
			}
			this.StartLocalPosition = this.rt.anchoredPosition3D;
			this.StartLocalScale = this.rt.localScale;
			if (this.Visibility == null)
			{
				this.Visibility = base.GetComponent<CanvasGroup>();
			}
			if (this.Visibility != null)
			{
				this.StartVisibility = this.Visibility.alpha;
			}
			this.Initialised = true;
		}

		private void OnEnable()
		{
			this.Init();
			if (this.PlayOnEnable)
			{
				this.Play();
			}
		}

		private void OnDisable()
		{
			// Only position and scale are restored here; alpha is left as it is.
			this.rt.anchoredPosition3D = this.StartLocalPosition;
			this.rt.localScale = this.StartLocalScale;
		}

		public void Play()
		{
			this.Play(this.DefaultClip, this.DefaultStartTime);
		}

		public void Play(int Clip, float StartTime = 0f)
		{
			// An index past the end is ignored, and the current clip keeps playing.
			if (Clip >= this.Clips.Length)
			{
				return;
			}
			this.Init();
			this.CurrentId = Clip;
			this.Lerp = StartTime;
			// Setting Current is what makes Update begin evaluating.
			this.Current = this.Clips[this.CurrentId];
		}

		private void Update()
		{
			if (this.Current == null)
			{
				return;
			}
			this.Lerp += Time.unscaledDeltaTime;
			this.Current.Evaluate(this.Lerp, this);
			// With three clips, clip 0 hands over to 1 and clip 1 to 2; the last clip never chains
			// and keeps being evaluated as its time grows.
			if (this.Current.GoNextWhenFinish && this.Lerp >= this.Current.FinishTime && this.CurrentId + 1 < this.Clips.Length)
			{
				this.Play(this.CurrentId + 1, 0f);
			}
		}

		public void ApplyPosition(Vector3 position, bool relative)
		{
			if (!relative)
			{
				this.rt.localPosition = position;
				return;
			}
			this.rt.anchoredPosition3D = this.StartLocalPosition + position;
		}

		public void ApplyScale(float scale, bool relative)
		{
			// z scale is always 1; in relative mode x and y are multiplied by the start scale, so
			// a curve value of 1.2 on a start scale of 2 gives 2.4.
			Vector3 localScale = new Vector3(scale, scale, 1f);
			if (relative)
			{
				localScale.x *= this.StartLocalScale.x;
				localScale.y *= this.StartLocalScale.y;
			}
			this.rt.localScale = localScale;
		}

		public void ApplyVisibility(float alpha, bool relative)
		{
			if (this.Visibility == null)
			{
				return;
			}
			if (relative)
			{
				// Relative alpha scales the start alpha: 0.5 on a start of 0.8 gives 0.4.
				this.Visibility.alpha = alpha * this.StartVisibility;
				return;
			}
			this.Visibility.alpha = alpha;
		}

		[Header("Settings")]
		public bool PlayOnEnable;

		public RectTransform rt;

		public CanvasGroup Visibility;

		[Header("Clips")]
		public int DefaultClip;

		public float DefaultStartTime;

		public UiSimpleClip[] Clips;

		private bool Initialised;

		private Vector3 StartLocalPosition;

		private Vector3 StartLocalScale;

		private float StartVisibility;

		private int CurrentId;

		private UiSimpleClip Current;

		private float Lerp;
	}
}
