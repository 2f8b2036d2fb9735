/*
 * Drives a timed bomb hazard guarded by a shield through a state machine. It waits, then counts
 * its bomb timer while the shield is up (Anticipation) or down (Vulnerable, Hitted). It explodes
 * into Attacking when the timer passes bombTimerMax, or goes to Dying when damage takes HP to
 * zero. ShieldEnabled and ShieldDisabled switch between the shielded and open states, and only the
 * open states let hits change the state. Each frame DoUpdate runs RunState, which advances the
 * timer and turns the elapsed fraction into animator floats through two curves.
 * SynchronizeStartState applies each state's effects on collider, shield, animation layers,
 * cutscenes and HUD.
 */
using SolvaVo;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
public class BombWithShield : Hazard, IHudTargetable
{

	#region Serializable

	/// <summary>
	/// maksymalny czas bomby: po niej wybucha; nie wybucha jak mniej lub równe 0
	/// </summary>
	[Tooltip("Maksymalny czas bomby: po niej wybucha; nie wybucha jak mniej lub równe 0")]
	public float bombTimerMax;

	/// <summary>
	/// Z nim koliduje
	/// </summary>
	[Tooltip("Z nim koliduje")]
	public Collider BodyCollider;

	/// <summary>
	/// Animator Shield with bomb
	/// </summary>
	[Tooltip("Animator Shield with bomb")]
	public Animator animator;

	/// <summary>
	/// Cutscenka na starcie bomby np. aby ustawić jako global target
	/// </summary>
	[Tooltip("Cutscenka na starcie bomby np. aby ustawić jako global target")]
	public CutsceneBase waitingCutscene;

	/// <summary>
	/// Cutscenka odpalona jak bomba wybucha po upływie czasu
	/// </summary>
	[Tooltip("Cutscenka odpalona jak bomba wybucha po upływie czasu")]
	public CutsceneBase attackingCutscene;
	/// <summary>
	/// Cutscenka odpalona jak bomba zostaje zniszczona przez gracza
	/// </summary>
	[Tooltip("Cutscenka odpalona jak bomba zostaje zniszczona przez gracza")]
	public CutsceneBase dyingCutscene;

	/// <summary>
	/// Shield paired with the bomb. The state switch tolerates it being unset, but EnableHud,
	/// DisableHud and AddHudTargetable use it directly, so it must be assigned before the bomb
	/// leaves Waiting.
	/// </summary>
	public BombShield bombShield;

	/// <summary>
	/// Layer names that InitAnimator resolves into the layer index fields below.
	/// </summary>
	public const string ANIMATION_BASE_LAYER_NAME = "Base Layer";
	public const string ANIMATION_ROTATION_LAYER_NAME = "Rotation";
	public const string ANIMATION_HIT_LAYER_NAME = "Hit";

	public const string ANIMATION_FLOAT_ANIMATION_SPEED = "AnimationSpeed";
	public const string ANIMATION_FLOAT_BREAKING = "Breaking";
	public const string ANIMATION_NEW_STATE = "New State";
	public const string ANIMATION_RUN = "Run";
	public const string ANIMATION_DEATH = "Death";
	public const string ANIMATION_ROTATION = "Rotation";
	public const string ANIMATION_HIT = "Hit";

	/// <summary>
	/// Parameter and state hashes are computed once when the class loads, so animator calls pass
	/// ints instead of names.
	/// </summary>
	public static readonly int ANIMATION_FLOAT_ANIMATION_SPEED_HASH = GameCharacter.GetAnimatorParameterHash( "AnimationSpeed"); 
	public static readonly int ANIMATION_FLOAT_BREAKING_HASH = GameCharacter.GetAnimatorParameterHash( "Breaking"); 

	public static readonly int ANIMATION_NEW_STATE_HASH = GameCharacter.GetAnimatorAnimationNameHash( "New State");
	public static readonly int ANIMATION_RUN_HASH = GameCharacter.GetAnimatorAnimationNameHash( "Run");
	public static readonly int ANIMATION_DEATH_HASH = GameCharacter.GetAnimatorAnimationNameHash( "Death");
	public static readonly int ANIMATION_ROTATION_HASH = GameCharacter.GetAnimatorAnimationNameHash( "Rotation");
	public static readonly int ANIMATION_HIT_HASH = GameCharacter.GetAnimatorAnimationNameHash( "Hit");

	/// <summary>
	/// Layer indices filled in by InitAnimator. They stay -1 until then, and also stay -1 when
	/// there is no animator or the layer name is unknown to it.
	/// </summary>
	[HideInInspector]
	public int ANIMATION_BASE_LAYER = -1; 
	[HideInInspector]
	public int ANIMATION_ROTATION_LAYER = -1; 
	[HideInInspector]
	public int ANIMATION_HIT_LAYER = -1; 

	/// <summary>
	/// Set after the first lookup so the layers are resolved once per instance, although
	/// ResetHazard can run many times.
	/// </summary>
	private bool animatorInitialized;

	/// <summary>
	/// Both curves are sampled at bombTimer / bombTimerMax; for example, a timer of 3 with a
	/// maximum of 10 evaluates them at 0.3.
	/// </summary>
	[Tooltip("animation speed zależne od bomb time: 0: start czasu, 1: koniec czasu")]
	[SerializeField]
	private AnimationCurve animationSpeedForBombTime; 
	[Tooltip("breaking zależne od bomb time: 0: start czasu, 1: koniec czasu")]
	[SerializeField]
	private AnimationCurve breakingForBombTime; 

	public WeaponHitbox WeaponHitBox;
	#endregion
	#region Temporary Local

	/// <summary>
	/// Grows only in Anticipation, Vulnerable and Hitted, is zeroed on Waiting, and is the only
	/// value this class adds to network serialization.
	/// </summary>
	protected float bombTimer; // czas bomby

	#endregion
	#region Dynamic_Hud
	/// <summary>
	/// Makes EnableHud and DisableHud run once per switch, so the Hud registration and the health
	/// callbacks are never added or removed twice.
	/// </summary>
	private bool hudEnabled;
	/// <summary>
	/// Prefab huda dla shielda
	/// </summary>
	[Tooltip("Prefab huda dla shielda")]
	[SerializeField]
	private GameObject hudPrefab;

	/// <summary>
	/// Config dynamicznego huda dla shielda
	/// </summary>
	[Tooltip("Config dynamicznego huda dla shielda")]
	[SerializeField]
	private DynamicHudConfig dynamicHudConfig;

	/// <summary>
	/// Settings passed to Hud.CreateDynamicHudElement in AddHudTargetable to attach an extra HUD
	/// element to the bomb's transform.
	/// </summary>
	[System.Serializable]
	public class DynamicHudConfig
	{
		public GameObject prefabGameObject;
		public int layer;
		public int priority;
		public int offsetId;
		public Vector3 offsetPosition;
	}

	#endregion

	/// <summary>
	/// Nazwa wyświetlana podczas mówienia
	/// </summary>
	[Tooltip("Nazwa wyświetlana podczas mówienia")]
	public MassTextId talkName;
	#region Initializers
	public float BombTimer()
	{
		return bombTimer;
	}

	private void EnableBodyCollider()
	{
		if (BodyCollider)
		{
			BodyCollider.enabled = true;
		}
	}

	private void DisableBodyCollider()
	{
		if (BodyCollider)
		{
			BodyCollider.enabled = false;
		}
	}

	/// <summary>
	/// Closing the bomb is allowed only from the open states; in Waiting, Attacking, Dying or Dead
	/// a returning shield changes nothing.
	/// </summary>
	public void ShieldEnabled()
	{
		if (state == State.Vulnerable || state == State.Hitted)
		{
			StartState( State.Anticipation);
		}
	}

	/// <summary>
	/// Only Anticipation reopens, so a call during Hitted or any later state is ignored.
	/// </summary>
	public void ShieldDisabled()
	{
		if (state == State.Anticipation)
		{
			StartState( State.Vulnerable);
		}
	}

	/// <summary>
	/// The order matters: the base reset and HUD removal come first, and the layer indices must be
	/// resolved before SynchronizeStartState(Waiting) starts animations on those layers.
	/// </summary>
	protected override void ResetHazard()
	{
		// RESET PARAMETERS
		base.ResetHazard();
		DisableHud();

		// INITIALIZE
		InitAnimator();
		SetWeaponHitboxOwner();

		// SYNCHRONIZE START
		SynchronizeStartState( State.Waiting);
	}

	#endregion

	protected override void DoUpdate( float _time)
	{
		base.DoUpdate( _time);

		RunState( _time);
	}

	/// <summary>
	/// Returns the animator's layer index for the name, not a hash, or -1 without an animator.
	/// </summary>
	public int GetAnimatorLayerHash( string name)
	{
		if (animator == null)
		{
			return -1;
		}
		return animator.GetLayerIndex( name);
	}

	private void InitAnimator()
	{
        if (animatorInitialized == true)
		{
			return;
		}

		ANIMATION_BASE_LAYER = GetAnimatorLayerHash( ANIMATION_BASE_LAYER_NAME);
		ANIMATION_ROTATION_LAYER = GetAnimatorLayerHash( ANIMATION_ROTATION_LAYER_NAME);
		ANIMATION_HIT_LAYER = GetAnimatorLayerHash( ANIMATION_HIT_LAYER_NAME);

		animatorInitialized = true;
	}

	/// <summary>
	/// A positive duration cross-fades into the state, while zero or less jumps to it with Play.
	/// normalizedTime is where playback starts. Without an animator the call does nothing.
	/// </summary>
	public void StartLayerAnimation( int _layer, int animationNameHash, float CrossfadeDuration, float normalizedTime)
	{
		if (CrossfadeDuration > 0)
		{
			if (animator != null)
			{
				animator.CrossFade( animationNameHash, CrossfadeDuration, _layer, normalizedTime);
			}
		}
		else
		{
			if (animator != null)
			{
				animator.Play( animationNameHash, _layer, normalizedTime);
			}
		}
	}

	public void AnimationSetFloat( int nameHash, float value)
	{
		if (animator != null)
		{
			animator.SetFloat( nameHash, value);
		}
	}

	public float AnimationGetFloat( int nameHash)
	{
		if (animator != null)
		{
			return animator.GetFloat( nameHash);
		}
		return 0;
	}

	/// <summary>
	/// Cache of the last value sent. The -1 start value forces the first send, and Waiting resets
	/// it so the curve value is sent again on each restart.
	/// </summary>
	private float previousAnimationSpeed = -1;

	public void SetAnimationSpeed( float animationSpeed)
	{
		if (previousAnimationSpeed != animationSpeed)
		{
			previousAnimationSpeed = animationSpeed;
			AnimationSetFloat( ANIMATION_FLOAT_ANIMATION_SPEED_HASH, animationSpeed);
		}
	}

	private float GetAnimationSpeed()
	{
		return AnimationGetFloat( ANIMATION_FLOAT_ANIMATION_SPEED_HASH);
	}

	private float previousBreaking = -1;
	public void SetBreaking( float breaking)
	{
		if (previousBreaking != breaking)
		{
			previousBreaking = breaking;
			AnimationSetFloat( ANIMATION_FLOAT_BREAKING_HASH, breaking);
		}
	}

	private float GetBreaking()
	{
		return AnimationGetFloat( ANIMATION_FLOAT_BREAKING_HASH);
	}

	/// <summary>
	/// The fraction of bomb time used. For example, bombTimerMax 20 and bombTimer 5 evaluate the
	/// curve at 0.25.
	/// </summary>
	public float GetAnimationSpeedTarget()
	{
		return animationSpeedForBombTime.Evaluate( bombTimer / bombTimerMax);
	}

	public float GetBreakingTarget()
	{
		return breakingForBombTime.Evaluate( bombTimer / bombTimerMax);
	}

	/// <summary>
	/// Sets state and stateTimer directly, then applies that state's side effects. RunState also
	/// calls it to enter Dead.
	/// </summary>
	public override void SynchronizeStartState( State state)
	{
		this.state = state;
		this.stateTimer = 0;

		switch (this.state)
		{
			// Waiting restores the start: all cutscenes stopped, curve caches cleared, shield up,
			// timer zeroed, body collider off, all three layers snapped to their first frame, then
			// the waiting cutscene starts.
			case State.Waiting:
				DisableHud();
				CutsceneBase.StopCutscene( waitingCutscene);
				CutsceneBase.StopCutscene( attackingCutscene);
				CutsceneBase.StopCutscene( dyingCutscene);
				previousAnimationSpeed = -1;
				previousBreaking = -1;
				SetAnimationSpeed( GetAnimationSpeedTarget());
				SetBreaking( GetBreakingTarget());
				bombShield?.EnableShield();
				bombTimer = 0;
				DisableBodyCollider();
				StartLayerAnimation( ANIMATION_BASE_LAYER, ANIMATION_RUN_HASH, 0, 0);
				StartLayerAnimation( ANIMATION_ROTATION_LAYER, ANIMATION_ROTATION_HASH, 0, 0);
				StartLayerAnimation( ANIMATION_HIT_LAYER, ANIMATION_NEW_STATE_HASH, 0, 0);
				CutsceneBase.StartCutscene(waitingCutscene, gameObject);
				break;
			// The shield is up and the body collider is off, so the bomb cannot be hit while its
			// timer still runs in RunState.
			case State.Anticipation:
				EnableHud();
				DisableBodyCollider();
				bombShield?.EnableShield();
				break;
			// The shield is down and the body collider is on, which opens the bomb to hits.
			case State.Vulnerable:
				EnableHud();
				bombShield?.DisableShield();
				EnableBodyCollider();
				break;
			// Plays a short hit reaction with a 0.05 s blend on the hit layer, while staying open
			// to further hits.
			case State.Hitted:
				EnableHud();
				StartLayerAnimation( ANIMATION_HIT_LAYER, ANIMATION_HIT_HASH, 0.05f, 0);
				bombShield?.DisableShield();
				EnableBodyCollider();
				break;
			// The explosion cutscene starts; RunState waits for it to finish before moving to
			// Dead.
			case State.Attacking:
				EnableHud();
				DisableBodyCollider();
				bombShield?.DisableShield();
				CutsceneBase.StartCutscene(attackingCutscene, gameObject);
				break;
			// The death clip blends in on the base layer while the other two layers return to
			// their empty state.
			case State.Dying:
				EnableHud();
				StartLayerAnimation( ANIMATION_BASE_LAYER, ANIMATION_DEATH_HASH, 0.01f, 0);
				StartLayerAnimation( ANIMATION_ROTATION_LAYER, ANIMATION_NEW_STATE_HASH, 0.01f, 0);
				StartLayerAnimation( ANIMATION_HIT_LAYER, ANIMATION_NEW_STATE_HASH, 0.01f, 0);
				DisableBodyCollider();
				bombShield?.DisableShield();
				CutsceneBase.StartCutscene(dyingCutscene, gameObject);
				break;
			case State.Dead:
				DestroyGameObject( false);
				break;
		}
	}

	/// <summary>
	/// Uaktualnia zmienne związane z czasem dla stanu ograniczonego timerem
	/// </summary>
	protected override void RunState( float time)
	{
		// stateTimer counts time in the current state; of the states handled here, only Hitted
		// reads it.
		stateTimer += time;

		switch (state)
		{
			// The timer does not advance in Waiting, so the bomb cannot explode before it has been
			// started.
			case State.Waiting:
				SetAnimationSpeed( GetAnimationSpeedTarget());
				SetBreaking( GetBreakingTarget());
				break;
			case State.Anticipation:
				bombTimer += time;
				SetAnimationSpeed( GetAnimationSpeedTarget());
				SetBreaking( GetBreakingTarget());
				// The check is strict and needs a positive maximum. With bombTimerMax at 0 or
				// below the bomb never explodes from time; with a maximum of 10 it fires on the
				// first frame past 10.
				if (bombTimer > bombTimerMax && bombTimerMax > 0)
				{
					StartState( State.Attacking);
				}
				break;
			case State.Vulnerable:
				bombTimer += time;
				SetAnimationSpeed( GetAnimationSpeedTarget());
				SetBreaking( GetBreakingTarget());
				if (bombTimer > bombTimerMax && bombTimerMax > 0)
				{
					StartState( State.Attacking);
				}
				break;
			case State.Hitted:
				bombTimer += time;
				SetAnimationSpeed( GetAnimationSpeedTarget());
				SetBreaking( GetBreakingTarget());
				// Explosion has priority over recovery; otherwise, after more than 0.1 s in
				// Hitted, the bomb returns to Vulnerable.
				if (bombTimer > bombTimerMax && bombTimerMax > 0)
				{
					StartState( State.Attacking);
				}
				else if (stateTimer > 0.1f)
				{
					StartState( State.Vulnerable);
				}
				break;
			case State.Attacking:
				// Both end states go straight to Dead through SynchronizeStartState once their
				// cutscene ends.
				if (CutsceneBase.IsCutsceneFinished(attackingCutscene))
				{
					 SynchronizeStartState( State.Dead);
				}
				break;
			case State.Dying:
				if (CutsceneBase.IsCutsceneFinished(dyingCutscene))
				{
					SynchronizeStartState( State.Dead);
				}
				break;
			case State.Dead:
				break;
		}
	}

	#region Hurt
	public override bool IsActive()
	{
		// Waiting, Dying and Dead count as inactive; other states defer to the base class.
		if (state == State.Dying || state == State.Dead || state == State.Waiting)
		{
			return false;
		}
		return base.IsActive();
	}

	private bool CanBeHitted()
	{
		if (state == State.Vulnerable || state == State.Hitted)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Hits can start only in the open states, and the base class can still refuse them.
	/// </summary>
	public override bool CanStartHit( WeaponHitbox LastDamageHitbox)
	{
		if (!CanBeHitted())
		{
			return false;
		}
		return base.CanStartHit( LastDamageHitbox);
	}

	public override void AddDamage( WeaponHitbox LastDamageHitbox)
	{
		// Wylicznie damage
		float damage = BuffComponent.GetHealthDamage( this, LastDamageHitbox);

		// HP drops whenever damage is positive, even in a shielded state, but the state changes
		// only while the bomb is open. For example, HP 30 with damage 40 gives -10, which leads to
		// Dying.
		if (damage > 0 && HP > 0)
		{
			SetHpDamage( HP - damage);

			if (CanBeHitted())
			{
				if (HP <= 0)
				{
					StartState( State.Dying, true);
				}
				else
				{
					StartState( State.Hitted, true);
				}
			}
        }
		 
		// The hit is reported every time, even with zero damage, using local synchronization when
		// offline.
		FreeBladesNetworkPlayer.WeaponHitboxOwnerEventHitTarget( IsOffline() ? SynchronizationType.LOCAL : SynchronizationType.STANDARD, this, damage, LastDamageHitbox);
    }

	#endregion

	#region Attack
	/// <summary>
	/// Ustawia WeaponHitBox.Owner na cel siebie
	/// </summary>
	public override void SetWeaponHitboxOwner()
	{
		// Links the hitbox back to this bomb and sets its direction to positive by default.
		if (WeaponHitBox)
		{
			WeaponHitBox.Owner  = this;
			WeaponHitBox.PositiveDir = true;
		}
	}
	public override void EnablePlayerComboStateHit()
	{
	}

	public override void SynchronizeEnablePlayerComboStateHit()
	{
	}

	#endregion



	/// <summary>
	/// The bomb has no attack timing, so this always reports 0.
	/// </summary>
	public override float GetAttackTimerFromAttackStart()
	{
		return 0;
	}

	/// <summary>
	/// Zdarzenie trafienia broni w trakcie ataku
	/// </summary>
	public override void EventHitTarget( IWeaponHitboxOwner Target, float damage)
	{
		// Hands the hit to EventHitTargetWithShield with this bomb's hitbox, then cleans that
		// hitbox through HitAllTargets.
		EventHitTargetWithShield( Target, damage, WeaponHitBox);
		HitAllTargets();
	}

	public override void EventGuardHitTarget( IWeaponHitboxOwner Target, float guardDamage)
	{
		// The direction follows the world z axis. For example, a target at z 5 and the bomb at z 2
		// give 3, so PositiveDir becomes true.
		Vector3 dirToTarget = Target.GetPosition() - GetPosition();
		WeaponHitBox.PositiveDir = dirToTarget.z > 0;

        HitAllTargets();
	}

	public void ResetWeaponHitBox()
	{
        WeaponHitBox.Clean();
	}

	private void HitAllTargets()
	{
		ResetWeaponHitBox();
	}

	/// <summary>
	/// Pierwsze trafienie 
	/// </summary>
	protected void OnFirstHitAction()
	{
	}


	/// <summary>
	/// Both toggles also call Clean on the hitbox after switching it.
	/// </summary>
	protected void EnableWeaponHitBox()
	{
		if (WeaponHitBox != null)
		{
			WeaponHitBox.enabled = true;
			WeaponHitBox.Clean();
		}
	}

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

	/// <summary>
	/// Disabling or destroying the bomb undoes the registration made by EnableHud.
	/// </summary>
	protected override void DoOnDisable()
	{
		base.DoOnDisable();
		DisableHud();
	}

	protected override void DoOnDestroy()
	{
		base.DoOnDestroy();
		DisableHud();
	}

	#region Dynamic_Hud

    /// <summary>
    /// Registers with the Hud and subscribes two health callbacks: one for the bomb's HP and one
    /// for the shield's.
    /// </summary>
    public void EnableHud()
	{
		if (hudEnabled)
		{
			return;
		}
		hudEnabled = true;
		Hud.ActionAddHudTargetable( this);

		RegisterActionSetHealth( BombWithShieldSetHealth);
		bombShield.RegisterActionSetHealth( BombShieldSetHealth);
	}

	public void DisableHud()
	{
		if (hudEnabled == false)
		{
			return;
		}
		hudEnabled = false;
		Hud.ActionRemoveHudTargetable( this);

        UnregisterActionSetHealth( BombWithShieldSetHealth);
        bombShield.UnregisterActionSetHealth( BombShieldSetHealth);
	}

	#endregion

	#region Hud

	/// <summary>
	/// Forwards HP changes to the main HUD by change type; a Reset also passes MaxHP. Nothing
	/// happens until a HUD exists.
	/// </summary>
	private void BombWithShieldSetHealth( float health, HpChangeTypes HpChangeType)
	{
		if (currentHud)
		{
			switch (HpChangeType)
			{
				case HpChangeTypes.Reset:
					currentHud.SetHpReset( health, MaxHP);
					break;
				case HpChangeTypes.Standard:
					currentHud.SetHpStandard( health);
					break;
				case HpChangeTypes.Transfer:
					currentHud.SetHpTransfer( health);
					break;
			}
		}
	}

    private void BombShieldSetHealth( float health, HpChangeTypes HpChangeType)
    {
        if (currentHud)
        {
            switch (HpChangeType)
            {
                case HpChangeTypes.Reset:
					// A shield Reset is shown only while the shield is active; Standard and
					// Transfer changes are always forwarded.
					if (bombShield.IsActive())
					{
                    	currentHud.SetShieldHpReset( health, bombShield.MaxHP);
					}
                    break;
                case HpChangeTypes.Standard:
                    currentHud.SetShieldHpStandard( health);
                    break;
                case HpChangeTypes.Transfer:
                    currentHud.SetShieldHpTransfer( health);
                    break;
            }
        }
    }

	/// <summary>
	/// Zwraca nazwę imienia do rozmowy
	/// </summary>
	/// <returns></returns>
	public string GetName()
	{
		// Init runs before every read of the text.
		talkName.Init();
		return talkName.Text();
	}

	/// <summary>
	/// Tworzy HUD napisowy
	/// </summary>
	private BombWithShieldMainHud _CreateHud( Hud hud, BombWithShield targetable, int id)
	{
		// Jesli istnieje element w arrayu markerow to ustaw parenta na ten element
		if (hud.BossMainHydsRectTransform != null && hudPrefab != null && id < hud.BossMainHydsRectTransform.Length)
		{
			// A HUD is built only when the Hud has a slot for the id. With an empty slot array,
			// slot 0 yields null, currentHud stays unset, and the health callbacks skip their
			// updates.
			GameObject newMarker = (GameObject)GameObject.Instantiate( hudPrefab, hud.BossMainHydsRectTransform[id]);
			BombWithShieldMainHud createdHud = newMarker.GetComponent<BombWithShieldMainHud>();
			createdHud.SetHudTargetable( targetable);
			createdHud.SetName( GetName());
			MassUtils.SetActive( newMarker, true);
			
			return createdHud;
		}
		return null;
	}

	/// <summary>
	/// Usuwa HUD
	/// </summary>
	private void _RemoveHud()
	{
		if ( currentHud != null)
		{
			Destroy( currentHud.gameObject);
			currentHud = null;
		}
	}

	#endregion

	#region IHudTargetable
    /// <summary>
    /// Set by AddHudTargetable and cleared by _RemoveHud; while it is null, the health callbacks do
    /// nothing.
    /// </summary>
    private BombWithShieldMainHud currentHud;

    public void AddHudTargetable( Hud hud)
	{
		// Builds the main HUD in slot 0 and a dynamic element on this object, then pushes Reset
		// values for both health bars so they start from the current numbers.
		currentHud = _CreateHud( hud, this, 0);

        DynamicHudElement gameObjectHud = Hud.CreateDynamicHudElement( gameObject.transform, dynamicHudConfig.prefabGameObject, dynamicHudConfig.offsetPosition, dynamicHudConfig.layer, dynamicHudConfig.priority, dynamicHudConfig.offsetId);

		if (gameObjectHud != null)
		{
			gameObjectHud.GetComponent<BombWithShieldHud>()?.SetBombWithShield( this);
		}

		BombWithShieldSetHealth( HP, HpChangeTypes.Reset);
        BombShieldSetHealth( bombShield.HP, HpChangeTypes.Reset);
	}

	public void RemoveHudTargetable( Hud hud)
	{
		_RemoveHud();
	}

	private System.Action actionRemoveCurrentHudTargetable_;

	public void ActionRemoveCurrentHudTargetable()
	{
		if (actionRemoveCurrentHudTargetable_ != null)
		{
			actionRemoveCurrentHudTargetable_();
		}
	}

	public void RegisterActionRemoveCurrentHudTargetable( System.Action _event)
	{
		// Removing before adding keeps a handler registered at most once, however often it is
		// registered.
		actionRemoveCurrentHudTargetable_ -= _event;
		actionRemoveCurrentHudTargetable_ += _event;
	}

	public void UnregisterActionRemoveCurrentHudTargetable( System.Action _event)
	{
		actionRemoveCurrentHudTargetable_ -= _event;
	}
	#endregion


	public override bool IsEnemyCounted()
	{
		// Counted only as an enemy that is active (so not Waiting, Dying or Dead) and alive.
		return Faction() == GameCharacter.PlayerMood.Enemy && IsActive() && IsAlive();
	}

	public override void OnChildSerializeAllHazard( Mirror.NetworkWriter writer)
	{
		// The write order must match OnChildDeserializeAllHazard.
		writer.WriteSingle( bombTimer);
    }

	public override void OnChildDeserializeAllHazard( Mirror.NetworkReader reader)
    {
    	bombTimer = reader.ReadSingle();
    }
}
}
