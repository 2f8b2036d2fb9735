/*
 * A hittable Hazard with HP, a boss-style HUD bar and one cutscene per state.
 * SynchronizeStartState sets the state, zeroes the timer, stops all three cutscenes and starts the
 * one for that state. RunState then waits for the attacking or dying cutscene to finish before
 * moving to Dead, which destroys the GameObject. AddDamage computes damage through BuffComponent,
 * plays blood and sound, notifies hit-damage listeners and lowers HP, entering Dying at zero. It
 * then reports the hit offline or over RPC. A hit at or below noDamageValue switches every
 * GetHitEffect_* override to NoDamageHitEffectConfig.
 */
using System;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class ShipMast : Hazard, IHudTargetable, IActionHitDamageTarget
	{
		[Tooltip("Cutscenka ")]
		public CutsceneBase waitingCutscene;
		[Tooltip("Cutscenka ")]
		public CutsceneBase attackingCutscene;
		[Tooltip("Cutscenka ")]
		public CutsceneBase dyingCutscene;
		/// <summary>
		/// Multicast listeners told about every AddDamage call with this mast, the hitbox owner and
		/// the computed damage, including zero-damage hits.
		/// </summary>
		private Action<IActionHitDamageTarget, IWeaponHitboxOwner, float> actionHitDamage_;
		/// <summary>
		/// Recomputed on each AddDamage and kept until the next hit; with the default noDamageValue
		/// of 0, only hits dealing 0 or less set it.
		/// </summary>
		bool noDamageFx = false;
		//------------------WeaponHitboxy
		public WeaponHitbox WeaponHitBox;

		//------------------Hud
		[Tooltip("Prefab huda dla shielda")]
		[SerializeField] private GameObject hudPrefab;
		[SerializeField]
		[Tooltip("Config dynamicznego huda dla shielda")]
		private DynamicHudConfig dynamicHudConfig;
		[Tooltip("Nazwa wyświetlana podczas mówienia")]
		public MassTextId talkName;
		/// <summary>
		/// Null until AddHudTargetable creates a bar; while null, HP changes are not forwarded.
		/// </summary>
		private HudTargetableMainHud currentHud;

		private Action actionRemoveCurrentHudTargetable_;

		[HeaderAttribute("Hit effect for NoDamage")]
		public HitEffect NoDamageHitEffectConfig;
		[Tooltip("Poniżej tej ilości damage wyświetla fx NoDamage")]
		public float noDamageValue = 0f;
		/// <summary>
		/// Blood group chosen while HP is above 0; BloodGroupNoDamage is used once HP is 0 or
		/// below.
		/// </summary>
		[SerializeField]
		private int BloodGroup;
		[SerializeField]
		private int BloodGroupNoDamage;
		/// <summary>
		/// Must be assigned whenever blood can play, because ShowHitFxBlood reads its position
		/// without a null check.
		/// </summary>
		[SerializeField]
		private Transform BloodPivot = null;

		//------------------wewnętrzne rzeczy Hazarda
		protected override void ResetHazard()
		{
			// The HUD is removed before entering Waiting, which adds it again, so a reset does not
			// leave a second health callback registered.
			base.ResetHazard();

			DisableHud();
			SetWeaponHitboxOwner();
			SynchronizeStartState(State.Waiting);
		}

		protected override void DoUpdate(float _time)
		{
			base.DoUpdate(_time);

			//machina stanowa
			RunState(_time);
		}

		//------------------Bloker metod MassCutscene

		private void StopAllCutscenes()
		{
			CutsceneBase.StopCutscene(waitingCutscene);
			CutsceneBase.StopCutscene(attackingCutscene);
			CutsceneBase.StopCutscene(dyingCutscene);
		}

		/// <summary>
		/// synchronizacja state z wewnętrznymi zmiennymi
		/// </summary>
		/// <param name="state"></param>
		public override void SynchronizeStartState(State state)
		{
			//wystartowanie stanu
			this.state = state;
			// RunState in this class only adds to stateTimer and never reads it; transitions
			// depend on cutscenes, not time.
			stateTimer = 0;

			switch (state)
			{
				case State.Waiting:
					// Waiting is the only state that (re)registers the HUD.
					EnableHud();

					//cutscenki MassCutscene
					StopAllCutscenes();
					CutsceneBase.StartCutscene(waitingCutscene, gameObject);
					break;

				//start anticipation
				case State.Anticipation:
					// Anticipation, Vulnerable and Hitted only stop cutscenes; in this class
					// nothing starts them, and Hitted and Vulnerable matter only to CanBeHitted.
					StopAllCutscenes();
					break;

				case State.Vulnerable:
					StopAllCutscenes();
					break;

				case State.Hitted:
				{
					StopAllCutscenes();
				}
				break;

				//start attack
				case State.Attacking:
					//cutscenki MassCutscene
					StopAllCutscenes();
					CutsceneBase.StartCutscene(attackingCutscene, gameObject);
					break;

				//start dyinga
				case State.Dying:
					//cutscenki MassCutscene
					StopAllCutscenes();
					CutsceneBase.StartCutscene(dyingCutscene, gameObject);
					break;

				//start dead
				case State.Dead:
					// Dead starts no cutscene; the object is destroyed right away.
					DestroyGameObject();
					break;
			}
		}

		/// <summary>
		/// machina stanowa
		/// </summary>
		/// <param name="time"></param>
		protected override void RunState(float time)
		{
			// Attacking and Dying both poll their cutscene each update; Attacking goes straight to
			// Dead without passing through Dying.
			stateTimer += time;
			switch (state)
			{
				case State.Attacking:
					//czy skonczyl sie attack
					if (CutsceneBase.IsCutsceneFinished(attackingCutscene))
					{
						SynchronizeStartState(State.Dead);
					}
					break;
				case State.Dying:
					//czy skonczyl sie dying
					if (CutsceneBase.IsCutsceneFinished(dyingCutscene))
					{
						SynchronizeStartState(State.Dead);
					}
					break;
			}
		}

		//-------------Props

		/// <summary>
		/// Czy obiekt jest aktywny - rusza się lub wygląda inaczej i wyświetlają się eventy
		/// </summary>
		/// <returns></returns>
		public override bool IsActive()
		{
			if (state == State.Dying || state == State.Dead)
			{
				return false;
			}
			return base.IsActive();
		}

		private bool CanBeHitted()
		{
			// Hits are accepted in Waiting, Vulnerable and Hitted; Anticipation, Attacking, Dying
			// and Dead reject them through CanStartHit.
			if (state == State.Vulnerable || state == State.Hitted || state == State.Waiting)
			{
				return true;
			}
			return false;
		}

		public override bool CanStartHit(WeaponHitbox LastDamageHitbox)
		{
			if (!CanBeHitted())
			{
				return false;
			}
			return base.CanStartHit(LastDamageHitbox);
		}

		/// <summary>
		/// RegisterHit
		/// </summary>
		/// <param name="LastDamageHitbox"></param>
		public override void AddDamage(WeaponHitbox LastDamageHitbox)
		{
			// Example: HP 100 and a hit of 30 gives HP 70; HP 20 and a hit of 30 sets HP to -10
			// and starts Dying. A hit of 0 leaves HP alone but still plays effects and is still
			// reported.
			float damage = BuffComponent.GetHealthDamage(this, LastDamageHitbox);

			noDamageFx = damage <= noDamageValue;

			// Blood is shown before HP is lowered, so the blood group reflects the HP the mast had
			// before this hit.
			ShowHitFxBlood(LastDamageHitbox);
			ActionHitDamage(this, LastDamageHitbox.Owner, damage);

			if (damage > 0.0f && HP > 0.0f)
			{
				SetHpDamage(HP - damage);
				// Dying starts only from a hittable state, so HP reaching zero in another state
				// does not by itself start Dying.
				if (CanBeHitted())
				{
					if (HP <= 0.0f)
					{
						StartState(State.Dying, true);
					}
				}
			}

			// The hit is reported on every call, whether or not HP changed.
			FreeBladesNetworkPlayer.WeaponHitboxOwnerEventHitTarget(IsOffline() ? SynchronizationType.Offline : SynchronizationType.RPC, this, damage, LastDamageHitbox);
		}

		public override void SetWeaponHitboxOwner()
		{
			if (WeaponHitBox)
			{
				WeaponHitBox.Owner = this;
				// Ownership assignment also resets the facing to positive.
				WeaponHitBox.PositiveDir = true;
			}
		}

		//------------Akcje dla HitHitboxOwner
		public override void EnablePlayerComboStateHit() { }

		public override void SynchronizeEnablePlayerComboStateHit() { }

		public override float GetAttackTimerFromAttackStart()
		{
			return 0.0f;
		}

		/// <summary>
		/// After the shield-based hit handling, the hitbox is cleaned so the targets it held can be
		/// hit again.
		/// </summary>
		public override void EventHitTarget(IWeaponHitboxOwner Target, float damage)
		{
			//kożysta z triggera shield wewnątrz tego skryptu
			EventHitTargetWithShield(Target, damage, WeaponHitBox);

			//wyłączenie hitboxy i wyczyszczenie graczy w nim
			HitAllTargets();
		}

		//czy trafiony przeciwnik parował
		public override void EventGuardHitTarget(IWeaponHitboxOwner Target, float guardDamage)
		{
			//zmiana kierunki hitboxa
			Vector3 dir = Target.GetPosition() - GetPosition();
			// Facing follows the sign of the z offset: a target at z 5 and mast at z 2 gives 3, so
			// true; equal z gives false.
			WeaponHitBox.PositiveDir = dir.z > 0;

			//wyłączenie hitboxy i wyczyszczenie graczy w nim
			HitAllTargets();
		}

		/// <summary>
		/// Wyczyszczenie wszystkich graczy z hitboxa
		/// </summary>
		public void ResetWeaponHitBox()
		{
			WeaponHitBox.Clean();
		}

		/// <summary>
		/// Wyczyszczenie wszystkich graczy z hitboxa
		/// </summary>
		private void HitAllTargets()
		{
			ResetWeaponHitBox();
		}

		protected void OnFirstHitAction()
		{
		}

		/// <summary>
		/// Odblokowanie hitboxa w trakcie animacji hurtu
		/// </summary>
		protected void EnableWeaponHitBox()
		{
			if (WeaponHitBox != null)
			{
				WeaponHitBox.enabled = true;
				WeaponHitBox.Clean();
			}
		}

		/// <summary>
		/// Zablokowanie hitboxa po animacji hurtu
		/// </summary>
		protected void DisableWeaponHitBox()
		{
			if (WeaponHitBox != null)
			{
				WeaponHitBox.enabled = false;
				WeaponHitBox.Clean();
			}
		}

		protected override void DoOnEnable()
		{
			base.DoOnEnable();
		}

		protected override void DoOnDisable()
		{
			base.DoOnDisable();

			// Disabling removes the HUD entry and health callback so a hidden mast does not keep a
			// bar on screen.
			DisableHud();
		}

		protected override void DoOnDestroy()
		{
			base.DoOnDestroy();

			DisableHud();
		}

		public void EnableHud()
		{
			Hud.ActionAddHudTargetable(this);

			// Health changes reach the bar only through this callback, so DisableHud must
			// unregister it to avoid duplicate calls after re-enabling.
			RegisterActionSetHealth(HudTargetableSetHealth);
		}

		public void DisableHud()
		{
			Hud.ActionRemoveHudTargetable(this);

			UnregisterActionSetHealth(HudTargetableSetHealth);
		}

		private void HudTargetableSetHealth(float health, HpChangeTypes HpChangeType)
		{
			// HP is sent as a fraction of MaxHP: health 25 with MaxHP 100 sends 0.25. The change
			// type picks which bar update runs; other types are ignored.
			if (currentHud)
			{
				switch (HpChangeType)
				{
					case HpChangeTypes.Reset:
						currentHud.SetHpReset(health / MaxHP);
						break;
					case HpChangeTypes.Standard:
						currentHud.SetHpStandard(health / MaxHP);
						break;
					case HpChangeTypes.Transfer:
						currentHud.SetHpTransfer(health / MaxHP);
						break;
					default:
						break;
				}
			}
		}

		public string GetName()
		{
			// The text id is initialised on every call before its text is read.
			talkName.Init();
			return talkName.Text();
		}

		/// <summary>
		/// Stwórz hud postaci z używaniem odpowiedniej referencji w HUD
		/// </summary>
		/// <returns></returns>
		private HudTargetableMainHud _CreateHud(Hud hud, IHudTargetable targetable, int id)
		{
			// Returns null when the slot array or prefab is missing or the slot index is out of
			// range; AddHudTargetable always asks for slot 0, so at least one slot is needed.
			if (hud.BossMainHydsRectTransform != null && hudPrefab != null && id < hud.BossMainHydsRectTransform.Length)
			{
				GameObject ObjectHudTargetable = GameObject.Instantiate(hudPrefab, hud.BossMainHydsRectTransform[id]);
				HudTargetableMainHud hudTargetableDefaultMine = ObjectHudTargetable.GetComponent<HudTargetableMainHud>();
				hudTargetableDefaultMine.SetHudTargetable(targetable);
				hudTargetableDefaultMine.SetName(GetName());
				MassUtils.SetActive(ObjectHudTargetable, true);
				return hudTargetableDefaultMine;
			}
			return null;
		}

		/// <summary>
		/// Usunięcie huda postaci
		/// </summary>
		private void _RemoveHud()
		{
			if (currentHud != null)
			{
				//HUD DLA OBIEKTU
				GameObject.Destroy(currentHud.gameObject);
				currentHud = null;
			}
		}

		public void AddHudTargetable(Hud hud)
		{
			// The new bar is seeded with the current HP as a Reset; if creation returned null this
			// does nothing.
			this.currentHud = _CreateHud(hud, this, 0);
			HudTargetableSetHealth(HP, HpChangeTypes.Reset);
		}

		public void RemoveHudTargetable(Hud hud)
		{
			_RemoveHud();
		}

		public void ActionRemoveCurrentHudTargetable()
		{
			if (actionRemoveCurrentHudTargetable_ != null)
				actionRemoveCurrentHudTargetable_();
		}

		public void RegisterActionRemoveCurrentHudTargetable(Action _event)
		{
			// Removing before adding keeps each handler subscribed at most once, however often it
			// is registered.
			actionRemoveCurrentHudTargetable_ -= _event;
			actionRemoveCurrentHudTargetable_ += _event;
		}

		public void UnregisterActionRemoveCurrentHudTargetable(Action _event)
		{
			actionRemoveCurrentHudTargetable_ -= _event;
		}

		public override bool IsEnemyCounted()
		{
			// Never counted as an enemy.
			return false;
		}

		private void ActionHitDamage(IActionHitDamageTarget gameCharacter, IWeaponHitboxOwner Target, float damage)
		{
			if (actionHitDamage_ != null)
				actionHitDamage_(gameCharacter, Target, damage);
		}

		public void RegisterActionHitDamage(Action<IActionHitDamageTarget, IWeaponHitboxOwner, float> _event)
		{
			actionHitDamage_ -= _event;
			actionHitDamage_ += _event;
		}

		public void UnregisterActionHitDamage(Action<IActionHitDamageTarget, IWeaponHitboxOwner, float> _event)
		{
			actionHitDamage_ -= _event;
		}

		public void ShowHitFxBlood(WeaponHitbox LastDamageHitbox)
		{
			// Both early exits also skip the hit sound further down, not just the blood.
			if (LastDamageHitbox.HitFxBloodId < 0)
				return;

			if (!Settings.Values.Gameplay_Blood)
				return;

			int _BloodId = LastDamageHitbox.HitFxBloodId;
			int _BloodGroup = (HP > 0) ? BloodGroup : BloodGroupNoDamage;
			Vector3 _BloodPosition = SkinCut.GetHitboxHitPoint(LastDamageHitbox, BloodPivot.position);

			// By default the blood faces along the hitbox's forward and counts as forward when
			// that forward has z 0 or more.
			Quaternion _BloodRotation = Quaternion.LookRotation(LastDamageHitbox.gameObject.transform.forward, Vector3.up);

			bool _BloodIsForward = LastDamageHitbox.gameObject.transform.forward.z >= 0;
			if (LastDamageHitbox.SphericalAttack)
			{
				// Spherical attacks use the horizontal direction from hitbox to BloodPivot
				// instead; a hitbox at z 0 and pivot at z -2 gives z -2, so not forward.
				Vector3 targetDir = BloodPivot.position - LastDamageHitbox.gameObject.transform.position;
				targetDir.y = 0;
				_BloodIsForward = targetDir.z >= 0;
				_BloodRotation = Quaternion.LookRotation(targetDir, Vector3.up);
			}

			PlayBloodParticle(_BloodId, _BloodGroup, _BloodPosition, _BloodRotation, _BloodIsForward);

			int _Id = LastDamageHitbox.HitSFX(this);
			// A sound id of 0 or less plays no sound.
			if (_Id > 0)
			{
				SFXManager.PlaySfxAtPosition(SFXManager.SfxType.Hit, _Id, _BloodPosition);
			}
		}

		public void PlayBloodParticle(int _bloodId, int _bloodGroup, Vector3 _bloodPosition, Quaternion _bloodRotation, bool _bloodIsForward)
		{
			// The blood id is checked again because this public method can be called directly with
			// a negative id.
			if (_bloodId >= 0)
			{
				FXManager.PlayBloodParticle(_bloodId, _bloodGroup, _bloodPosition, _bloodRotation, _bloodIsForward);
			}
		}

		/// <summary>
		/// Each of the eight GetHitEffect_* overrides follows the same rule: after a no-damage hit
		/// they read Priority and Value from NoDamageHitEffectConfig and skip the base lookup.
		/// </summary>
		public override void GetHitEffect_SlashFX(string key, ref int Priority, ref int Value)
		{
			if (noDamageFx)
			{
				HitEffect.GetHitEffect_SlashFX(NoDamageHitEffectConfig, key, ref Priority, ref Value);
				return;
			}
			base.GetHitEffect_SlashFX(key, ref Priority, ref Value);
		}

		public override void GetHitEffect_HitFX(string key, ref int Priority, ref int Value)
		{
			if (noDamageFx)
			{
				HitEffect.GetHitEffect_HitFX(NoDamageHitEffectConfig, key, ref Priority, ref Value);
				return;
			}
			base.GetHitEffect_HitFX(key, ref Priority, ref Value);
		}

		public override void GetHitEffect_GuardFX(string key, ref int Priority, ref int Value)
		{
			if (noDamageFx)
			{
				HitEffect.GetHitEffect_GuardFX(NoDamageHitEffectConfig, key, ref Priority, ref Value);
				return;
			}
			base.GetHitEffect_GuardFX(key, ref Priority, ref Value);
		}

		public override void GetHitEffect_ParryFX(string key, ref int Priority, ref int Value)
		{
			if (noDamageFx)
			{
				HitEffect.GetHitEffect_ParryFX(NoDamageHitEffectConfig, key, ref Priority, ref Value);
				return;
			}
			base.GetHitEffect_ParryFX(key, ref Priority, ref Value);
		}

		public override void GetHitEffect_SlashSFX(string key, ref int Priority, ref int Value)
		{
			if (noDamageFx)
			{
				HitEffect.GetHitEffect_SlashSFX(NoDamageHitEffectConfig, key, ref Priority, ref Value);
				return;
			}
			base.GetHitEffect_SlashSFX(key, ref Priority, ref Value);
		}

		public override void GetHitEffect_HitSFX(string key, ref int Priority, ref int Value)
		{
			if (noDamageFx)
			{
				HitEffect.GetHitEffect_HitSFX(NoDamageHitEffectConfig, key, ref Priority, ref Value);
				return;
			}
			base.GetHitEffect_HitSFX(key, ref Priority, ref Value);
		}

		public override void GetHitEffect_GuardSFX(string key, ref int Priority, ref int Value)
		{
			if (noDamageFx)
			{
				HitEffect.GetHitEffect_GuardSFX(NoDamageHitEffectConfig, key, ref Priority, ref Value);
				return;
			}
			base.GetHitEffect_GuardSFX(key, ref Priority, ref Value);
		}

		public override void GetHitEffect_ParrySFX(string key, ref int Priority, ref int Value)
		{
			if (noDamageFx)
			{
				HitEffect.GetHitEffect_ParrySFX(NoDamageHitEffectConfig, key, ref Priority, ref Value);
				return;
			}
			base.GetHitEffect_ParrySFX(key, ref Priority, ref Value);
		}

		[Serializable]
		public class DynamicHudConfig
		{
			public GameObject prefabGameObject;
			public int layer;
			public int priority;
			public int offsetId;
			public Vector3 offsetPosition;
		}
	}
}
