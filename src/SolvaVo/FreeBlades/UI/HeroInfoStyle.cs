/*
 * Drives the HUD's style-points bar and style-multiplier fill from the player's score object.
 * DoOnEnable resets the cached values to defaults and moves its two score subscriptions from any
 * earlier player input to the one the HUD reports now. It then reads the current values and
 * redraws both bars. After that, score callbacks redraw a bar only when its value changes, and a
 * positive score gain plays the token animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades.UI
{
	public class HeroInfoStyle : MonoBehaviour
	{
		private void ResetData()
		{
		}

		private void OnEnable()
		{
		}

		/// <summary>
		/// The cached values are reset before the new input is read, so a HUD with no player input
		/// draws empty bars against a max of 1. Unregistering from the previous input first keeps
		/// repeated calls from stacking subscriptions.
		/// </summary>
		public void DoOnEnable()
		{
			this.ResetData();
			if (!this.gameCharacterMainHud.GameCharacter)
			{
				return;
			}
			this.stylePoints = 0f;
			this.stylePointsMax = 1f;
			this.styleMuliplier = 0f;
			this.styleMuliplierMin = 0f;
			this.styleMuliplierMax = 1f;
			if (this.playerInput != null)
			{
				this.playerInput.gamePlayerScore.UnregisterActionSetPersonalStylePoints(new Action<float, int>(this.ActionSetPersonalStylePoints));
				this.playerInput.gamePlayerScore.UnregisterActionSetPersonalStyleMultiplier(new Action<float>(this.ActionSetPersonalStyleMultiplier));
			}
			this.playerInput = this.gameCharacterMainHud.PlayerInput();
			if (this.playerInput != null)
			{
				this.playerInput.gamePlayerScore.RegisterActionSetPersonalStylePoints(new Action<float, int>(this.ActionSetPersonalStylePoints));
				this.playerInput.gamePlayerScore.RegisterActionSetPersonalStyleMultiplier(new Action<float>(this.ActionSetPersonalStyleMultiplier));
				this.stylePoints = this.playerInput.gamePlayerScore.PersonalStylePoints();
				this.stylePointsMax = this.playerInput.gamePlayerScore.PersonalStylePointsMax();
				this.styleMuliplier = this.playerInput.gamePlayerScore.PersonalStyleMultiplier();
				this.styleMuliplierMin = this.playerInput.gamePlayerScore.PersonalStyleMultiplierMin();
				this.styleMuliplierMax = this.playerInput.gamePlayerScore.PersonalStyleMultiplierMax();
			}
			this.RefreshStylePoints(this.stylePoints);
			this.RefreshStyleMultiplier(this.styleMuliplier);
		}

		private void OnDisable()
		{
			if (this.playerInput != null)
			{
				this.playerInput.gamePlayerScore.UnregisterActionSetPersonalStylePoints(new Action<float, int>(this.ActionSetPersonalStylePoints));
				this.playerInput.gamePlayerScore.UnregisterActionSetPersonalStyleMultiplier(new Action<float>(this.ActionSetPersonalStyleMultiplier));
			}
		}

		/// <summary>
		/// The score value is checked separately from the style value, so the token animation plays
		/// on any positive score even when the style points are unchanged.
		/// </summary>
		private void ActionSetPersonalStylePoints(float _stylePoints, int _scorePoints)
		{
			if (this.stylePoints != _stylePoints)
			{
				this.RefreshStylePoints(_stylePoints);
			}
			if (_scorePoints > 0)
			{
				this.StartTokenAnimation();
			}
		}

		private void StartTokenAnimation()
		{
			this.StyleTokenAnimation.Play();
		}

		private void ActionSetPersonalStyleMultiplier(float _styleMultiplier)
		{
			if (this.styleMuliplier != _styleMultiplier)
			{
				this.RefreshStyleMultiplier(_styleMultiplier);
			}
		}

		/// <summary>
		/// Mathf.Lerp clamps its fraction to 0..1. With StylePointsMin 20, StylePointsMax 200 and
		/// 50 of 100 points the width is 110, and at or above the max it stays 200. Zero or
		/// negative points use StylePointsZero instead of the min width.
		/// </summary>
		private void RefreshStylePoints(float _stylePoints)
		{
			this.stylePoints = _stylePoints;
			float width = Mathf.Lerp(this.StylePointsMin, this.StylePointsMax, this.stylePoints / this.stylePointsMax);
			if (this.stylePoints <= 0f)
			{
				width = this.StylePointsZero;
			}
			this.FillStylePoints.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
		}

		/// <summary>
		/// Maps the multiplier linearly into StyleMultiplierMin..StyleMultiplierMax with no clamp
		/// here. For a range 1..3, a multiplier of 2 gives 0.5, so the fill lands halfway between
		/// the two fill bounds.
		/// </summary>
		private void RefreshStyleMultiplier(float _styleMultiplier)
		{
			this.styleMuliplier = _styleMultiplier;
			float normalizedMultiplier = (this.styleMuliplier - this.styleMuliplierMin) / (this.styleMuliplierMax - this.styleMuliplierMin);

			this.FillStyleMultiplier.fillAmount = this.StyleMultiplierMin + normalizedMultiplier * (this.StyleMultiplierMax - this.StyleMultiplierMin);
		}

		[SerializeField]
		private GameCharacterMainHud gameCharacterMainHud;

		[SerializeField]
		[Tooltip("Pasek dla stylu")]
		private Image FillStylePoints;

		[SerializeField]
		private float StylePointsZero;

		[SerializeField]
		private float StylePointsMin;

		[SerializeField]
		private float StylePointsMax;

		[SerializeField]
		[Tooltip("pasek dla multipliera")]
		private Image FillStyleMultiplier;

		[SerializeField]
		private float StyleMultiplierMin;

		[SerializeField]
		private float StyleMultiplierMax;
		[SerializeField]
		private UiSimpleAnimation StyleTokenAnimation;


		/// <summary>
		/// Kept after OnDisable so the next DoOnEnable can unregister from it.
		/// </summary>
		private GameInputManager.PlayerInput playerInput;

		private float stylePoints;

		private float stylePointsMax;

		private float styleMuliplier;

		private float styleMuliplierMin;

		private float styleMuliplierMax;
	}
}
