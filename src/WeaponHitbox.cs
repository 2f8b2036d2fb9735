/*
 * Carries the values of the current melee swing or projectile hit and remembers what that hit has
 * struck. Show, ShowIgnored and the projectile Show copy an attack's damage, knockdown, push,
 * stagger, parry window and stopframe values into public fields. They then enable the hit collider
 * and, when CutDamage is positive, the cut collider. AddToHited records struck objects, and the
 * stopframe, FX and SFX queries let the Owner and those targets adjust the defaults. Recorded hits
 * persist across shows until Clean disables the colliders and clears them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SolvaVo.FreeBlades;
using static AttacksConfig;
using SolvaVo;
using SolvaVo.Collections;

public class WeaponHitbox : MonoBehaviour
{
    #region Public Variables
    //some primary variables
    public Collider HitBox;
    /// <summary>
    /// Set lazily by SetHitBoxSize from HitBox. It stays null when HitBox is not a BoxCollider.
    /// </summary>
    BoxCollider HitBoxCollider;
    /// <summary>
    /// Enabled on each show only when CutDamage is above zero; Clean disables it.
    /// </summary>
    public BoxCollider CutBox;

    [NonSerialized]
    [Tooltip( "Id HitBoxa którego się użyło na ustawienie rozmiarów" )]
    public int HitBoxId = 0;

    [System.NonSerialized]
    public bool ForceDestroyEnviro;
    [System.NonSerialized]
    public bool UserStopframe;



    /// <summary>
    /// Stamp taken from HitCounter on each Show, so consecutive shows of any hitboxes get different
    /// numbers. ShowIgnored keeps the previous stamp.
    /// </summary>
    [System.NonSerialized]
    public int HitCount;

    /// <summary>
    /// Static, so one count is shared by every WeaponHitbox and rises by one per Show of any
    /// instance.
    /// </summary>
    [System.NonSerialized]
    public static int HitCounter;

    [System.NonSerialized]
    public float Damage; //obrażenia w %

    /// <summary>
    /// Total from GetFullDamage of the hit or projectile. It drives ShowGuardFx, and Clean zeroes
    /// it.
    /// </summary>
    [System.NonSerialized]
    float FullDamage = 0;

    [System.NonSerialized]
    public float KnockDown; //knockdown w %

    [System.NonSerialized]
    public float KnockDownAir; //knockdown in the air


    ////////stagger
    [System.NonSerialized]
    public float Stagger;


    [System.NonSerialized]
    public StaggerTypes StaggerType;

    [System.NonSerialized]
    public float CutDamage; //dmg of destruction

    [System.NonSerialized]
    public float Push_MaxSpeed; //when you attack, your speed will be limited to this value (with slow time that will work better!) 


    [System.NonSerialized]
    public float Push; //wpychanie
    [System.NonSerialized]
    public float Push_Knockdown; //wpychanie na knockdown

    [System.NonSerialized]
    public float PushUp; //w góre
    [System.NonSerialized]
    public float PushUp_Knockdown; //w góre na knockdown

    [System.NonSerialized]
    public float PushAir; //w powietrzu
    [System.NonSerialized]
    public float PushUpAir; //w powietrzu w górę
    [System.NonSerialized]
    public float PushAir_Knockdown; //w powietrzu na knockdown
    [System.NonSerialized]
    public float PushUpAir_Knockdown; //w powietrzu w górę na knockdown
    [System.NonSerialized]
    public float PushUpAir_Knockdown_Coop; //w powietrzu w górę na knockdown 2P


    [System.NonSerialized]
    public bool Knockdown_Launch;
    [System.NonSerialized]
    public bool Knockdown_Twirl;
    [System.NonSerialized]
    public float KnockdownStayTime;



    //////////////////
    ///Okna sparowania
    [System.NonSerialized]
    public float ParryWindow_Open; //Czas w sekundach, które otwierają niektóre gracze i przy uderzeniu go przeciwnicy
    /// <summary>
    /// Both parry window values are offsets in seconds from previousShowGameTime. ShowIgnored can
    /// rebase them, which may leave Open negative.
    /// </summary>
    [System.NonSerialized]
    public float ParryWindow_Close; //Czas w sekundach, które otwierają niektóre gracze i przy uderzeniu go przeciwnicy

    [System.NonSerialized]
    public float HitTime; //czas uderzenia


    //blok
    [System.NonSerialized]
    public float GuardDmg;

    ///////
    //STOPFRAME
    [System.NonSerialized]
    public float StopFrame; //ostatni stopframe

    [System.NonSerialized]
    public float StopFrameWait; //czas czekania

    [System.NonSerialized]
    public float KnockdownStopFrame; //ostatni stopframe

    [System.NonSerialized]
    public float KnockdownStopFrameWait; //czas czekania






    [System.NonSerialized]
    public bool IgnorePhysics;//in attack hit data

    //-------------
    //KIEROWANIE ATAKU
    public Vector2 HitDirection = Vector2.zero;
    //-------------


    [System.NonSerialized]
    public bool PositiveDir;

    [System.NonSerialized]
    public bool HitEnemy;
    [System.NonSerialized]
    public bool HitAlly;

    /// <summary>
    /// ShowFxHit calls this once and then blocks further calls until Show or Clean resets
    /// FxInitialised.
    /// </summary>
    public Action FirstHitedAction;

    #endregion

    #region PublicFields
	[System.NonSerialized]
	public int HitSFXid_woosh;
	[System.NonSerialized]
    public bool IgnoreGuard;
    [System.NonSerialized]
    public bool SphericalAttack;

    [System.NonSerialized]
    public bool InvertAttack;
    #endregion

    #region PrivateFields
    /// <summary>
    /// Struck objects of the current swing. The set drops duplicates, so repeated contacts with one
    /// object count once.
    /// </summary>
    private HashSet<GameObject> HitedObjects = new HashSet<GameObject>();
    

	


    protected FXManager.FxTypes guardHitFxType_ = FXManager.FxTypes.Hit;
    protected FXManager.FxTypes guardBreakFxType_ = FXManager.FxTypes.Hit;
    
    protected FXManager.FxTypes parryStandardFxType_ = FXManager.FxTypes.Hit;
    
    protected FXManager.FxTypes parryFinisherFxType_ = FXManager.FxTypes.Hit;
    
    /// <summary>
    /// Set after FirstHitedAction runs. It is reset by the melee Show and by Clean, but not by
    /// ShowIgnored or the projectile Show.
    /// </summary>
    private bool FxInitialised = false;

    [System.NonSerialized]
    public bool FXshowed = false;

    public int HitFxBloodId;
    protected FXManager.FxTypes hitFxType_;

    /// <summary>
    /// Buff set of the current attack. Its cache is reset on every show, and Clean sets it to null.
    /// </summary>
    public BuffElementArray BuffArray;

    /// <summary>
    /// Game time of the last melee Show or ShowIgnored, used as the base for the parry window
    /// offsets; the projectile Show leaves it unchanged.
    /// </summary>
    private float previousShowGameTime;
    #endregion

    #region PublicProperties
	public FXManager.FxTypes HitFxType
    {
        get{ return hitFxType_; }
        set{ hitFxType_ = value; }
    }
    public FXManager.FxTypes GuardHitFxType
    {
        get { return guardHitFxType_; }
        set { guardHitFxType_ = value; }
    }
    public FXManager.FxTypes GuardBreakFxType
    {
        get { return guardBreakFxType_; }
        set { guardBreakFxType_ = value; }
    }
    public FXManager.FxTypes ParryStandardFxType
    {
        get { return parryStandardFxType_; }
        set { parryStandardFxType_ = value; }
    }
    public FXManager.FxTypes ParryFinisherFxType
    {
        get { return parryFinisherFxType_; }
        set { parryFinisherFxType_ = value; }
    }




    /// <summary>
    /// Returns the first struck object that Unity still reports as alive, skipping destroyed ones,
    /// or null when none is left. HashSet enumeration order is not defined.
    /// </summary>
    public GameObject GetClosestGameobject()
    {
        foreach( var o in HitedObjects )
        {
            if( o )
                return o;
        }
        return null;
    }


    #endregion

    #region PublicPropertiesImplicit

    //determinuje do kogo żyma należy
    public IWeaponHitboxOwner Owner { get; set; }
    #endregion

    


    #region PublicMethods

    /// <summary>
    /// Returns false when the attack has no buff set; otherwise returns what the buffs give for the
    /// parameter, starting from false.
    /// </summary>
    public bool BuffAttackHasBoolParameter(int boolParameter)
    {
        if ( BuffArray != null )
        {
            return BuffArray.ModifyBoolParameter( Owner, boolParameter, false );
        }
        return false;
    }
    

    /// <summary>
    /// Starts a melee swing at gameTime. It stamps a new HitCount, clears the FX flags, stores the
    /// parry window, copies the rest through SetHitData and swaps in the first-hit callback. It
    /// does not clear HitedObjects; only Clean does.
    /// </summary>
    public void Show(float gameTime, Hit HitData, System.Action OnFirstHitAction = null)
    {
        // The static counter is raised first, so HitCount holds this show's own number.
        HitCounter++;
        HitCount = HitCounter;
        this.FXshowed = false;
        this.FxInitialised = false;
        // Base time for the parry window offsets that a later ShowIgnored compares against.
        this.previousShowGameTime = gameTime;
        
        this.ParryWindow_Open = HitData.ParryWindow_Open;
        this.ParryWindow_Close = HitData.ParryWindow_Close;

        SetHitData( HitData );

        
        this.FirstHitedAction = OnFirstHitAction;
    }




    
    /// <summary>
    /// Re-shows the swing without a new HitCount or FX reset, merging the parry window with the
    /// previous one when the two touch.
    /// </summary>
    public void ShowIgnored(float gameTime, Hit HitData, System.Action OnFirstHitAction = null)
    {
        // Both windows are converted to absolute game times before they are compared.
        float previousOpen = previousShowGameTime + this.ParryWindow_Open;
        float previousClose = previousShowGameTime + this.ParryWindow_Close;
        float nextOpen = gameTime + HitData.ParryWindow_Open;
        float nextClose = gameTime + HitData.ParryWindow_Close;
        // Overlap example: a previous show at 10 with 0.2/0.5 spans 10.2 to 10.5, and the next
        // show at 10.3 with 0.1/0.4 spans 10.4 to 10.7. Since 10.5 >= 10.4, Open becomes 10.2 -
        // 10.3 = -0.1 and Close becomes 10.5 - 10.3 = 0.2, taking the earlier open and the earlier
        // close.
        if (previousClose >= nextOpen)
        {
            this.ParryWindow_Open = Mathf.Min( previousOpen, nextOpen ) - gameTime;
            this.ParryWindow_Close = Mathf.Min( previousClose, nextClose ) - gameTime;
        }
        else
        {
            // The windows are apart, so the new hit's window is used as is.
            this.ParryWindow_Open = HitData.ParryWindow_Open;
            this.ParryWindow_Close = HitData.ParryWindow_Close;
        }
        this.previousShowGameTime = gameTime;

        SetHitData( HitData );


        this.FirstHitedAction = OnFirstHitAction;
    }
    
    /// <summary>
    /// Only a BoxCollider HitBox has its size changed; other collider types keep theirs.
    /// </summary>
    public void SetHitBoxSize(int HitBoxId, Vector3 hitBoxSize)
    {
        this.HitBoxId = HitBoxId;
        if (HitBox == null)
        {
            return;
        }
        if (HitBoxCollider == null)
        {
            // A failed cast leaves the field null, and the cast is retried on the next call.
            HitBoxCollider = HitBox as BoxCollider;
        }
        if (HitBoxCollider != null)
        {
            HitBoxCollider.size = hitBoxSize;
        }
    }

    /// <summary>
    /// Shared by both melee show paths. It plays the woosh sound, installs the buff set, copies the
    /// hit values and enables the colliders.
    /// </summary>
    void SetHitData( Hit HitData )
    {
        // The woosh sound plays on every melee show, ShowIgnored included.
        SFXManager.PlaySfx(SFXManager.SfxType.Woosh, HitData.HitSFXid_woosh, base.transform, 0);


        this.BuffArray = HitData.BuffArray;
        // The cache reset comes before the buff-based flags below are read.
        if ( this.BuffArray != null )
        {
            this.BuffArray.ResetCache();
        }
        


        this.Damage = HitData.Damage;
        this.FullDamage = Hit.GetFullDamage(HitData);
        this.KnockDown = HitData.KnockDown;
        this.KnockDownAir = HitData.KnockDownAir;
        this.Stagger = HitData.Stagger;
        this.StaggerType = HitData.StaggerType;
        this.CutDamage = HitData.CutDamage;
        this.Push_MaxSpeed = HitData.Push_MaxSpeed;
        this.Push = HitData.Push;
        this.Push_Knockdown = HitData.Push_Knockdown;
        this.PushUp = HitData.PushUp;
        this.PushUp_Knockdown = HitData.PushUp_Knockdown;
        this.PushAir = HitData.PushAir;
        this.PushUpAir = HitData.PushUpAir;
        this.PushAir_Knockdown = HitData.PushAir_Knockdown;
        this.PushUpAir_Knockdown = HitData.PushUpAir_Knockdown;
        this.PushUpAir_Knockdown_Coop = HitData.PushUpAir_Knockdown_Coop;
        this.HitTime = HitData.HitTime;
        this.HitEnemy = HitData.HitEnemy;
        this.HitAlly = HitData.HitAlly;
        this.ForceDestroyEnviro = HitData.ForceDestroyEnviro;
        this.GuardDmg = HitData.GuardDmg;
        this.Knockdown_Launch = HitData.Knockdown_Launch;
        this.Knockdown_Twirl = HitData.Knockdown_Twirl;
        this.KnockdownStayTime = HitData.KnockdownStayTime;
        // These three flags are derived from the hit and the current Owner rather than copied.
        this.IgnoreGuard = HitData.BuffAttackHitIgnoreGuard( this.Owner );
        this.SphericalAttack = HitData.BuffAttackHitSphericalAttack( this.Owner );
        this.InvertAttack = HitData.BuffAttackHitInvertAttack( this.Owner );
        this.StopFrame = HitData.HitStopframe.OpponentStop;
        this.StopFrameWait = HitData.HitStopframe.OpponentStopCooldown;
        this.KnockdownStopFrame = HitData.HitStopframe.OpponentKnockdownStop;
        this.KnockdownStopFrameWait = HitData.HitStopframe.OpponentKnockdownStopCooldown;
		this.IgnorePhysics = HitData.HitStopframe.OnlyAnim;
        this.HitFxBloodId = HitData.HitBloodFXid;
        this.HitDirection = HitData.HitDirection;
        this.HitEffectKey = HitData.EffectKey;
        this.SlashMaxDistance = HitData.SlashMaxDistance;

        
        // Colliders are enabled only after all hit values are copied.
        if (HitBox) HitBox.enabled = true;
        // The cut collider is live only for attacks that deal destruction damage.
        if (CutBox) CutBox.enabled = (CutDamage > 0);
    }


    #endregion
    
    #region ProjectileMethods

    /// <summary>
    /// Projectile counterpart of Show. It stamps a new HitCount and copies the projectile config,
    /// but keeps the FX flags, the first-hit callback and previousShowGameTime as they were.
    /// </summary>
    public void Show(AttacksConfig.Projectile _projectileConfig, float _HitTime)
    {
		SFXManager.PlaySfx(SFXManager.SfxType.Woosh, _projectileConfig.HitSFXid_woosh, base.transform, 0);
        HitCounter++;
        HitCount = HitCounter;
        
        this.BuffArray = _projectileConfig.BuffArray;
        if ( this.BuffArray != null )
        {
            this.BuffArray.ResetCache();
        }


        this.Damage = _projectileConfig.Damage;
        this.FullDamage = AttacksConfig.Projectile.GetFullDamage(_projectileConfig);
        this.KnockDown = _projectileConfig.KnockDown;
        this.KnockDownAir = _projectileConfig.KnockDownAir;
        this.Stagger = _projectileConfig.Stagger;
        this.StaggerType = _projectileConfig.StaggerType;
        this.CutDamage = _projectileConfig.CutDamage;
        this.Push_MaxSpeed = _projectileConfig.Push_MaxSpeed;
        this.Push = _projectileConfig.Push;
        this.Push_Knockdown = _projectileConfig.Push_Knockdown;
        this.PushUp = _projectileConfig.PushUp;
        this.PushUp_Knockdown = _projectileConfig.PushUp_Knockdown;
        this.PushAir = _projectileConfig.PushAir;
        this.PushUpAir = _projectileConfig.PushUpAir;
        this.PushAir_Knockdown = _projectileConfig.PushAir_Knockdown;
        this.PushUpAir_Knockdown = _projectileConfig.PushUpAir_Knockdown;
        this.PushUpAir_Knockdown_Coop = _projectileConfig.PushUpAir_Knockdown;
        this.ParryWindow_Open = _projectileConfig.ParryWindow_Open;
        this.ParryWindow_Close = _projectileConfig.ParryWindow_Close;
        // Projectiles carry no hit time or slash distance, so both are zeroed.
        this.HitTime = 0;
        this.HitEnemy = _projectileConfig.HitEnemy;
        this.HitAlly = _projectileConfig.HitAlly;
        this.ForceDestroyEnviro = _projectileConfig.ForceDestroyEnviro;
        this.GuardDmg = _projectileConfig.GuardDmg;
        this.Knockdown_Launch = _projectileConfig.Knockdown_Launch;
        this.Knockdown_Twirl = _projectileConfig.Knockdown_Twirl;
        this.KnockdownStayTime = _projectileConfig.KnockdownStayTime;
        this.StopFrame = _projectileConfig.HitStopframe.OpponentStop;
        this.StopFrameWait = _projectileConfig.HitStopframe.OpponentStopCooldown;
        this.KnockdownStopFrame = _projectileConfig.HitStopframe.OpponentKnockdownStop;
        this.KnockdownStopFrameWait = _projectileConfig.HitStopframe.OpponentKnockdownStopCooldown;
		this.IgnorePhysics = _projectileConfig.HitStopframe.OnlyAnim;
        this.IgnoreGuard = _projectileConfig.BuffAttackHitIgnoreGuard( this.Owner );
        this.SphericalAttack = _projectileConfig.BuffAttackHitSphericalAttack( this.Owner );
        this.InvertAttack = _projectileConfig.BuffAttackHitInvertAttack( this.Owner );
        this.HitFxBloodId = _projectileConfig.HitBloodFXid;
        this.HitDirection = _projectileConfig.HitDirection;
        this.HitEffectKey = _projectileConfig.EffectKey;
        this.SlashMaxDistance = 0;

        
        if (HitBox) HitBox.enabled = true;
        if (CutBox) CutBox.enabled = (CutDamage > 0);
	}







    /// <summary>
    /// True when the attack deals any damage, knockdown or guard damage; otherwise GuardFX,
    /// ParryFX, GuardSFX and ParrySFX return -1.
    /// </summary>
    private bool ShowGuardFx
    {
        get { return (FullDamage > 0 || KnockDown > 0 || GuardDmg > 0); }
    }
    



    /// <summary>
    /// Struck objects that carry an IWeaponHitTarget component. Stopframe and effect lookups use
    /// this set, and Clean clears it together with HitedObjects.
    /// </summary>
    HashSet<IWeaponHitTarget> HittedTargets = new HashSet<IWeaponHitTarget>();
    public void Enable()
    {
	}

    public void Disable()
    {

    }

    /// <summary>
    /// True when the object was recorded by AddToHited since the last Clean.
    /// </summary>
    public bool WasHited(GameObject HitedObject)
    {
        return HitedObjects.Contains(HitedObject);
    }

    public bool AnyHitted()
    {
        return HitedObjects.Count > 0;
    }
    /// <summary>
    /// Picks the largest stopframe after each target's buffs adjust it, and takes the multiplier
    /// from that same target; ties go to the later target. Example: a stopframe of 0.1 turned into
    /// 0.15 by A and 0.12 by B gives 0.15 with A's multiplier.
    /// </summary>
    public void GetAttackHitStopframeMultiply(float stopframe, float stopframeMultiply, out float outStopframe, out float outStopframeMultiply)
    {
        outStopframe = 0;
        outStopframeMultiply = 0;
        bool any = false;
		foreach (var c in this.HittedTargets)
		{
            if( c == null ) continue;
            any = true;
            float tempWeaponHitOpponentStop = c.buffComponent.ModifyFloatParameter(BuffElement.PARAMETER_FLOAT_ATTACK_HIT_STOPFRAME_TIME_MULTIPLIER, stopframe, c, c);
            if (outStopframe <= tempWeaponHitOpponentStop)
            {
                outStopframe = tempWeaponHitOpponentStop;
                outStopframeMultiply = c.buffComponent.ModifyFloatParameter(BuffElement.PARAMETER_FLOAT_ATTACK_HIT_STOPFRAME_MULTIPLIER, stopframeMultiply, c, c);
            }
            
        }
        // With no usable target, the base stopframe passes through and the multiplier is 0.
        if (any == false)
        {
            outStopframe = stopframe;
            outStopframeMultiply = 0;
        }
    }
    /// <summary>
    /// Records a struck object. The set ignores duplicates, but Owner.EnablePlayerComboStateHit is
    /// still called every time, so Owner has to be set.
    /// </summary>
    public void AddToHited(GameObject HitedObject)
    {
        HitedObjects.Add(HitedObject);
        // Objects without an IWeaponHitTarget are recorded only in HitedObjects.
        IWeaponHitTarget target = HitedObject.GetComponent<IWeaponHitTarget>();
        if(target != null)
            HittedTargets.Add(target);

        Owner.EnablePlayerComboStateHit();
	}

    /// <summary>
    /// Runs the first-hit callback on the first call after a reset, provided FXshowed is false and
    /// a callback exists.
    /// </summary>
    public void ShowFxHit(GameObject HitedObject)
    {
        if ( !FXshowed && !FxInitialised && FirstHitedAction != null )
        {
            FirstHitedAction();
            FxInitialised = true;
		}
	}
    #endregion

    #region Private Methods

    /// <summary>
    /// Ends the swing: disables both colliders, forgets every struck object and target, and drops
    /// the callback and buff set. It also zeroes the damage and FX flags; knockdown, push and the
    /// other copied values are left as they were.
    /// </summary>
    public void Clean() //zeruje uderzenie
    {
        if (HitBox) HitBox.enabled = false;
        if ( CutBox ) CutBox.enabled = false;
        if (HitedObjects == null)
        {
            HitedObjects = new HashSet<GameObject>();
        }
        else
        {
            HitedObjects.Clear();
        }
        HittedTargets.Clear();
        this.FirstHitedAction = null;
        Damage = 0;
		FullDamage = 0;
		UserStopframe = false;
        FXshowed = false;
        FxInitialised = false;
        BuffArray = null;
    }
    #endregion

    /// <summary>
    /// Key into the FXManager hit-effect settings used by every FX and SFX lookup below; it is
    /// copied from the attack on each show.
    /// </summary>
    [HideInInspector] public string HitEffectKey;
    /// <summary>
    /// Copied from melee hits; projectiles set it to 0.
    /// </summary>
    [System.NonSerialized]
    public float SlashMaxDistance;

    /// <summary>
    /// Starts from the standard slash effect for HitEffectKey with a chance of 0. The Owner and
    /// then every struck target may adjust both through ref, and the id left after the last call is
    /// returned. The lookups below follow the same pattern.
    /// </summary>
    public int SlashFX()
    {
        int SlashFx = SingletonDestroyable<FXManager>.Instance.StandardHitEffect.GetSetting( HitEffectKey ).SlashFx.ID;
        int SlashFxChance = 0;
        Owner.GetHitEffect_SlashFX( HitEffectKey, ref SlashFxChance, ref SlashFx );
        foreach ( var target in HittedTargets )
        {
            target.GetHitEffect_SlashFX( HitEffectKey, ref SlashFxChance, ref SlashFx );
        }
        return SlashFx;
    }
    /// <summary>
    /// Same adjustment chain as SlashFX, over the Owner and all struck targets, for the hit effect.
    /// </summary>
    public int HitFX( IWeaponHitTarget target )
    {
        int HitFx = SingletonDestroyable<FXManager>.Instance.StandardHitEffect.GetSetting( HitEffectKey ).HitFx.ID;
        int HitFxChance = 0;
        Owner.GetHitEffect_HitFX( HitEffectKey, ref HitFxChance, ref HitFx );
        foreach ( var t in HittedTargets )
        {
            t.GetHitEffect_HitFX( HitEffectKey, ref HitFxChance, ref HitFx );
        }
        return HitFx;
    }
    /// <summary>
    /// Guard effect, adjusted only by the Owner and the given target; -1 comes back when
    /// ShowGuardFx is false.
    /// </summary>
    public int GuardFX( IWeaponHitTarget target )
    {
        if ( !ShowGuardFx ) return -1;
        int GuardFx = SingletonDestroyable<FXManager>.Instance.StandardHitEffect.GetSetting( HitEffectKey ).GuardFx.ID;
        int GuardFxChance = 0;
        Owner.GetHitEffect_GuardFX( HitEffectKey, ref GuardFxChance, ref GuardFx );
        target.GetHitEffect_GuardFX( HitEffectKey, ref GuardFxChance, ref GuardFx );
        return GuardFx;
    }
    /// <summary>
    /// Parry effect, with the same -1 rule and Owner-then-target order as GuardFX.
    /// </summary>
    public int ParryFX( IWeaponHitTarget target )
    {
        if ( !ShowGuardFx ) return -1;
        int ParryFx = SingletonDestroyable<FXManager>.Instance.StandardHitEffect.GetSetting( HitEffectKey ).ParryFx.ID;
        int ParryFxChance = 0;
        Owner.GetHitEffect_ParryFX( HitEffectKey, ref ParryFxChance, ref ParryFx );
        target.GetHitEffect_ParryFX( HitEffectKey, ref ParryFxChance, ref ParryFx );
        return ParryFx;
    }
    /// <summary>
    /// Slash sound, chained over the Owner and all struck targets like SlashFX.
    /// </summary>
    public int SlashSFX()
    {
        int SlashSfx = SingletonDestroyable<FXManager>.Instance.StandardHitEffect.GetSetting( HitEffectKey ).SlashSfx.ID;
        int SlashSfxChance = 0;
        Owner.GetHitEffect_SlashSFX( HitEffectKey, ref SlashSfxChance, ref SlashSfx );
        foreach ( var target in HittedTargets )
        {
            target.GetHitEffect_SlashSFX( HitEffectKey, ref SlashSfxChance, ref SlashSfx );
        }
        return SlashSfx;
    }
    /// <summary>
    /// Hit sound, chained over the Owner and every struck target.
    /// </summary>
    public int HitSFX( IWeaponHitTarget target )
    {
        int HitSfx = SingletonDestroyable<FXManager>.Instance.StandardHitEffect.GetSetting( HitEffectKey ).HitSfx.ID;
        int HitSfxChance = 0;
        Owner.GetHitEffect_HitSFX( HitEffectKey, ref HitSfxChance, ref HitSfx );
        foreach ( var t in HittedTargets )
        {
            t.GetHitEffect_HitSFX( HitEffectKey, ref HitSfxChance, ref HitSfx );
        }
        return HitSfx;
    }
    /// <summary>
    /// Guard sound: -1 without damage, knockdown or guard damage; otherwise the Owner and then the
    /// given target adjust the default.
    /// </summary>
    public int GuardSFX( IWeaponHitTarget target )
    {
        if ( !ShowGuardFx ) return -1;
        int GuardSfx = SingletonDestroyable<FXManager>.Instance.StandardHitEffect.GetSetting( HitEffectKey ).GuardSfx.ID;
        int GuardSfxChance = 0;
        Owner.GetHitEffect_GuardSFX( HitEffectKey, ref GuardSfxChance, ref GuardSfx );
        target.GetHitEffect_GuardSFX( HitEffectKey, ref GuardSfxChance, ref GuardSfx );
        return GuardSfx;
    }
    /// <summary>
    /// Parry sound, resolved like GuardSFX.
    /// </summary>
    public int ParrySFX( IWeaponHitTarget target )
    {
        if ( !ShowGuardFx ) return -1;
        int ParrySfx = SingletonDestroyable<FXManager>.Instance.StandardHitEffect.GetSetting( HitEffectKey ).ParrySfx.ID;
        int ParrySfxChance = 0;
        Owner.GetHitEffect_ParrySFX( HitEffectKey, ref ParrySfxChance, ref ParrySfx );
        target.GetHitEffect_ParrySFX( HitEffectKey, ref ParrySfxChance, ref ParrySfx );
        return ParrySfx;
    }
}
