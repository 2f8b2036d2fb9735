/*
 * Drives a character's run and idle behaviour with two state machines. The first, State, decides
 * each frame whether the character runs or idles, with or without an enemy, and shows or hides its
 * weapon. The second, IdleState, turns a custom idle animator layer on or off. Update runs
 * RunState before RunIdleState, and StartState often calls StartIdleState, so both machines act on
 * the same character and idle layer. The layer weight is blended linearly, started by
 * StartIdleLayer or StopIdleLayer and advanced in UpdateIdleLayer. Enabling the component, loading
 * a game and the start of loading all reset both machines to NONE and DISABLED.
 */
using UnityEngine;
using BrinoVel;
using BrinoVel.Utils;
using Mirror;

namespace SolvaVo.FreeBlades {
	public class PlayerAiController : MonoBehaviour {

		public static readonly int ANIMATION_INTEGER_IDLE_TYPE_HASH = GameCharacter.GetAnimatorParameterHash("IdleRandomType");
		public static readonly int ANIMATION_FLOAT_IDLE_NO_WEAPON_HASH = GameCharacter.GetAnimatorParameterHash("IdleRandomNoWeapon");
		public static readonly int ANIMATION_FLOAT_LOOPS_HASH = GameCharacter.GetAnimatorParameterHash("IdleRandomLoops");

		/// <summary>
		/// ANIMATION_START is a const, so its value is fixed at compile time and this hash is
		/// correct even though the constant is declared below.
		/// </summary>
		public static readonly int ANIMATION_START_HASH = GameCharacter.GetAnimatorAnimationNameHash(ANIMATION_START);
		public const string ANIMATION_START = "Start";

		public const string ANIMATION_INTEGER_IDLE_TYPE = "IdleRandomType";
		public const string ANIMATION_FLOAT_IDLE_NO_WEAPON = "IdleRandomNoWeapon";
		public const string ANIMATION_FLOAT_LOOPS = "IdleRandomLoops";

		[Tooltip("Nazwa warstwy w animatorze, która przechowuje customowe animacje idle")]
		public string randomIdleAnimationsLayerName;

		[Tooltip("Po tym czasie przechodzi do idle z bronią jak są przeciwnicy")]
		public float IdleWithEnemy = 2f;
		[Tooltip("Po tym czasie przechodzi do idle z bronią jak nie ma przeciwników")]
		public float RunWithoutEnemy = 2f;
		[Tooltip("Po tym czasie chowa broń, niezależnie od czasu RunWithoutEnemy; RunWithoutEnemyNoWeapon powinno być większe niż RunWithoutEnemy")]
		public float RunWithoutEnemyNoWeapon = 0.5f;

		[Tooltip("Ile customowych animacji idle jest dla postaci with weapon")]
		public int CustomIdleAnimationsWithWeapon = 4;
		[Tooltip("Ile customowych animacji idle jest dla postaci without weapon")]
		public int CustomIdleAnimationsWithoutWeapon = 4;

		/// <summary>
		/// Crossfade times, in seconds, used when fading the custom idle layer in and out.
		/// </summary>
		public float StartCustomIdleCrossfade = 0.15f;
		public float StopCustomIdleCrossfade = 0.025f;

		int randomIdleAnimationLayer_ = -1;
		/// <summary>
		/// The lookup is cached only once it is non-negative. A negative result means no layer, and
		/// it is looked up again on the next access.
		/// </summary>
		int randomIdleAnimationLayer { get {
				if(randomIdleAnimationLayer_ < 0) {
					randomIdleAnimationLayer_ = gameCharacter.GetAnimatorLayerHash(randomIdleAnimationsLayerName);
				}
				return randomIdleAnimationLayer_;
			} }

		public bool randomIdleAnimationsValid() {
			return !string.IsNullOrEmpty(randomIdleAnimationsLayerName);
        }

		#region state

		private GameCharacter gameCharacter_ = null;
		/// <summary>
		/// Lazily fetches the GameCharacter on the same GameObject. If there is none, GetComponent
		/// runs again on each access.
		/// </summary>
		public GameCharacter gameCharacter {
            get {
                if(gameCharacter_ == null) {
					gameCharacter_ = GetComponent<GameCharacter>();
                }
                return gameCharacter_;
            }
		}

		/// <summary>
		/// Subscribes to game-flow load events and puts both machines into their starting states.
		/// OnDisable removes the same two callbacks.
		/// </summary>
		void OnEnable() {
			GameFlowFsm.RegisterActionLoadGame(ActionLoadGame);
			GameFlowFsm.RegisterActionLoadingStarted(ActionLoadingStarted);
			StartState(State.NONE);
            StartIdleState(IdleState.DISABLED);
		}

		void OnDisable() {
			GameFlowFsm.UnregisterActionLoadGame(ActionLoadGame);
			GameFlowFsm.UnregisterActionLoadingStarted(ActionLoadingStarted);
		}

		/// <summary>
		/// A game load, whether a restart or not, and the start of loading both reset the machines,
		/// so no run or idle progress carries across loads.
		/// </summary>
		void ActionLoadGame(bool restart) {
			StartState(State.NONE);
            StartIdleState(IdleState.DISABLED);
		}

		void ActionLoadingStarted() {
			ActionLoadGame(false);
        }

		void Update()
		{
			float time = Time.deltaTime;
			RunState(time);
			RunIdleState(time);
		}

		/// <summary>
		/// NONE is a one-frame dispatch state: on the next update RunState leaves it according to
		/// the fight, combat actions and idle wait.
		/// </summary>
		public enum State { NONE, RUN_WITH_ENEMY, IDLE_WAIT_WITH_ENEMY, IDLE_WITH_ENEMY, RUN_WITHOUT_ENEMY, RUN_WAIT_WITHOUT_ENEMY, RUN_NO_WEAPON_WITHOUT_ENEMY, IDLE_NO_WEAPON_WITHOUT_ENEMY }

		State state;
		float timer = 0;
		/// <summary>
		/// Unlike timer, this is not cleared by every StartState. Only entering NONE, loss of
		/// control, and attack or guard in RUN_WITHOUT_ENEMY reset it, so it measures time since
		/// the last pass through NONE.
		/// </summary>
		float timerNoWeapon = 0;
		float enemyRadius = 10f;

		const float IDLE_WAIT_START_CROSSFADE = 0.1f;
		const float IDLE_WAIT_STOP_CROSSFADE = 0.1f;
		const float waitTimerMax = 0.5f;

		void StartState(State _state) {
			GameCharacter gameCharacter = this.gameCharacter;
			state = _state;
			// Every transition restarts timer, so each state's thresholds count from that state's
			// own entry.
			timer = 0;
			switch(state) {
				default:
					break;
				case State.NONE:
					timerNoWeapon = 0;
					break;
				case State.RUN_WITH_ENEMY:
					StartIdleState(IdleState.DISABLED);
					break;
				case State.IDLE_WAIT_WITH_ENEMY:
					gameCharacter.StartIdleWait(IDLE_WAIT_START_CROSSFADE);
					StartIdleState(IdleState.DISABLED);
					break;
				case State.IDLE_WITH_ENEMY:
					gameCharacter.StartIdleWait(IDLE_WAIT_START_CROSSFADE);
					// ShowWeapon is only tried when no weapon is active. The weapon idle layer
					// starts only if a weapon is active or showing one succeeded.
					if(gameCharacter.WeaponActive() || gameCharacter.ShowWeapon()) {
						StartIdleState(IdleState.ENABLED_WEAPON);
					}
					break;
				case State.RUN_WITHOUT_ENEMY:
					StartIdleState(IdleState.DISABLED);
					break;
				case State.RUN_WAIT_WITHOUT_ENEMY:
					StartIdleState(IdleState.DISABLED);
					break;
				case State.RUN_NO_WEAPON_WITHOUT_ENEMY:
					if(gameCharacter.WeaponActive()) {
						gameCharacter.HideWeapon();
					}
					StartIdleState(IdleState.DISABLED);
					break;
				case State.IDLE_NO_WEAPON_WITHOUT_ENEMY:
					gameCharacter.StartIdleWait(IDLE_WAIT_START_CROSSFADE);
					// HideWeapon is only tried when a weapon is active. The no-weapon idle layer
					// starts if none is active or hiding succeeded.
					if(!gameCharacter.WeaponActive() || gameCharacter.HideWeapon()) {
						StartIdleState(IdleState.ENABLED_NO_WEAPON);
					}
					break;
			}
		}

		/// <summary>
		/// Returns 1 while GameManager.IsFighting() is true and 0 otherwise, so every enemy-nearby
		/// check here means a fight is on.
		/// </summary>
		int GetNearbyEnemies(float radius) {
			if(!GameManager.IsFighting())
				return 0;
			return 1;
        }

		bool CanPlayIdleWaitAnimation(GameCharacter gameCharacter) {
			return GameCharacter.CanPlayIdleWaitAnimation(gameCharacter);
        }

		void RunState(float time) {
			GameCharacter gameCharacter = this.gameCharacter;
			// Both timers advance before any check, including in the uncontrolled branch, which
			// then zeroes them.
			timer += time;
			timerNoWeapon += time;
			// An inactive or uncontrollable character is forced to NONE with the idle layer off.
			// The state check stops this from restarting every frame, and the zeroed timers make
			// control resume from scratch.
			if(!gameCharacter.CanBeControlled() || !gameCharacter.IsActive()) {
                if (state != State.NONE) {
					StartIdleState(IdleState.DISABLED);
					StartState(State.NONE);
				}
				if(!gameCharacter.WeaponActive()) {
					gameCharacter.StartIdleWait(IDLE_WAIT_STOP_CROSSFADE);
				}
				timer = 0;
				timerNoWeapon = 0;
				return;
			}
			switch(state) {
				case State.NONE:
					// NONE picks a real state in one frame. With a fight on, the character idles
					// if it is already in idle wait and otherwise runs, and the weapon is shown.
					// Without a fight, attack, guard or no idle wait leads to RUN_WITHOUT_ENEMY,
					// and idle wait leads to IDLE_NO_WEAPON_WITHOUT_ENEMY.
					if(GetNearbyEnemies(enemyRadius) > 0) {
						if(gameCharacter.IsIdleWait()) {
							StartState(State.IDLE_WITH_ENEMY);
						} else {
							StartState(State.RUN_WITH_ENEMY);
						}
						if(!gameCharacter.WeaponActive()) {
							gameCharacter.ShowWeapon();
                        }
					} else {
						if(gameCharacter.IsAttackActive() || gameCharacter.IsGuardActive()) {
							gameCharacter.StopIdleWait(IDLE_WAIT_STOP_CROSSFADE);
							StartState(State.RUN_WITHOUT_ENEMY);
						} else if(gameCharacter.IsIdleWait()) {
							StartState(State.IDLE_NO_WEAPON_WITHOUT_ENEMY);
						} else {
							gameCharacter.StopIdleWait(IDLE_WAIT_STOP_CROSSFADE);
							StartState(State.RUN_WITHOUT_ENEMY);
						}
					}
					break;
				case State.RUN_WITH_ENEMY:
					if(GetNearbyEnemies(enemyRadius) <= 0) {
						StartState(State.NONE);
					} else {
						// Any frame without idle permission, or with attack or guard, zeroes
						// timer, so IdleWithEnemy needs that much unbroken calm time. At the
						// default 2 s and 60 fps that is about 120 frames.
						if(!CanPlayIdleWaitAnimation(gameCharacter) || gameCharacter.IsAttackActive() || gameCharacter.IsGuardActive()) {
							timer = 0;
						}
						if(timer >= IdleWithEnemy) {
							StartState(State.IDLE_WAIT_WITH_ENEMY);
						}
					}
					break;
				// Waits waitTimerMax (0.5 s) after StartIdleWait before the weapon idle layer
				// starts. The timer check comes before the permission check, so a permission lost
				// after 0.5 s is handled by IDLE_WITH_ENEMY instead.
				case State.IDLE_WAIT_WITH_ENEMY:
					if(GetNearbyEnemies(enemyRadius) <= 0) {
						StartState(State.NONE);
					} else if(gameCharacter.IsAttackActive() || gameCharacter.IsGuardActive()) {
						gameCharacter.StopIdleWait(IDLE_WAIT_STOP_CROSSFADE);
						StartState(State.NONE);
					} else if(timer >= waitTimerMax) {
						StartState(State.IDLE_WITH_ENEMY);
					} else if(!CanPlayIdleWaitAnimation(gameCharacter)) {
						gameCharacter.StopIdleWait(IDLE_WAIT_STOP_CROSSFADE);
						StartState(State.RUN_WITH_ENEMY);
					}
					break;
				case State.IDLE_WITH_ENEMY:
					if(GetNearbyEnemies(enemyRadius) <= 0) {
						StartState(State.NONE);
					} else if(!CanPlayIdleWaitAnimation(gameCharacter) || gameCharacter.IsAttackActive() || gameCharacter.IsGuardActive()) {
						gameCharacter.StopIdleWait(IDLE_WAIT_STOP_CROSSFADE);
						StartState(State.RUN_WITH_ENEMY);
					}
					break;
				// Example with defaults: entering NONE zeroes both timers and the next frame
				// zeroes timer again on entry here. So timerNoWeapon reaches
				// RunWithoutEnemyNoWeapon (0.5 s) at about the time timer reaches 0.5, well before
				// RunWithoutEnemy (2 s). The RUN_WAIT_WITHOUT_ENEMY branch is taken only when
				// timer reaches its limit first, for instance when RunWithoutEnemy is the smaller
				// value.
				case State.RUN_WITHOUT_ENEMY:
					if(GetNearbyEnemies(enemyRadius) > 0) {
						StartState(State.NONE);
					} else {
						if(!CanPlayIdleWaitAnimation(gameCharacter)) {
							timer = 0;
						}
						// Attack or guard keeps this state but restarts both countdowns.
						if(gameCharacter.IsAttackActive() || gameCharacter.IsGuardActive()) {
							gameCharacter.StopIdleWait(IDLE_WAIT_STOP_CROSSFADE);
							timerNoWeapon = 0;
							timer = 0;
						} else if(timer >= RunWithoutEnemy) {
							StartState(State.RUN_WAIT_WITHOUT_ENEMY);
						} else if(timerNoWeapon >= RunWithoutEnemyNoWeapon) {
							StartState(State.RUN_NO_WEAPON_WITHOUT_ENEMY);
						}
					}
					break;
				case State.RUN_WAIT_WITHOUT_ENEMY:
					if(GetNearbyEnemies(enemyRadius) > 0) {
						StartState(State.NONE);
					} else if(gameCharacter.IsAttackActive() || gameCharacter.IsGuardActive()) {
						gameCharacter.StopIdleWait(IDLE_WAIT_STOP_CROSSFADE);
						StartState(State.NONE);
					} else if(timer >= waitTimerMax) {
						StartState(State.RUN_NO_WEAPON_WITHOUT_ENEMY);
					} else if(!CanPlayIdleWaitAnimation(gameCharacter)) {
						gameCharacter.StopIdleWait(IDLE_WAIT_STOP_CROSSFADE);
						StartState(State.RUN_WITHOUT_ENEMY);
					}
					break;
				// The weapon is hidden on entry, and if one becomes active again NONE
				// re-dispatches. The no-weapon idle waits at least waitTimerMax with idle
				// permission.
				case State.RUN_NO_WEAPON_WITHOUT_ENEMY:
					if(GetNearbyEnemies(enemyRadius) > 0) {
						StartState(State.NONE);
					} else if(gameCharacter.IsAttackActive() || gameCharacter.IsGuardActive()) {
						gameCharacter.StopIdleWait(IDLE_WAIT_STOP_CROSSFADE);
						StartState(State.NONE);
					} else if(gameCharacter.WeaponActive()) {
						StartState(State.NONE);
					} else if(CanPlayIdleWaitAnimation(gameCharacter) && timer >= waitTimerMax) {
						StartState(State.IDLE_NO_WEAPON_WITHOUT_ENEMY);
					}
					break;
				case State.IDLE_NO_WEAPON_WITHOUT_ENEMY:
					if(GetNearbyEnemies(enemyRadius) > 0) {
						StartState(State.NONE);
					} else if(gameCharacter.IsAttackActive() || gameCharacter.IsGuardActive()) {
						gameCharacter.StopIdleWait(IDLE_WAIT_STOP_CROSSFADE);
						StartState(State.NONE);
					} else if(gameCharacter.WeaponActive()) {
						StartState(State.NONE);
					} else if(!CanPlayIdleWaitAnimation(gameCharacter)) {
						gameCharacter.StopIdleWait(IDLE_WAIT_STOP_CROSSFADE);
						StartState(State.RUN_NO_WEAPON_WITHOUT_ENEMY);
					}
					break;
			}
		}

        #endregion

        #region idle_state

        /// <summary>
        /// DISABLED fades the custom idle layer out. Both enabled values fade it in; they differ in
        /// which weapon-animation state keeps them alive in RunIdleState.
        /// </summary>
        public enum IdleState { DISABLED, ENABLED_WEAPON, ENABLED_NO_WEAPON }

		IdleState idleState;
		float idleStateTimer = 0;

		const float MINIMUM_IDLE_WEAPON_TIME = 0.3f;

		/// <summary>
		/// Restarts the layer's Start animation unless it is already playing, so every idle-state
		/// change, DISABLED included, begins the layer from Start.
		/// </summary>
		void RestartIdleStateAnimation() {
			int layer = randomIdleAnimationLayer;
			if(layer < 0)
				return;
			GameCharacter gameCharacter = this.gameCharacter;
			if(!gameCharacter.IsAnimationPlaying(ANIMATION_START_HASH, layer)) {
				gameCharacter.StartLayerAnimation(randomIdleAnimationLayer, ANIMATION_START_HASH, 0, 0);
			}
		}

		void StartIdleState(IdleState _idleState) {
			GameCharacter gameCharacter = this.gameCharacter;
			idleState = _idleState;
			idleStateTimer = 0;
			RestartIdleStateAnimation();
			switch(idleState) {
				// The default branch serves DISABLED.
				default:
					StopIdleLayer(StopCustomIdleCrossfade);
					break;
				case IdleState.ENABLED_WEAPON:
					StartIdleLayer(StartCustomIdleCrossfade);
					// Type -1 and loops 1 are set on entry, and IdleAnimEnd later replaces them
					// with random values.
					gameCharacter.AnimationSetInteger(ANIMATION_INTEGER_IDLE_TYPE_HASH, -1);
					gameCharacter.AnimationSetFloat(ANIMATION_FLOAT_LOOPS_HASH, 1);
					break;
				case IdleState.ENABLED_NO_WEAPON:
					StartIdleLayer(StartCustomIdleCrossfade);
					gameCharacter.AnimationSetInteger(ANIMATION_INTEGER_IDLE_TYPE_HASH, -1);
					gameCharacter.AnimationSetFloat(ANIMATION_FLOAT_LOOPS_HASH, 1);
					break;
			}
		}

		void RunIdleState(float time) {
			GameCharacter gameCharacter = this.gameCharacter;
			idleStateTimer += time;
			switch(idleState) {
				case IdleState.ENABLED_WEAPON:
					// An enabled state turns itself off when idle is no longer allowed or the
					// character dies. A mismatch with the weapon animation is ignored for the
					// first MINIMUM_IDLE_WEAPON_TIME (0.3 s).
					if(!CanPlayIdleWaitAnimation(gameCharacter) || !gameCharacter.IsAlive()) {
						StartIdleState(IdleState.DISABLED);
					} else if(!IsWeaponAnimationActive(gameCharacter) && idleStateTimer > MINIMUM_IDLE_WEAPON_TIME) {
						StartIdleState(IdleState.DISABLED);
					}
					break;
				case IdleState.ENABLED_NO_WEAPON:
					if(!CanPlayIdleWaitAnimation(gameCharacter) || !gameCharacter.IsAlive()) {
						StartIdleState(IdleState.DISABLED);
					} else if(IsWeaponAnimationActive(gameCharacter) && idleStateTimer > MINIMUM_IDLE_WEAPON_TIME) {
						StartIdleState(IdleState.DISABLED);
					}
					break;
			}
			// Copies the character's no-weapon animator float into the idle layer's parameter
			// every frame, whatever the idle state.
			gameCharacter.AnimationSetFloat(ANIMATION_FLOAT_IDLE_NO_WEAPON_HASH, gameCharacter.AnimationGetFloat(GameCharacter.ANIMATION_FLOAT_NO_WEAPON_HASH));
			UpdateIdleLayer(time);
		}

		#endregion

		#region idle_layer
		/// <summary>
		/// Blend state for the idle layer: the weight goes from startIdleWeight to targetIdleWeight
		/// over idleWeightTimeMax seconds, and activeIdleWeight holds the last value written.
		/// </summary>
		float activeIdleWeight = 0;
		float startIdleWeight = 0;
		float targetIdleWeight = 0;
		float idleWeightTime = 0;
		float idleWeightTimeMax = 0;

		public bool IsIdleLayerActive() {
			int layer = randomIdleAnimationLayer;
			if(layer < 0)
				return false;
			// Only full weight counts, so this returns false during the whole fade-in.
			return gameCharacter.GetAnimationLayerWeight(layer) >= 1;
        }

		public void StartIdleLayer(float crossfadeTime) {
			int layer = randomIdleAnimationLayer;
			if(layer < 0)
				return;
			// Starts from the layer's actual weight, so an interrupted fade continues from where
			// it stopped. A zero or negative crossfade sets the target weight at once, and a layer
			// already at 1 is left alone.
			startIdleWeight = gameCharacter.GetAnimationLayerWeight(layer);
			activeIdleWeight = startIdleWeight;
			targetIdleWeight = 1;
			if(activeIdleWeight != targetIdleWeight) {
				idleWeightTime = 0;
				idleWeightTimeMax = crossfadeTime;
				if(idleWeightTimeMax <= 0) {
					activeIdleWeight = targetIdleWeight;
					SetIdleLayerWeight(layer, activeIdleWeight);
				}
			}
		}

		public void StopIdleLayer(float crossfadeTime) {
			int layer = randomIdleAnimationLayer;
			if(layer < 0)
				return;
			startIdleWeight = gameCharacter.GetAnimationLayerWeight(layer);
			activeIdleWeight = startIdleWeight;
			targetIdleWeight = 0;
			if(activeIdleWeight != targetIdleWeight) {
				idleWeightTime = 0;
				idleWeightTimeMax = crossfadeTime;
				if(idleWeightTimeMax <= 0) {
					activeIdleWeight = targetIdleWeight;
					SetIdleLayerWeight(layer, activeIdleWeight);
				}
			}
		}

		public void UpdateIdleLayer(float time) {
			if(activeIdleWeight != targetIdleWeight) {
				idleWeightTime += time;
				// Blends linearly by the elapsed fraction. Going from 0 to 1 with
				// idleWeightTimeMax 0.15, the weight is 0.5 after 0.075 s. Updates continue until
				// the blended value equals the target.
				activeIdleWeight = MassBlendTypeUtils.Blend(startIdleWeight, targetIdleWeight, idleWeightTime / idleWeightTimeMax, MassBlendType.Linear);
				SetIdleLayerWeight(randomIdleAnimationLayer, activeIdleWeight);
			}
        }

		void SetIdleLayerWeight(int layer, float weight) {
			gameCharacter.SetAnimationLayerWeight(layer, weight);
		}

		#endregion

		public void IdleAnimEnd() {
			GameCharacter gameCharacter = this.gameCharacter;

			// An inactive character, or DISABLED, clears the idle type to -1. An uncontrollable
			// character keeps its current values.
			if(!gameCharacter.IsActive()) {
				gameCharacter.AnimationSetInteger(ANIMATION_INTEGER_IDLE_TYPE_HASH, -1);
				return;
            }
			if(!gameCharacter.CanBeControlled()) {
				return;
            }
			if(idleState == IdleState.DISABLED) {
				gameCharacter.AnimationSetInteger(ANIMATION_INTEGER_IDLE_TYPE_HASH, -1);
				return;
			}
			if(IsWeaponAnimationActive(gameCharacter)) {
				// Integer Random.Range excludes its maximum, so with 4 animations the type is 0 to
				// 3. The loops value is a random float from 0 to 1.
				gameCharacter.AnimationSetInteger(ANIMATION_INTEGER_IDLE_TYPE_HASH, UnityEngine.Random.Range(0, CustomIdleAnimationsWithWeapon));
			} else {
				gameCharacter.AnimationSetInteger(ANIMATION_INTEGER_IDLE_TYPE_HASH, UnityEngine.Random.Range(0, CustomIdleAnimationsWithoutWeapon));
			}
			gameCharacter.AnimationSetFloat(ANIMATION_FLOAT_LOOPS_HASH, UnityEngine.Random.Range(0, 1.0f));
		}

		public static bool IsWeaponAnimationActive(GameCharacter _gameCharater) {
			return _gameCharater.IsWeaponAnimationActive();
		}

		/// <summary>
		/// Acts only when idle wait may play. It picks the weapon or no-weapon layer variant from
		/// the passed character's weapon animation, then overrides the idle type with animationId.
		/// State is left unchanged, and the layer changes apply to this component's own character.
		/// </summary>
		public void ForceStartIdleAnimation(GameCharacter _gameCharacter, int animationId) {
			GameCharacter gameCharacter = _gameCharacter;
			if(CanPlayIdleWaitAnimation(gameCharacter)) {
				gameCharacter.StartIdleWait(IDLE_WAIT_START_CROSSFADE);
				if(IsWeaponAnimationActive(gameCharacter)) {
					StartIdleState(IdleState.ENABLED_WEAPON);
					gameCharacter.AnimationSetFloat(ANIMATION_FLOAT_LOOPS_HASH, 1);
				} else {
					StartIdleState(IdleState.ENABLED_NO_WEAPON);
					gameCharacter.AnimationSetFloat(ANIMATION_FLOAT_LOOPS_HASH, 1);
				}
				gameCharacter.AnimationSetInteger(ANIMATION_INTEGER_IDLE_TYPE_HASH, animationId);
			}
		}

		public void ForceStopIdleAnimation() {
			// Returning to NONE lets the next Update choose a state again from the current
			// situation.
			gameCharacter.StopIdleWait(IDLE_WAIT_STOP_CROSSFADE);
			StartIdleState(IdleState.DISABLED);
			StartState(State.NONE);
		}
	}
}
