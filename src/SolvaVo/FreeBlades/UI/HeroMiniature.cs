/*
 * Drives one character portrait in the selection HUD: avatar, health bar, death marker, buff
 * icons, controlling-player label and a glow that prompts players to switch to the character.
 * SetPlayer binds the portrait to a character, subscribing to its health, control and buff events.
 * It then seeds the buff icons from the cached buffs. Those events update the HUD and ask the
 * PlayerSelectionHud to refresh its switch prompts, while per-player flags decide whether the glow
 * shows.
 */
using System;
using SolvaVo.Networking;
using SolvaVo.VirtualCamera;
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades.UI
{

	public class HeroMiniature : MonoBehaviour
	{
		/// <summary>
		/// The loop covers four player slots, matching the size of switchPromptPlayerActive.
		/// </summary>
		public void CleanSwitchPrompts()
		{
			for (int i = 0; i < 4; i++)
			{
				this.StopSwitchPromptVisualization(i);
				this.switchPromptPlayerActive[i] = false;
			}
		}

		/// <summary>
		/// The parameter PlayerID indexes the prompt flags, while this.PlayerID is the portrait's
		/// controlling player. Prompts start only for an uncontrolled (negative id), living
		/// character; otherwise that player's prompt is stopped. The glow is switched on only on
		/// that player's first activation.
		/// </summary>
		public void StartSwitchPrompt(int PlayerID)
		{
			if (this.gameCharacter != null)
			{
				if (this.PlayerID < 0 && this.gameCharacter.IsAlive())
				{
					if (!this.switchPromptPlayerActive[PlayerID])
					{
						this.StartSwitchPromptVisualization(PlayerID);
					}
					this.switchPromptPlayerActive[PlayerID] = true;
					return;
				}
				this.StopSwitchPrompt(PlayerID);
			}
		}

		/// <summary>
		/// The glow is hidden only when this call clears the last active flag, so one player
		/// leaving keeps it lit while another still has a prompt.
		/// </summary>
		public void StopSwitchPrompt(int PlayerID)
		{
			bool wasActive = this.switchPromptPlayerActive[PlayerID];
			this.switchPromptPlayerActive[PlayerID] = false;
			if (wasActive && Array.IndexOf(this.switchPromptPlayerActive, true) < 0)
			{
				this.StopSwitchPromptVisualization(PlayerID);
			}
		}

		private void StartSwitchPromptVisualization(int PlayerID)
		{
			MassUtils.SetActive(this.PlayerAvatarGlow, true);
		}

		private void StopSwitchPromptVisualization(int PlayerID)
		{
			if (this.gameCharacter)
			{
				MassUtils.SetActive(this.PlayerAvatarGlow, false);
			}
		}

		/// <summary>
		/// A null gc keeps the current character and its subscriptions, and only the id and HP are
		/// refreshed. A new character triggers unsubscribing from the old one first. Buffs are
		/// seeded even when the cached element is null, which counts as 0 and hides that icon.
		/// </summary>
		public void SetPlayer(int PlayerID, GameCharacter gc, float HpNormalized)
		{
			if (this.gameCharacter && gc != null)
			{
				this.gameCharacter.UnregisterActionSetHealth(new Action<float, HpChangeTypes>(this.ActionSetHealth));
				this.gameCharacter.UnregisterControlEnableChange(new Action<GameCharacter, bool>(this.ControlChangedAction));
				BuffComponent buffComponent = this.gameCharacter.buffComponent;
				if (buffComponent)
				{
					buffComponent.UnregisterActionUpdateBuff(new Action<BuffElement>(this.ActionUpdateBuff));
				}
			}
			if (gc != null)
			{
				this.gameCharacter = gc;
				this.AvatarImg.sprite = this.gameCharacter.GetUiAvatar();
				if (this.AvatarInactiveImg != null)
				{
					this.AvatarInactiveImg.sprite = this.gameCharacter.GetUiAvatarInactive();
				}
				this.gameCharacter.RegisterActionSetHealth(new Action<float, HpChangeTypes>(this.ActionSetHealth));
				this.gameCharacter.RegisterControlEnableChange(new Action<GameCharacter, bool>(this.ControlChangedAction));
				this.MaxHealth = this.gameCharacter.MaxHP;
				BuffComponent buffComponent2 = this.gameCharacter.buffComponent;
				buffComponent2.RegisterActionUpdateBuff(new Action<BuffElement>(this.ActionUpdateBuff));
				BuffElement buffCached = buffComponent2.GetBuffCached(72);
				this.UpdateElectrifiedWeaponUseCount(buffCached, true);
				BuffElement buffCached2 = buffComponent2.GetBuffCached(87);
				this.UpdateEvadeGrenadeUseCount(buffCached2, true);
				BuffElement buffCached3 = buffComponent2.GetBuffCached(74);
				this.UpdateFortifyUseCount(buffCached3, true);
				BuffElement buffCached4 = buffComponent2.GetBuffCached(76);
				this.UpdateHasteUseCount(buffCached4, true);
				BuffElement buffCached5 = buffComponent2.GetBuffCached(78);
				this.UpdateOverchargeUseCount(buffCached5, true);
			}
			this.SetPlayerId(PlayerID);
			this.UpdateHP(HpNormalized);
		}

		private void OnDestroy()
		{
			if (this.gameCharacter != null)
			{
				this.gameCharacter.UnregisterActionSetHealth(new Action<float, HpChangeTypes>(this.ActionSetHealth));
				this.gameCharacter.UnregisterControlEnableChange(new Action<GameCharacter, bool>(this.ControlChangedAction));
				BuffComponent buffComponent = this.gameCharacter.buffComponent;
				if (buffComponent)
				{
					buffComponent.UnregisterActionUpdateBuff(new Action<BuffElement>(this.ActionUpdateBuff));
				}
			}
		}

		private void ActionUpdateBuff(BuffElement buffElement)
		{
			switch (buffElement.type)
			{
			case 72:
				this.UpdateElectrifiedWeaponUseCount(buffElement, false);
				return;
			case 87:
				this.UpdateEvadeGrenadeUseCount(buffElement, false);
				return;
			case 73:
			case 75:
			case 77:
				break;
			case 74:
				this.UpdateFortifyUseCount(buffElement, false);
				return;
			case 76:
				this.UpdateHasteUseCount(buffElement, false);
				return;
			case 78:
				this.UpdateOverchargeUseCount(buffElement, false);
				break;
			default:
				return;
			}
		}

		/// <summary>
		/// buffObjects indices follow the tooltip order: 0 electrify, 1 grenade, 2 fortify, 3
		/// overcharge, 4 haste, so the array needs at least five entries. A null element reads as a
		/// count of 0.
		/// </summary>
		private void UpdateElectrifiedWeaponUseCount(BuffElement buffElement, bool immediate)
		{
			this.UpdateBuffUseCount((buffElement != null) ? buffElement.i[3] : 0, this.buffObjects[0], HeroInfoBuffLine.BuffType.ElectrifiedWeapon, immediate);
		}

		private void UpdateEvadeGrenadeUseCount(BuffElement buffElement, bool immediate)
		{
			this.UpdateBuffUseCount((buffElement != null) ? buffElement.i[1] : 0, this.buffObjects[1], HeroInfoBuffLine.BuffType.EvadeGrenade, immediate);
		}

		private void UpdateFortifyUseCount(BuffElement buffElement, bool immediate)
		{
			this.UpdateBuffUseCount((buffElement != null) ? buffElement.i[0] : 0, this.buffObjects[2], HeroInfoBuffLine.BuffType.Fortify, immediate);
		}

		private void UpdateOverchargeUseCount(BuffElement buffElement, bool immediate)
		{
			this.UpdateBuffUseCount((buffElement != null) ? buffElement.i[0] : 0, this.buffObjects[3], HeroInfoBuffLine.BuffType.Overcharge, immediate);
		}

		private void UpdateHasteUseCount(BuffElement buffElement, bool immediate)
		{
			this.UpdateBuffUseCount((buffElement != null) ? buffElement.i[0] : 0, this.buffObjects[4], HeroInfoBuffLine.BuffType.Haste, immediate);
		}

		/// <summary>
		/// An icon is shown for positive counts or counts of -100 and below; 0 or -5 hide it, while
		/// -100 shows it.
		/// </summary>
		private void UpdateBuffUseCount(int useCount, GameObject buffConfig, HeroInfoBuffLine.BuffType buffType, bool immediate)
		{
			MassUtils.SetActive(buffConfig, useCount > 0 || useCount <= -100);
		}

		/// <summary>
		/// Lerp clamps the fill to 0..1. The death object is toggled only when its state differs,
		/// and it is active exactly at HP of 0 or below.
		/// </summary>
		public void UpdateHP(float HpNormalized)
		{
			this.HpFill.fillAmount = Mathf.Lerp(0f, 1f, HpNormalized);
			if (this.Death.activeSelf != HpNormalized <= 0f)
			{
				this.Death.SetActive(HpNormalized <= 0f);
			}
		}

		/// <summary>
		/// The label is one-based, so id 0 shows "P1". Any negative id hides the label.
		/// </summary>
		public void SetPlayerId(int PlayerID)
		{
			this.PlayerID = PlayerID;
			if (PlayerID >= 0)
			{
				this.PlayerIdObj.SetActive(true);
				this.PlayerId.SetText("P" + (PlayerID + 1).ToString());
				return;
			}
			this.PlayerIdObj.SetActive(false);
		}

		public void SetPlayerSelectionHud(PlayerSelectionHud playerSelectionHud)
		{
			this.playerSelectionHud = playerSelectionHud;
		}

		public void SetColor(Color col)
		{
			this.PlayerIdBg.color = col;
		}

		private void ControlChangedAction(GameCharacter gameCharacter, bool controlEnabled)
		{
			if (this.playerSelectionHud)
			{
				this.playerSelectionHud.RefreshSwitchPrompt();
			}
		}

		/// <summary>
		/// MaxHealth is read once in SetPlayer, so 50 of 200 gives 0.25. Only Reset and Transfer
		/// changes ask the selection HUD to refresh its switch prompts.
		/// </summary>
		private void ActionSetHealth(float _health, HpChangeTypes HpChangeType)
		{
			this.UpdateHP(_health / this.MaxHealth);
			if (HpChangeType == HpChangeTypes.Reset)
			{
				if (this.playerSelectionHud)
				{
					this.playerSelectionHud.RefreshSwitchPrompt();
					return;
				}
			}
			else if (HpChangeType == HpChangeTypes.Transfer && this.playerSelectionHud)
			{
				this.playerSelectionHud.RefreshSwitchPrompt();
			}
		}

		/// <summary>
		/// One flag per player slot, indexed by the player id passed to the prompt methods.
		/// </summary>
		private bool[] switchPromptPlayerActive = new bool[4];

		[Tooltip("Pasek życia postaci")]
		[SerializeField]
		private Image HpFill;

		[Tooltip("Obrazek aktywnej postaci")]
		[SerializeField]
		private Image AvatarImg;

		[Tooltip("Obrazek nieaktywnej postaci")]
		[SerializeField]
		private Image AvatarInactiveImg;

		[Tooltip("Objekt dla śmierci postaci")]
		[SerializeField]
		private GameObject Death;

		[Tooltip("Obiekty dla buffów w kolejności od dołu (electrify, grenade, fortify, overcharge, haste)")]
		[SerializeField]
		private GameObject[] buffObjects = new GameObject[0];

		[Tooltip("Tekst dla player id gracza sterującego daną postacią")]
		[SerializeField]
		private TextMeshProWithOutline PlayerId;

		[Tooltip("Tło postaci z różnym kolorem w zależności od wygranego gracza")]
		[SerializeField]
		private Image PlayerIdBg;

		[Tooltip("Objekt dla tekstu id gracza steruącego daną postacią")]
		[SerializeField]
		private GameObject PlayerIdObj;

		[Tooltip("Glow dla postaci, aktywny jak gracz po śmierci może wybrać tą postać")]
		[SerializeField]
		private GameObject PlayerAvatarGlow;

		[Tooltip("Kolor postaci jak żaden gracz nią nie steruje")]
		public Color NoPlayerColor;

		[Tooltip("Postać w grze której dotyczy ta miniaturka")]
		public GameCharacter gameCharacter;

		private float MaxHealth;

		private const float Minimum = 0f;

		private const float Maximum = 1f;

		[HideInInspector]
		public int PlayerID;

		private PlayerSelectionHud playerSelectionHud;
	}
}
