/*
 * A timed Hazard that cycles Waiting, Anticipation, Vulnerable, Hitted and Attacking, then returns
 * to Waiting or, with deathAfterAttack, goes through Dying to Dead. Each state switches on its own
 * GameObject and switches off the others. proximityTriggerObject is on only in Vulnerable. The
 * weapon hitbox is live only in Attacking, where it is re-armed every pulseTimerMax seconds and
 * after each hit or guard. A damaging hit in Vulnerable or Hitted jumps straight to Attacking. A
 * qualifying enemy or ally entering the trigger in Vulnerable jumps to Hitted.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class WallKillzone : Hazard
	{
		/// <summary>
		/// Each duration is compared with a strict greater-than, and a negative value disables that
		/// timed transition, leaving the state to be left only by a hit or trigger.
		/// </summary>
		[Tooltip("czeka na anticipation: nic nie robi")] [SerializeField] public float waitingTime = 1.0f;
		[Tooltip("zaczyna anticipation")] [SerializeField] public float anticipationTime = 2.0f;
		[Tooltip("w trakcie tego stanu mona zaatakować")] [SerializeField] public float vulnerableTime = 2.0f;
		[Tooltip("stan po uderzeniu w wallkillzone a przed jego odpaleniem")] [SerializeField] public float hittedTime = 1.0f;
		[Tooltip("odpala atak wallkillzone")] [SerializeField] public float attackingTime = 0.5f;
		[Tooltip("odpala dying gejzera")] [SerializeField] public float dyingTime = 1.0f;

		//Hit dla attacka
		public AttacksConfig.Hit HitData;

		//obiekty aktywowane podczas stanu w danym stanie
		public GameObject waitingObject;
		/// <summary>
		/// In every state except Dead, exactly one of these six objects is active; Dead changes
		/// none of them because the object is destroyed.
		/// </summary>
		public GameObject anticipationObject;
		public GameObject vulnerableObject;
		public GameObject hittedObject;
		public GameObject attackingObject;
		public GameObject dyingObject;

		//------FEATURES
		[Tooltip("czy umiera po ataku")]
		public bool deathAfterAttack = false;
		/// <summary>
		/// Active only in Vulnerable, the same state in which CanProximityTrigger allows
		/// triggering.
		/// </summary>
		[Tooltip("obiekt który odpala proximity po jego trigerrowaniu")]
		public GameObject proximityTriggerObject;

		//------------------WeaponHitboxy
		public WeaponHitbox WeaponHitBox;

		/// <summary>
		/// Example: with 0.05 and 0.02-second updates, pulseTimer reaches 0.06 on the third update,
		/// the hitbox is re-armed and the timer restarts at 0, discarding the 0.01 overshoot.
		/// </summary>
		[Tooltip("Co ile pulsuje uderzenie np dla dasha wewnątrz shielda")]
		[SerializeField] public float pulseTimerMax = 0.05f;
		float pulseTimer = 0.0f;

		//------------------wewnętrzne rzeczy Hazarda
		protected override void ResetHazard()
		{
			base.ResetHazard();

			// Ownership is assigned before entering Waiting so the hitbox already points at this
			// hazard when the cycle starts.
			SetWeaponHitboxOwner();

			SynchronizeStartState(State.Waiting);
		}

		protected override void DoUpdate(float _time)
		{
			base.DoUpdate(_time);

			//machina stanowa
			RunState(_time);
		}

		/// <summary>
		/// synchronizacja state z wewnętrznymi zmiennymi
		/// </summary>
		/// <param name="state"></param>
		public override void SynchronizeStartState(State state)
		{
			//wystartowanie stanu
			this.state = state;
			stateTimer = 0;

			switch (state)
			{
				case State.Waiting:
					// Every state except Attacking disables the hitbox, so damage can only be
					// dealt while attacking.
					DisableWeaponHitBox();
					MassUtils.SetActive(waitingObject, true);
					MassUtils.SetActive(anticipationObject, false);
					MassUtils.SetActive(vulnerableObject, false);
					MassUtils.SetActive(hittedObject, false);
					MassUtils.SetActive(attackingObject, false);
					MassUtils.SetActive(dyingObject, false);
					MassUtils.SetActive(proximityTriggerObject, false);
					break;

				//start anticipation
				case State.Anticipation:
					DisableWeaponHitBox();
					MassUtils.SetActive(waitingObject, false);
					MassUtils.SetActive(anticipationObject, true);
					MassUtils.SetActive(vulnerableObject, false);
					MassUtils.SetActive(hittedObject, false);
					MassUtils.SetActive(attackingObject, false);
					MassUtils.SetActive(dyingObject, false);
					MassUtils.SetActive(proximityTriggerObject, false);
					break;

				case State.Vulnerable:
					DisableWeaponHitBox();
					MassUtils.SetActive(waitingObject, false);
					MassUtils.SetActive(anticipationObject, false);
					MassUtils.SetActive(vulnerableObject, true);
					MassUtils.SetActive(hittedObject, false);
					MassUtils.SetActive(attackingObject, false);
					MassUtils.SetActive(dyingObject, false);
					MassUtils.SetActive(proximityTriggerObject, true);
					break;

				case State.Hitted:
					{
						DisableWeaponHitBox();
						MassUtils.SetActive(waitingObject, false);
						MassUtils.SetActive(anticipationObject, false);
						MassUtils.SetActive(vulnerableObject, false);
						MassUtils.SetActive(hittedObject, true);
						MassUtils.SetActive(attackingObject, false);
						MassUtils.SetActive(dyingObject, false);
						MassUtils.SetActive(proximityTriggerObject, false);
					}
					break;

				//start attack
				case State.Attacking:
					// Enabling cleans the hitbox, then ResetWeaponHitBox cleans it again and shows
					// it with HitData and the current game time.
					EnableWeaponHitBox();
					ResetWeaponHitBox();

					MassUtils.SetActive(waitingObject, false);
					MassUtils.SetActive(anticipationObject, false);
					MassUtils.SetActive(vulnerableObject, false);
					MassUtils.SetActive(hittedObject, false);
					MassUtils.SetActive(attackingObject, true);
					MassUtils.SetActive(dyingObject, false);
					MassUtils.SetActive(proximityTriggerObject, false);
					break;

				//start dyinga
				case State.Dying:
					DisableWeaponHitBox();
					MassUtils.SetActive(waitingObject, false);
					MassUtils.SetActive(anticipationObject, false);
					MassUtils.SetActive(vulnerableObject, false);
					MassUtils.SetActive(hittedObject, false);
					MassUtils.SetActive(attackingObject, false);
					MassUtils.SetActive(dyingObject, true);
					MassUtils.SetActive(proximityTriggerObject, false);
					break;

				//start dead
				case State.Dead:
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
			// Example: waitingTime 1 with 0.5-second updates gives stateTimer 0.5, then 1.0 (not
			// greater than 1), then 1.5, when Anticipation starts.
			stateTimer += time;
			switch (state)
			{
				//waiting -> anticipation
				case State.Waiting:
					if (stateTimer > waitingTime && waitingTime >= 0.0f) StartState(State.Anticipation);
					break;
				//anticipation -> vulnerable
				case State.Anticipation:
					if (stateTimer > anticipationTime && anticipationTime >= 0.0f) StartState(State.Vulnerable);
					break;
				//vulnerable -> hitted
				case State.Vulnerable:
					// Vulnerable moves on to Hitted when its time runs out even if nothing hit or
					// triggered it.
					if (stateTimer > vulnerableTime && vulnerableTime >= 0.0f) StartState(State.Hitted);
					break;
				//hitted -> attacking
				case State.Hitted:
					if (stateTimer > hittedTime && hittedTime >= 0.0f) StartState(State.Attacking);
					break;
				case State.Attacking:
					// The update that ends Attacking does not pulse; every other Attacking update
					// does.
					if (stateTimer > attackingTime && attackingTime >= 0.0f)
					{
						if (deathAfterAttack)
						{
							StartState(State.Dying);
						}
						else
						{
							StartState(State.Waiting);
						}
					}
					else
					{
						UpdatePulseHit(time);
					}
					break;
				case State.Dying:
					if (stateTimer > dyingTime && dyingTime >= 0.0f)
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

		/// <summary>
		/// A damaging hit starts Attacking only from Vulnerable or Hitted, skipping the rest of the
		/// Hitted wait.
		/// </summary>
		private void StartAttackAfterHit()
		{
			if (CanBeHitted())
			{
				StartState(State.Attacking);
			}
		}

		private bool CanBeHitted()
		{
			if (state == State.Vulnerable || state == State.Hitted)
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
			// Damage never lowers any HP here; a positive value only starts the attack. The
			// attacker's owner is told of every hit, zero damage included.
			float damage = BuffComponent.GetHealthDamage(this, LastDamageHitbox);

			if (damage > 0.0f)
			{
				StartAttackAfterHit();
			}

			LastDamageHitbox.Owner.EventHitTarget(this, damage);
		}

		public override void SetWeaponHitboxOwner()
		{
			if (WeaponHitBox)
			{
				WeaponHitBox.Owner = this;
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
			// Facing follows the sign of the z offset from the wall to the target; equal z gives
			// false.
			WeaponHitBox.PositiveDir = dir.z > 0;

			//wyłączenie hitboxy i wyczyszczenie graczy w nim
			HitAllTargets();
		}

		/// <summary>
		/// Wyczyszczenie wszystkich graczy z hitboxa
		/// </summary>
		public void ResetWeaponHitBox()
		{
			// Called on entering Attacking, after every hit or guard and on each pulse; it cleans
			// the hitbox before showing it again with HitData.
			WeaponHitBox.Clean();
			WeaponHitBox.Show(GetGameTime(), HitData);
		}

		/// <summary>
		/// Wyczyszczenie wszystkich graczy z hitboxa
		/// </summary>
		private void HitAllTargets()
		{
			ResetWeaponHitBox();

			//resetuj tu pulsowanie uderzenia
			ResetPulseHit();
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

		public override bool IsOnRightSide(Vector3 _position)
		{
			// The offset is turned into the wall's local axes and only the local z sign counts: a
			// point 3 units along the wall's local forward gives true, a point level with it gives
			// false.
			return transform.InverseTransformVector(_position - GetPosition()).z > 0.0f;
		}

		public override bool IsOnRightSide(Vector3 _position, Vector3 _targetPosition)
		{
			return transform.InverseTransformVector(_position - _targetPosition).z > 0.0f;
		}

		//------Pulsowanie uderzeniami dla dasha

		/// <summary>
		/// Resetuj timer uderzania
		/// </summary>
		protected void ResetPulseHit()
		{
			pulseTimer = 0.0f;
		}

		/// <summary>
		/// Wymuszaj uderzenie podczas pulsowania np dla dasha wewnątrz shielda
		/// </summary>
		protected void UpdatePulseHit(float _time)
		{
			// Pulsing stops once IsActive is false, which includes Dying and Dead.
			if (IsActive())
			{
				pulseTimer += _time;
				if (pulseTimer > pulseTimerMax)
				{
					pulseTimer = 0.0f;

					if (WeaponHitBox != null)
					{
						// Turning the hitbox object off and on before re-arming lets Unity report
						// trigger entry again for targets that stayed inside it.
						MassUtils.SetActive(WeaponHitBox.gameObject, false);
						MassUtils.SetActive(WeaponHitBox.gameObject, true);
						ResetWeaponHitBox();
					}
				}
			}
		}

		private bool CanProximityTrigger()
		{
			return state == State.Vulnerable;
		}

		private bool IsProximityTarget(IWeaponHitboxOwner weaponHitboxOwner)
		{
			// Inactive or dead owners never set off the trigger; otherwise the Hazard's HitEnemy
			// and HitAlly flags decide by faction relative to Mood.
			if (!weaponHitboxOwner.IsActive() || !weaponHitboxOwner.IsAlive())
			{
				return false;
			}

			if (HitEnemy && GameCharacter.IsEnemy(Mood, (IFactionMember)weaponHitboxOwner))
			{
				return true;
			}

			if (HitAlly && !GameCharacter.IsEnemy(Mood, (IFactionMember)weaponHitboxOwner))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// zwraca false jeśli obiekt nie jest aktywny
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public override bool DoTriggerEnter(Collider other)
		{
			// Returns true when the base handles the collider or when triggering is not possible
			// (not Vulnerable, or not alive); otherwise returns false whether or not the trigger
			// fired.
			if (base.DoTriggerEnter(other)) return true;
			if (CanProximityTrigger() == false || IsAlive() == false) return true;

			IWeaponHitboxOwner weaponHitboxOwner = other.GetComponent<IWeaponHitboxOwner>();
			if (weaponHitboxOwner != null && IsProximityTarget(weaponHitboxOwner))
			{
				StartProximityTrigger();
			}
			return false;
		}

		private void StartProximityTrigger()
		{
			// The state is checked again before switching, so only a Vulnerable wall moves to
			// Hitted.
			if (CanProximityTrigger())
			{
				StartState(State.Hitted);
			}
		}
	}
}
