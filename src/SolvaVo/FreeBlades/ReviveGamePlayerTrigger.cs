/*
 * Lets living players who stand in a collider revive its dead owner by moving their own HP to it
 * while they hold a button. Unity's trigger callbacks keep a list of occupants. Update drives
 * RunState, which reads the occupants' input, shows HUD hints and moves through WAITING,
 * REVIVING_START and REVIVING_LOOP. StartState sends transitions over the network, and
 * SynchronizeStartState applies them: it resets the timer and sets up or undoes the healer's
 * movement, animations and HUD. End states are transient, because applying one falls straight back
 * to NONE or WAITING.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	[RequireComponent(typeof(Collider))]
	public class ReviveGamePlayerTrigger : ExternalAction
	{
		/// <summary>
		/// RunState only acts in WAITING, REVIVING_START and REVIVING_LOOP, and NONE idles until a
		/// valid occupant enters.
		/// </summary>
		public enum State
		{
			NONE,
			WAITING,                        // jeden żyje
			REVIVING_START,             // jeden w pełni stoi, a drugi zaczyna wskrzeszać
			REVIVING_LOOP,		        // jeden w pełni stoi, a drugi dokonuje wskrzeszania
			REVIVING_END_FAIL,
			REVIVING_END_INTERRUPT,
			REVIVING_END_SUCCESS,       // revival zakończony sukcesem
		}

		[System.Serializable]
		public class UseConfig
		{
			public GameInput.ActionInput action;
			public ExternalUseObject useObject;
		}

		/// <summary>
		/// Within this class it is written only by SynchronizeStartState, so a StartState request
		/// leaves it unchanged until the transition is applied.
		/// </summary>
		protected State state;

		[Range(0.0f, 1.0f)]
		[Tooltip("minimalna ilość jaką może mieć healer w procentach")]
		public float minimumHp = 0.0625f;

		[Range(0.0f, 1.0f)]
		[Tooltip("maksymalna ilość jaką może mieć leczony po oddaniu leczenia w procentach")]
		public float maximumHp = 0.5f;

		[Tooltip("ile hp jest oddawana w czasie sekundy")]
		public float hpPerSecond = 20.0f;

		[Tooltip("Owner danego revive: tego się będzie wskrzszało")]
		public GamePlayer owner;

		[Tooltip("jaki przycisk trzymać dla revive")]
		public GameInput.ActionInput reviveAction = GameInput.ActionInput.UseHold;

		[Tooltip("dynamiczny hud pojawia się jak postać nie żyje")]
		public DynamicHudElementConfig deathDynamicHud;

		[Tooltip("dynamiczny hud pojawia się jak można wskrzesić target")]
		public DynamicHudElementConfig reviveAvailableDynamicHud;

		[Tooltip("dynamiczny hud pojawia się jak nie można wskrzesić targetu (np. za mało życia)")]
		public DynamicHudElementConfig reviveNotAvailableDynamicHud;

		[Tooltip("dynamiczny hud pojawia się podczas wskrzeszania targetu")]
		public DynamicHudElementConfig reviveProgressDynamicHud;

		[Tooltip("cutscenka dla revive jak sukces lub interrupt")]
		public CutsceneBase reviveEndCutscene;

		/// <summary>
		/// Players inside the collider, in entry order, with no duplicates and never the owner; the
		/// earliest eligible player who holds reviveAction becomes the healer.
		/// </summary>
		protected List<GamePlayer> triggerOccupants = new List<GamePlayer>();
				
		public ReviveGamePlayerTrigger.UseConfig[] config;

		public ReviveGamePlayerTrigger.State GetState()
		{
			return state;
		}

		/// <summary>
		/// Sum of HP moved during the current attempt; it is reset on REVIVING_START and passed to
		/// OnRevive when the attempt ends by success or interrupt.
		/// </summary>
		private float transferredHp;

		private GamePlayer healerGameCharacter;

		/// <summary>
		/// Decides who drives the end of a revive: for a local healer, input and end checks run
		/// here, while for a remote healer RunState requests no transitions.
		/// </summary>
		private bool healerGameCharacterIsRemote;

		private GamePlayerReviveProgressHud gamePlayerReviveProgressHud;

		/// <summary>
		/// Seconds since the last applied transition; SynchronizeStartState sets it to zero, and
		/// REVIVING_START uses it as a 0.1 s grace period.
		/// </summary>
		private float timer;

		private void Update()
		{
			float frameTime = MassUtils.GetFrameTime(Time.deltaTime);
			RunState(frameTime);
		}

		protected override void OnEnableAction()
		{
			// If the owner is already dead when the action is enabled, the refresh below shows the
			// death hint at once.
			base.OnEnableAction();

			RefreshDeathDynamicHud();
		}

		protected override void OnDisableAction()
		{
			// The fallback is applied locally through SynchronizeStartState rather than
			// StartState. A revive in progress ends as a failure so the healer can move again, and
			// any other state resets to NONE, which drops the occupants and their HUD.
			base.OnDisableAction();

			switch (state)
			{
				case State.REVIVING_START: SynchronizeStartState(State.REVIVING_END_FAIL, null); break;
				case State.REVIVING_LOOP: SynchronizeStartState(State.REVIVING_END_FAIL, null); break;
				default: SynchronizeStartState(State.NONE, null); break;
			}
		}

		private void RemoveAllOccupants()
		{
			// The HUD has to be removed before the list is cleared, because RemoveAllDynamicHuds
			// walks the occupants to find their elements.
			RemoveAllDynamicHuds();
			triggerOccupants.Clear();
		}
		private void RemoveAllDynamicHuds()
		{
			// It removes the hint on every occupant, forgets the progress element and destroys the
			// owner's element on the death HUD layer.
			for (int i = 0, n = triggerOccupants.Count; i < n; ++i)
			{
				OnRemoveGamePlayer(triggerOccupants[i]);
			}
			gamePlayerReviveProgressHud = null;
			Hud.DestroyDynamicHudElement(owner.transform, deathDynamicHud.layer, 10000);
		}

		private void RefreshDeathDynamicHud()
		{
			// Keeps the owner's death element in step with CanBeRevived. While the owner is dead,
			// the element is recreated whenever the one on that layer is missing or has another
			// priority. While the owner is alive, an existing element is destroyed unless its
			// priority equals reviveNotAvailableDynamicHud's.
			DynamicHudElement deathDynamicHud = Hud.GetDynamicHudElement(owner.transform, this.deathDynamicHud.layer);

			if (CanBeRevived())
			{
				if (deathDynamicHud == null || deathDynamicHud.priority != this.deathDynamicHud.priority)
				{
					Hud.DestroyDynamicHudElement(owner.transform, this.deathDynamicHud.layer, this.deathDynamicHud.priority);

					Hud.CreateDynamicHudElement(owner.transform, this.deathDynamicHud.prefab, this.deathDynamicHud.offset, this.deathDynamicHud.layer, this.deathDynamicHud.priority, this.deathDynamicHud.offsetId);
				}
			}
			else
			{
				if (deathDynamicHud != null && deathDynamicHud.priority != this.reviveNotAvailableDynamicHud.priority)
				{
					Hud.DestroyDynamicHudElement(owner.transform, this.deathDynamicHud.layer, this.deathDynamicHud.priority);
				}
			}
		}

		private void SetGamePlayerReviveProgress()
		{
			if (gamePlayerReviveProgressHud == null || healerGameCharacter == null)
			{
				return;
			}

			// Progress places the owner's HP between the healer's floor and the owner's cap. A
			// healer with MaxHP 160 at 80 HP gives 10 and 40, so an owner at 25 shows
			// (25-10)/(40-10) = 0.5. An owner below the floor is raised to it, so a fresh revive
			// shows 0.
			float minHp = this.minimumHp * healerGameCharacter.MaxHP;
			float maxHp = this.maximumHp * healerGameCharacter.HP;
			float ownerCurrentHp = Mathf.Max(minHp, owner.HP);

			float progress = Mathf.InverseLerp(minHp, maxHp, ownerCurrentHp);

			gamePlayerReviveProgressHud.SetProgress(progress);
		}

		//----------------------------------------------

		protected void StartState(State _state, GamePlayer stateStarter)
		{
			// This only requests a transition and does not change the state itself; the switch
			// picks which side sends it. Healer-driven states come from the local player when the
			// healer is local, and all others come from the server.
			SynchronizationType stateSynchronizationType = SynchronizationType.FromServerOnly;

			switch (_state)
			{
				// healer GamePlayer powinien być odpalony zawsze u healera
				case State.REVIVING_START:
				case State.REVIVING_LOOP:
				case State.REVIVING_END_SUCCESS:
				case State.REVIVING_END_FAIL:
					// For REVIVING_START the flag is still false from WAITING, so that request
					// always goes out as FromLocalPlayer.
					if (!healerGameCharacterIsRemote)
					{
						stateSynchronizationType = SynchronizationType.FromLocalPlayer;
					}
				break;
			}

			FreeBladesNetworkPlayer.ReviveGamePlayerStartState(stateSynchronizationType, this, _state, stateStarter);
		}

		public void SynchronizeStartState(State _state, GamePlayer stateStarter)
		{
			// State and timer are set before the per-state setup, so nested calls from the end
			// states leave the final state and a zeroed timer behind.
			state = _state;
			timer = 0.0f;

			switch (state)
			{
				case State.NONE:
					// Full reset: forgets the healer, drops every occupant with its HUD, and then
					// rechecks the owner's death element.
					healerGameCharacter = null;
					healerGameCharacterIsRemote = false;
					gamePlayerReviveProgressHud = null;

					RemoveAllOccupants();
					RefreshDeathDynamicHud();
				break;

				case State.WAITING:
					// Occupants are kept so that RunState can look for a new healer right away.
					healerGameCharacter = null;
					healerGameCharacterIsRemote = false;
					gamePlayerReviveProgressHud = null;

					RefreshDeathDynamicHud();
				break;

				case State.REVIVING_START:

					// Binds the healer, clears all hints and puts a progress bar on the healer.
					// The healer is then held in place with zero move speed and no jump while the
					// start animation plays.
					healerGameCharacter = stateStarter;
					transferredHp = 0.0f;
					healerGameCharacterIsRemote = GamePlayer.IsRemotePlayer(healerGameCharacter);

					RemoveAllDynamicHuds();

					DynamicHudElement progressElement = Hud.CreateDynamicHudElement(healerGameCharacter.transform, this.reviveProgressDynamicHud.prefab, this.reviveProgressDynamicHud.offset, this.reviveProgressDynamicHud.layer, this.reviveProgressDynamicHud.priority, this.reviveProgressDynamicHud.offsetId);
					if (progressElement != null)
					{
						// This stays null if the element made from the prefab is not a
						// GamePlayerReviveProgressHud, and SetGamePlayerReviveProgress then does
						// nothing.
						gamePlayerReviveProgressHud = progressElement as GamePlayerReviveProgressHud;
					}
					SetGamePlayerReviveProgress();

					healerGameCharacter.DisableJump();
					healerGameCharacter.SetMaxMoveSpeed(0.0f);
					healerGameCharacter.StartLocomotionStateNone();
					healerGameCharacter.StartReviveStartAnimation();

					// Restores the owner's death element that RemoveAllDynamicHuds removed above,
					// if the owner is still dead.
					RefreshDeathDynamicHud();
				break;

				case State.REVIVING_LOOP:
					if (healerGameCharacter != null)
					{
						// Entering the loop moves a first chunk equal to the healer's floor, for
						// example 10 HP for MaxHP 160. If nothing at all can move, a failure is
						// requested instead, and the return skips DisableControl while the state
						// stays REVIVING_LOOP until the failure is applied.
						float minHp = this.minimumHp * healerGameCharacter.MaxHP;
						if (ReviveProgress(minHp) == false)
						{
							StartState(State.REVIVING_END_FAIL, null);
							return;
						}
					}
					else
					{
						StartState(State.REVIVING_END_FAIL, null);
						return;
					}

					owner.DisableControl();

					RefreshDeathDynamicHud();
				break;

				case State.REVIVING_END_SUCCESS:
					if (healerGameCharacter != null)
					{
						// The healer gets movement back, and OnRevive receives the total
						// transferred. The owner is reset into post-revive locomotion with control
						// on, the end cutscene plays on the owner, and the machine drops to NONE.
						healerGameCharacter.StartReviveEndAnimation();

						// Walk is restored only if the healer is still in the none locomotion
						// state set at revive start, so a state changed in the meantime is kept.
						if (healerGameCharacter.IsLocomotionStateNone())
						{
							healerGameCharacter.StartLocomotionStateWalk();
						}

						healerGameCharacter.EnableJump();
						healerGameCharacter.SetMaxMoveSpeed(1.0f);

						healerGameCharacter.OnRevive(healerGameCharacter, healerGameCharacter.MaxHP, transferredHp);
					}

					owner.ResetPlayerParameters();
					owner.StartBasicStateNone();
					owner.StartActionStateNone();
					owner.StartWeaponStateDefault();
					owner.StartLocomotionStateAfterRevive();
					owner.EnableControl(false);

					CutsceneBase.StartCutscene(reviveEndCutscene, owner.gameObject);

					SynchronizeStartState(State.NONE, null);
				break;

				case State.REVIVING_END_INTERRUPT:
					if (healerGameCharacter != null)
					{
						// Runs the same steps as success, including the cutscene and OnRevive with
						// whatever partial total was moved.
						healerGameCharacter.StartReviveEndAnimation();
						
						if (healerGameCharacter.IsLocomotionStateNone())
						{
							healerGameCharacter.StartLocomotionStateWalk();
						}

						healerGameCharacter.EnableJump();
						healerGameCharacter.SetMaxMoveSpeed(1.0f);

						healerGameCharacter.OnRevive(healerGameCharacter, healerGameCharacter.MaxHP, transferredHp);
					}

					owner.ResetPlayerParameters();
					owner.StartBasicStateNone();
					owner.StartActionStateNone();
					owner.StartWeaponStateDefault();
					owner.StartLocomotionStateAfterRevive();
					owner.EnableControl(false);

					CutsceneBase.StartCutscene(reviveEndCutscene, owner.gameObject);

					SynchronizeStartState(State.NONE, null);
					break;

				case State.REVIVING_END_FAIL:
					if (healerGameCharacter != null)
					{
						// Failure only frees the healer; this case makes no calls on the owner.
						healerGameCharacter.StartReviveEndAnimation();
						
						if (healerGameCharacter.IsLocomotionStateNone())
						{
							healerGameCharacter.StartLocomotionStateWalk();
						}

						healerGameCharacter.EnableJump();
						healerGameCharacter.SetMaxMoveSpeed(1.0f);
					}

					// While the object is active it goes back to WAITING so occupants can retry;
					// otherwise it resets fully to NONE.
					if (gameObject.activeInHierarchy)
					{
						SynchronizeStartState(State.WAITING, null);
					}
					else
					{
						SynchronizeStartState(State.NONE, null);
					}
					break;
			}
		}

		public bool CanBeRevived()
		{
			// Dead means HP at or below zero; RunState leaves WAITING as soon as this stops being
			// true.
			return owner.HP <= 0.0f;
		}

		public bool CanBeRevivedByTarget(GamePlayer healerGameCharacter)
		{
			// A healer qualifies only when it is local and strictly above its floor: with MaxHP
			// 160 and minimumHp 0.0625 it needs more than 10 HP, so remote players never start a
			// revive here.
			float minHp = this.minimumHp * healerGameCharacter.MaxHP;
			return healerGameCharacter.HP > minHp && !GamePlayer.IsRemotePlayer(healerGameCharacter);
		}

		public bool CannotShowRevivedByTarget(GamePlayer healerGameCharacter)
		{
			// True when the hint should be hidden rather than shown as unavailable: the player is
			// dead, inactive or remote.
			return
			(
				!healerGameCharacter.IsAlive() || 
				!healerGameCharacter.IsActive() || 
				GamePlayer.IsRemotePlayer(healerGameCharacter)
			);
		}

		private bool ReviveProgress(float hp)
		{
			// Moves up to hp from healer to owner after two clamps, and returns false when nothing
			// can move. Example with a healer at 100 of 160 HP and an owner at 0: a request of 95
			// is cut to 90 so the healer keeps the floor of 10, then to 50 because the owner may
			// reach only 0.5 × 100. The healer ends at 50 and the owner at 50.
			if (healerGameCharacter == null)
			{
				return false;
			}

			float minHp = minimumHp * healerGameCharacter.MaxHP;
			float maxHp = maximumHp * healerGameCharacter.HP;

			float healerCurrentHp = healerGameCharacter.HP;
			if (healerCurrentHp - hp < minHp)
			{
				hp = Mathf.Max(0.0f, healerCurrentHp - minHp);
			}

			float ownerCurrentHp = owner.HP;
			if (ownerCurrentHp + hp > maxHp)
			{
				hp = Mathf.Max(0.0f, maxHp - ownerCurrentHp);
			}

			if (hp <= 0.0f)
			{
				return false;
			}

			transferredHp += hp;
			healerGameCharacter.SetHp(healerGameCharacter.HP - hp, HpChangeTypes.Transfer);
			owner.SetHp(owner.HP + hp, HpChangeTypes.Standard);

			return true;
		}

		//-> used by the system
		protected virtual void RunState(float time)
		{
			// The timer grows in every state, but only REVIVING_START reads it.
			timer += time;

			switch (state)
			{
				case State.WAITING:
					// The owner is alive again by other means, so the trigger asks for NONE.
					if (owner.HP > 0.0f)
					{
						StartState(State.NONE, null);
						return;
					}

					DynamicHudElement currentElement = null;

					// The first pass refreshes each occupant's hint: available if it can heal,
					// hidden if it is dead, inactive or remote, and unavailable otherwise. An
					// element is rebuilt only when the priority on its layer differs, so a steady
					// hint is not recreated every frame.
					for (int i = 0, n = triggerOccupants.Count; i < n; ++i)
					{
						currentElement = Hud.GetDynamicHudElement(triggerOccupants[i].transform, this.reviveAvailableDynamicHud.layer);
						if (CanBeRevivedByTarget(triggerOccupants[i]))
						{
							if (currentElement == null || currentElement.priority != this.reviveAvailableDynamicHud.priority)
							{
								Hud.DestroyDynamicHudElement(triggerOccupants[i].transform, this.reviveAvailableDynamicHud.layer, Mathf.Max(this.reviveAvailableDynamicHud.priority, this.reviveNotAvailableDynamicHud.priority));

								Hud.CreateDynamicHudElement(triggerOccupants[i].transform, this.reviveAvailableDynamicHud.prefab, this.reviveAvailableDynamicHud.offset, this.reviveAvailableDynamicHud.layer, this.reviveAvailableDynamicHud.priority, this.reviveAvailableDynamicHud.offsetId);
							}
						}
						else if (CannotShowRevivedByTarget(triggerOccupants[i]))
						{
							if (currentElement != null)
							{
								Hud.DestroyDynamicHudElement(triggerOccupants[i].transform, this.reviveAvailableDynamicHud.layer, Mathf.Max(this.reviveAvailableDynamicHud.priority, this.reviveNotAvailableDynamicHud.priority));
								Hud.DestroyDynamicHudElement(triggerOccupants[i].transform, this.reviveNotAvailableDynamicHud.layer, Mathf.Max(this.reviveAvailableDynamicHud.priority, this.reviveNotAvailableDynamicHud.priority));
							}
						}
						else
						{
							if (currentElement == null || currentElement.priority != this.reviveNotAvailableDynamicHud.priority)
							{
								Hud.DestroyDynamicHudElement(triggerOccupants[i].transform, this.reviveNotAvailableDynamicHud.layer, Mathf.Max(this.reviveAvailableDynamicHud.priority, this.reviveNotAvailableDynamicHud.priority));
								Hud.CreateDynamicHudElement(triggerOccupants[i].transform, this.reviveNotAvailableDynamicHud.prefab, this.reviveNotAvailableDynamicHud.offset, this.reviveNotAvailableDynamicHud.layer, this.reviveNotAvailableDynamicHud.priority, this.reviveNotAvailableDynamicHud.offsetId);
							}
						}
					}

					// The second pass makes the earliest eligible occupant who holds reviveAction
					// the healer, and the return stops any later occupant from also starting.
					for (int i = 0, n = triggerOccupants.Count; i < n; ++i)
					{
						if (CanBeRevivedByTarget(triggerOccupants[i]))
						{
							GameInput gameInput = GameInputManager.GetGameCharacterController(triggerOccupants[i]);
							if(gameInput != null && gameInput.IsActionInput(reviveAction))
							{
								StartState(State.REVIVING_START, triggerOccupants[i]);
								return;
							}
						}
					}
				break;
				
				case State.REVIVING_START:
					// Waits for the healer's start animation to hand over to the loop animation. A
					// missing healer, an interrupt, or the start animation no longer playing after
					// 0.1 s each end the attempt as a failure.
					SetGamePlayerReviveProgress();

					if (healerGameCharacter == null)
					{
						StartState(State.REVIVING_END_FAIL, null);
					}
					else
					{
						if (healerGameCharacter.IsReviveLoopAnimationPlaying())
						{
							StartState(State.REVIVING_LOOP, null);
						}
						else 
						{
							if (IsReviveInterrupted())
							{
								StartState(State.REVIVING_END_FAIL, null);
							}
							else
							{
								if (!healerGameCharacter.IsReviveStartAnimationPlaying() && timer > 0.1f)
								{
									StartState(State.REVIVING_END_FAIL, null);
								}
								//else jeszcze nie skończył rozpoczynać wskrzeszania
							}
						}
					}
				break;

				case State.REVIVING_LOOP:
					bool firstHit = false;
					// A remote healer's input is not read here and counts as held, so HP keeps
					// moving every frame until an applied transition leaves this state.
					if (healerGameCharacterIsRemote)
					{
						firstHit = true;
					}
					else
					{
						GameInput gameInput = GameInputManager.GetGameCharacterController(healerGameCharacter);
						if (gameInput != null)
						{
							firstHit = gameInput.IsActionInput(reviveAction);
						}
					}

					bool endOnSuccess = false;
					bool endOnInterrupt = false;
					bool endOnFail = false;

					bool endOnReviveProgress = false;

					// Each frame moves hpPerSecond × frame time. Releasing the button or hitting a
					// clamp ends the attempt, as success if the owner's HP is above zero and as
					// failure otherwise.
					if (firstHit)
					{
						if (ReviveProgress(this.hpPerSecond * time))
						{
							endOnReviveProgress = false;
						}
						else
						{
							endOnReviveProgress = true;
						}
					}
					else
					{
						endOnReviveProgress = true;
					}
					SetGamePlayerReviveProgress();

					if (endOnReviveProgress)
					{
						if (owner.HP > 0.0f)
						{
							endOnSuccess = true;
						}
						else
						{
							endOnFail = true;
						}
					}

					// Interrupt is checked on its own, so one frame can set both an end flag and
					// the interrupt flag; the order below makes success win, then interrupt, then
					// fail.
					if (IsReviveInterrupted())
					{
						endOnInterrupt = true;
					}

					// Only a local healer requests end states; for a remote healer nothing is
					// requested here.
					if (!healerGameCharacterIsRemote)
					{
						if (endOnSuccess)
						{
							StartState(State.REVIVING_END_SUCCESS, null);
							return;
						}

						if (endOnInterrupt)
						{
							StartState(State.REVIVING_END_INTERRUPT, null);
							return;
						}

						if (endOnFail)
						{
							StartState(State.REVIVING_END_FAIL, null);
							return;
						}
					}
				break;
			}
		}

		private bool IsReviveInterrupted()
		{
			return
			(
				healerGameCharacter == null || 
				!healerGameCharacter.CanBeMovedByController() ||
				healerGameCharacter.Knockdown() ||
				healerGameCharacter.IsGuardActive() || //wystawiłeś tarczę
				healerGameCharacter.IsAttackActive() //wystawiłeś broń
			);
		}

		//----------------------------------------------
		//-> used by the external action system

		public override bool IsOccupant()
		{
			return triggerOccupants.Count > 0;
		}

		public bool IsUserValid(GamePlayer _user)
		{
			// Anyone but the owner counts, dead or alive; whether they can heal is judged per
			// frame in RunState.
			if (_user != null)
			{
				if (_user == owner)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
			else
			{
				return false;
			}
		}

		//trigger-------------------------------------

		private void OnTriggerEnter(Collider other)
		{
			// Unity still delivers trigger callbacks to a disabled component, so entries are
			// ignored here, while exits below are still processed so the list can shrink.
			if (!enabled)
			{
				return;
			}

			GamePlayer gamePlayer = other.GetComponent<GamePlayer>();

			// maxOccupants limits the list, and Contains keeps one entry per player even if the
			// enter callback fires again for it.
			if (IsUserValid(gamePlayer) && triggerOccupants.Count < maxOccupants)
			{
				if (!triggerOccupants.Contains(gamePlayer))
				{
					triggerOccupants.Add(gamePlayer);
					OnValidUserTriggerEnter(other);
					OnAddGamePlayer(gamePlayer);
				}
			}
		}

		protected bool CanStartStateStart()
		{
			return state == State.NONE;
		}

		protected virtual void OnValidUserTriggerEnter(Collider other)
		{
			// The first valid entry while idle moves NONE to WAITING; later entries, or entries
			// during a revive, change nothing.
			if (triggerOccupants.Count > 0 && CanStartStateStart())
			{
				StartState(State.WAITING, null);
			}
		}

		private void OnTriggerExit(Collider other)
		{
			GamePlayer gamePlayer = other.GetComponent<GamePlayer>();

			if (gamePlayer != null)
			{
				if (triggerOccupants.Remove(gamePlayer))
				{
					OnRemoveGamePlayer(gamePlayer);

					// Only the last player to leave during WAITING resets to NONE; leaving during
					// a revive does not stop it, because that attempt ends through the healer's
					// own checks.
					if (triggerOccupants.Count == 0 && state == State.WAITING)
					{
						StartState(State.NONE, null);
					}
				}
			}
		}

		private void OnAddGamePlayer(GamePlayer gamePlayer)
		{
			
		}

		private void OnRemoveGamePlayer(GamePlayer gamePlayer)
		{
			if (gamePlayer == null)
			{
				return;
			}
			
			Hud.DestroyDynamicHudElement(gamePlayer.transform, reviveAvailableDynamicHud.layer, 10000);
		}

		public override bool StartExternalActionUsingInput(GameInput gameInput, ExternalActionUser externalActionUser)
		{
			// Always declines, because the revive button is read in RunState instead of through
			// this entry point.
			return false;
		}
	}
}
