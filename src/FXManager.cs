/*
 * Manages pooled particle effects as a singleton: on first start it instantiates a set number of
 * copies of each configured particle prefab as its own children, parks them below the origin, and
 * hands them out through static Play methods that pick an idle copy or, if allowed, the copy
 * closest to finishing. During generation a shared list makes configured entries that use the same
 * particle asset share one pool. Each frame it also emits blood from bone-attached sources
 * registered by AddBloodInstanceStatic until they expire or lose their bone. Buff and collectable
 * effects are looked up by enum and either forwarded to the buff target or spawned through the
 * preload system. Initialize has to have run before any Play call, because the pools are only
 * filled by Generate.
 */
#pragma warning disable CS0618
using SolvaVo.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Rendering;
using System;
using LANSALIX;
using SolvaVo.FreeBlades;
using Object = UnityEngine.Object;

public class FXManager : SingletonDestroyable<FXManager>
{
    /// <summary>
    /// Indexed by the integer value of FxTypes in PlayParticle, so the groups must be ordered
    /// Blood, Hit, Destructible.
    /// </summary>
    public ParticleGroup[] ParticleGroups;
    /// <summary>
    /// Bone-attached blood emitters; the array index is the id passed to AddBloodInstanceStatic and
    /// RemoveBloodInstance.
    /// </summary>
    public PieceBlood[] PieceBloods;
    /// <summary>
    /// Indexed by the integer value of BloodStainTypes, so entries must follow Standard, Essence,
    /// Poison, Demon order.
    /// </summary>
    [HideInInspector] public ParticleType[] BloodStains;
    /// <summary>
    /// Indexed by the ground material type in PlayGroundParticle; each group gets its Particles
    /// table built in Generate.
    /// </summary>
    public GroundFxGroup[] GroundParticlesGroups;
    /// <summary>
    /// PlayAttackHitFx reads this list with a one-based id, so entry 0 answers id 1.
    /// </summary>
    public List<ParticleType> AttackHitFX;
    public BloodSettings Blood;
    public ParticleType ParryWindowIndicator;
    public ParticleType IgnoreGuardIndicator;
    public List<ParticleType> LightFX;
    /// <summary>
    /// Created empty in _Initialize; AssingLightVolume points every live renderer in it at the
    /// scene's light probe proxy volume.
    /// </summary>
    [HideInInspector] public List<ParticleSystemRenderer> PartsForLightVolume;

    public ParticleType[] EyeTrails;
    public ParticleType[] Switch;

    /// <summary>
    /// Matches the 29 values of GroundFxTypes (0 to 28) and sets the first dimension of every
    /// GroundFxGroup.Particles table.
    /// </summary>
    public static int GroundFxTypesLength = 29;

    /// <summary>
    /// Starting capacity of each PieceBlood.Instances list.
    /// </summary>
    public const int PIECE_BLOOD_INSTANCE_INIT_SIZE = 16;

    /// <summary>
    /// Static, so the guard is shared by every FXManager object and only the first one that is the
    /// singleton Instance generates pools.
    /// </summary>
    private static bool initialized = false;

    public override void Awake()
    {
        base.Awake();
    }

    void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Can be called from outside before Start; the static flag makes repeated calls, including the
    /// one from Start, do nothing after the first success.
    /// </summary>
    public static void Initialize()
    {
        if (!initialized)
        {
            Instance?._Initialize();
        }
    }

    void _Initialize()
    {
        // Checking Instance == this keeps a duplicate manager from generating a second set of
        // pools.
        if (!initialized && Instance == this)
        {
            initialized = true;
            SkinCut.InitLayers();
            PartsForLightVolume = new List<ParticleSystemRenderer>();

            // Pooled copies are parented to this transform, so placing it at the origin makes a
            // child's local position equal its world position, for example the parking spot 100
            // units below the origin.
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;

            // Generate must come after PartsForLightVolume is created, because it ends with
            // AssingLightVolume reading that list.
            Generate();
            // SetCustomPrefabs is registered as a callback so the collectable configs run their
            // network generation when the network manager calls it.
            Mirror.BasicNetworkManager.RegisterSetCustomPrefabs(SetCustomPrefabs);
        }
    }

    void SetCustomPrefabs()
    {
        NetworkGenerateBuffParticles();
    }

    void OnDisable()
    {
        // Resets the global shader value so no camera shake strength is left set while the manager
        // is disabled.
        Shader.SetGlobalFloat("CameraShakePower", 0f);
    }

    #region BLOOD PIECES

    /// <summary>
    /// Registry of already pooled ParticleTypes, used by GenerateAvaiableParts to share one pool
    /// among entries with the same ParticleData; Generate sets it to null once all pools are built.
    /// </summary>
    private List<ParticleType> AllGeneratedParticleTypes = new List<ParticleType>();

    /// <summary>
    /// Registers a blood source that follows the bone with the given local offset; Owner is kept
    /// only so RemoveBloodInstance can find the entry later.
    /// </summary>
    public static void AddBloodInstanceStatic(int id, Transform bone, Vector3 LocalPosition, Quaternion LocalRotation, float Size, Transform owner)
    {
        Instance.PieceBloods[id].Instances.Add(new PieceBloodInstance(bone, LocalPosition, LocalRotation, Size, owner));
    }

    /// <summary>
    /// Converts a skinned vertex given in bind space to bone-local offsets: bone.localToWorldMatrix
    /// times the bind matrix maps the vertex and its forward direction to world space, and the
    /// inverse bone transform then brings them back into bone space, so the emitter follows the
    /// bone as it animates.
    /// </summary>
    public static void AddBloodInstanceStatic(int id, Transform owner, Transform bone, Matrix4x4 BoneBind, Vector3 VertexPos, Quaternion VertexRotation, float Size)
    {
        var Matrix = bone.localToWorldMatrix * BoneBind;
        var WorldPosition = Matrix.MultiplyPoint3x4(VertexPos);
        var WorldRotation = Matrix.MultiplyVector(VertexRotation * Vector3.forward);
        AddBloodInstanceStatic(id, bone, bone.InverseTransformPoint(WorldPosition), Quaternion.LookRotation(bone.InverseTransformDirection(WorldRotation)), Size, owner);
    }

    /// <summary>
    /// Removes only the first instance of this PieceBlood owned by Parent, then returns; other
    /// instances with the same owner stay registered.
    /// </summary>
    public static void RemoveBloodInstance(int id, Transform Parent)
    {
        int InstanceCount = Instance.PieceBloods[id].Instances.Count;
        for (int i = 0; i < InstanceCount; i++)
        {
            if (Instance.PieceBloods[id].Instances[i].Owner == Parent)
            {
                Instance.PieceBloods[id].Instances.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Scratch values shared by all calls of PlayAvaiableParticleId; that method resets them at its
    /// start, so they carry nothing between calls.
    /// </summary>
    static float SmallestDuration = 100000;
    static int SmallestParticle = 0;
    static float TimeLeft = 0;

    void Update()
    {
        UpdateBloodPieces();
    }

    /// <summary>
    /// One EmitParams value reused for every emission; position and velocity are overwritten before
    /// each Emit.
    /// </summary>
    ParticleSystem.EmitParams NewParams;
    /// <summary>
    /// The local named Instance here is a PieceBloodInstance, not the singleton. Each instance
    /// accumulates elapsed time in Lerp and fractional particle counts in Rate; whole counts are
    /// emitted and subtracted, so the remainder carries into the next frame.
    /// </summary>
    void UpdateBloodPieces()
    {
        foreach (var Blood in PieceBloods)
        {
            int InstanceCount = Blood.Instances.Count;
            for (int i = 0; i < InstanceCount; i++)
            {
                var Instance = Blood.Instances[i];

                Instance.Lerp += Time.deltaTime;
                // Connect tests false once the bone's object is destroyed; removing at i and
                // stepping i back keeps the next entry from being skipped.
                if (!Instance.Connect || Instance.Lerp >= Blood.Length)
                {
                    Blood.Instances.RemoveAt(i);
                    i--;
                    InstanceCount--;
                    if (InstanceCount == 0) break;
                    continue;
                }

                // Per-second rate is chosen by the squared size scaled by 10, which Mathf.Lerp
                // clamps to 0..1: with RateMin 10, RateMax 50 and Size 0.05, t is 0.25 and the
                // rate is 20 per second; any Size of 0.1 or more gives RateMax.
                Instance.Rate += Time.deltaTime * Mathf.Lerp(Blood.RateMin, Blood.RateMax, Mathf.Pow(Instance.Size * 10, 2));
                if (Instance.Rate >= 1)
                {
                    // The shared particle system is switched on lazily at the first emission and
                    // cleared so nothing stale shows when it appears.
                    if (!Blood.Part.gameObject.activeSelf)
                    {
                        Blood.Part.gameObject.SetActive(true);
                        Blood.Part.Clear();
                    }
                    var Rotation = Instance.Connect.rotation * Instance.Offset_LocalRotation;

                    // Speed is drawn once per instance per frame between the start speed's
                    // constant bounds, so every particle emitted below in this frame shares one
                    // velocity along the offset rotation.
                    NewParams.velocity = Rotation * Vector3.forward * Mathf.Lerp(Blood.Part.main.startSpeed.constantMin, Blood.Part.main.startSpeed.constantMax, UnityEngine.Random.Range(0f, 1f));
                    var Position = Instance.Connect.TransformPoint(Instance.Offset_LocalPosition);
                    int Emits = Mathf.FloorToInt(Instance.Rate);
                    // Free slots left in the particle system; when Emits exceeds them, the count
                    // is capped and the accumulated Rate is reset before the subtraction below, so
                    // the overflow is not carried over.
                    int MaxEmits = Blood.Part.main.maxParticles - Blood.Part.particleCount;
                    if (Emits > MaxEmits) 
                    {
                        Emits = MaxEmits;
                        Instance.Rate = 0;
                    }
                    for (int k = 0; k < Emits; k++)
                    { 
                        // Scatters each particle within a disc of radius Size, lying in the plane
                        // given by the emitter rotation.
                        Vector3 PosOffset = Rotation * UnityEngine.Random.insideUnitCircle * Instance.Size;
                        NewParams.position = Position + PosOffset;

                        Blood.Part.Emit(NewParams, 1);
                    }

                    Instance.Rate -= Emits;
                }
            }
        }
    }

    #endregion

    #region Particles

    /// <summary>
    /// BloodTypeNames and BloodGroups are set up in the inspector; BloodGroupsGenerated is built
    /// from BloodGroups in Generate and is what PlayBloodParticle reads.
    /// </summary>
    [Serializable] public class BloodSettings
    {
        public string[] BloodTypeNames;
        public FxManagerParticleBlood[] BloodGroups;
        [HideInInspector] public ParticleGroup[] BloodGroupsGenerated;
    }

    public enum BloodStainTypes
    {
        Standard = 0,
        Essence = 1,
        Poison = 2,
        Demon = 3
    }

    [Serializable] public class ParticleGroup
    {
        public string Name;
        public ParticleType[] Particles;
    }

    /// <summary>
    /// Runtime pool for one particle asset: AvaiableParts holds the instantiated copies and, for
    /// world particles only, AvaiablePartsTimes holds the frame number each copy was last started.
    /// </summary>
    [Serializable] public class ParticleType
    {
        public FXManagerParticle ParticleData;
        [HideInInspector] public bool AllowForcedUse;
        [HideInInspector] public bool IsWorld;
        [HideInInspector] public bool isGore;
        [HideInInspector] public bool AllowRotation;
        [HideInInspector] public bool AllowParentRotation;
        [HideInInspector] public bool MoveWithPivot;
        public FX.ParticleData[] AvaiableParts;
        [HideInInspector] public int[] AvaiablePartsTimes;
        [HideInInspector] public SFXManager.SfxFxType SfxType;
        [HideInInspector] public int SfxId;
        /// <summary>
        /// Copies the behaviour flags and sound pairing from the asset; AvaiableParts stays null
        /// until GenerateAvaiableParts fills it.
        /// </summary>
        public ParticleType(FXManagerParticle NewParticle)
        {
            ParticleData = NewParticle;
            AllowForcedUse = NewParticle.AllowForcedUse;
            IsWorld = NewParticle.IsWorld;
            isGore = NewParticle.isGore;
            AllowRotation = NewParticle.AllowRotation;
            AllowParentRotation = NewParticle.AllowParentRotation;
            MoveWithPivot = NewParticle.MoveWithPivot;
            SfxType = NewParticle.PlayWithSfx_Type;
            SfxId = NewParticle.PlayWithSfx_Id;
        }

        /// <summary>
        /// Leaves every field at its default, including a null ParticleData, which
        /// GenerateAvaiableParts treats as nothing to pool.
        /// </summary>
        public ParticleType()
        {
        }
    }

    /// <summary>
    /// One shared particle system per blood kind; all its PieceBloodInstance sources emit into
    /// Part, and Length is how many seconds each source lives.
    /// </summary>
    [Serializable] public class PieceBlood
    {
        public FXManagerParticle ParticleData;
        [HideInInspector] public ParticleSystem Part;
        public float Length;
        public float RateMin;
        public float RateMax;
        [HideInInspector] public List<PieceBloodInstance> Instances = new List<PieceBloodInstance>(PIECE_BLOOD_INSTANCE_INIT_SIZE);
    }

    /// <summary>
    /// Lerp counts seconds since creation and Rate holds fractional particles still owed; Connect
    /// is the bone followed and Owner identifies the source for removal.
    /// </summary>
    [Serializable] public class PieceBloodInstance
    {
        public float Lerp;
        public float Rate;
        public Transform Connect;
        public Vector3 Offset_LocalPosition;
        public Quaternion Offset_LocalRotation;
        public float Size;
        public Transform Owner;
        public PieceBloodInstance(Transform _Connect, Vector3 _Offset_LocalPosition, Quaternion _Offset_LocalRotation, float _Size, Transform _Owner)
        {
            Connect = _Connect;
            Offset_LocalPosition = _Offset_LocalPosition;
            Offset_LocalRotation = _Offset_LocalRotation;
            Lerp = 0;
            Rate = 0;
            this.Size = _Size;
            this.Owner = _Owner;
        }
    }

    #region BUFFS

    [Serializable]
    public class BuffFxParticles
    {
        public FXManagerParticle ParticleAsset;
        [NonSerialized] public ParticleType ParticleType;
        [Tooltip("ID z pivotu postaci która go odpala. Dla błędnej wartości zostanie użyty BuffPivot.")] public int PivotId;
        [Tooltip("Czy ilość emisii ma być zależne od ilości posiadania danego buffa.")] public bool IsCounter;
        [NonSerialized] public bool IsRing;

        /// <summary>
        /// With no ParticleAsset, ParticleType stays null; otherwise it becomes a pooled
        /// ParticleType, possibly shared with other entries using the same asset.
        /// </summary>
        public void Generate()
        {
            if (ParticleAsset != null)
            {
                ParticleType = new ParticleType(ParticleAsset);
                GenerateAvaiableParts(ref ParticleType);
                IsRing = ParticleAsset.IsRing;
            }
        }

        public void Play(FX.CharacterFxManager cfm)
        {

        }
    }

    [Serializable]
    public class BuffEffectConfig
    {
        [Tooltip("Opoznienie BeginFx")][Min(0)] public float DelayFx = 0;
        [Tooltip("Particle odpalane na starcie buffa")] public BuffFxParticles[] BeginFx;
        [Tooltip("Particle odpalene na zakończenie buffa")] public BuffFxParticles[] EndFx;
        [Tooltip("Efekty hita")] public HitEffect OverideHitEffect;
        [Tooltip("Maksymalny czas trwania")][Min(0)] public float Duration;
        [Header("Rim")]
        [Tooltip("Świecący obrys na postaci")] public bool RimEffect = false;
        [ColorUsage(true,true)] public Color RimColor;

        [Header("Fill")]
        [Tooltip("Opoznienie efektu Fill")][Min(0)] public float DelayFill = 0;
        [Tooltip("Efekt wypełniania, od dołu do góry")] public bool FillEffect = false;
        [Tooltip("Jak szybko fil się wypełnia")] public float FillSpeed = 0.5f;
        [ColorUsage(true, true)] public Color FillColor;
        [Tooltip("Czy w raz z fillem ma być dodatkowy rim i jak silny ma być")][Range(0, 2f)] public float FillRim = 0;
        [Tooltip("Czy rim dla filla ma zniknąć po czasie. 0 oznacza, że zniknie z końcem buffa")] public float FillRimTime = 0;

        [Tooltip("Przemnożenie koloru postaci")] public bool SetColorEffect;
        [ColorUsage(true, true)] public Color SetColor;
        public bool IsHeavyAttack;

        /// <summary>
        /// Pools every begin and end effect of this config; both arrays must be non-null.
        /// </summary>
        public void Generate()
        {
            for (int i = 0; i < BeginFx.Length; i++)
            {
                BeginFx[i].Generate();
            }
            for (int i = 0; i < EndFx.Length; i++)
            {
                EndFx[i].Generate();
            }
        }
    }

    [Serializable]
    public class BuffsParticles
    {
        public BuffEffectConfig Electric;
        public BuffEffectConfig Fire;
        public BuffEffectConfig Ice;
        public BuffEffectConfig Stone;
        public BuffEffectConfig Wind;
        public BuffEffectConfig Water;
        public BuffEffectConfig Poison;
        public BuffEffectConfig Daze;
        public BuffEffectConfig Overload;
        public BuffEffectConfig HP;

        public BuffEffectConfig ElectrifiedWeapon;
        public BuffEffectConfig Fortify;
        public BuffEffectConfig Haste;
        public BuffEffectConfig Overcharge;
        public BuffEffectConfig RageCharge;
        public BuffEffectConfig Granade;

        [Header("KinEater")]
        public BuffEffectConfig KinEaterNormal;
        public BuffEffectConfig KinEaterBlinded;
        public BuffEffectConfig KinEaterRage;
        public BuffEffectConfig KinEaterPoisoned;
        public BuffEffectConfig KinEaterDying;

        [Header("Kamaitachi")]
        public BuffEffectConfig KamaitachiHaste;
        public BuffEffectConfig KamaitachiOvercharge;

        [Header("Attacks")]
        public BuffEffectConfig[] HeavyAttacks;
    }

    /// <summary>
    /// GetBuffEffectData maps each value to the field of the same name in BuffsParticles;
    /// HeavyAttack uses the extra id to index HeavyAttacks, and None yields null.
    /// </summary>
    public enum BuffTypes
    {
        Electric = 0,
        Fire = 1,
        Ice = 2,
        Stone = 3,
        Wind = 4,
        Water = 5,
        Poison = 6,
        Daze = 7,
        Overload = 8,
        HP = 9,

        ElectrifiedWeapon = 10,
        Fortify = 11,
        Haste = 12,
        Overcharge = 13, 
        RageCharge = 14,
        Granade = 15,

        KinEaterNormal = 16,
        KinEaterBlinded = 17,
        KinEaterRage = 18,
        KinEaterPoisoned = 19,
        KinEaterDying = 20,

        KamaitachiHaste = 21,
        KamaitachiOvercharge = 22,

        HeavyAttack = 23,
        None = 24
    }

    public BuffsParticles Buffs;
    #endregion

    public HitEffect StandardHitEffect;

    #endregion

    #region Attacks Fx

    /// <summary>
    /// Integer values double as indexes into ParticleGroups; None makes PlayParticle return at
    /// once.
    /// </summary>
    public enum FxTypes
    {
        Blood = 0,
        Hit = 1,
        Destructible = 2,
        None = 3
    }

    #endregion

    #region Ground Hit Particles

    public enum GroundFxTypes
    {
        FootstepSmall = 0,
        FootstepBig = 1,
        Jump = 2,
        JumpBig = 3,
        Land = 4,
        LandBig = 5,
        Dash = 6,

        Attack01 = 7,
        Attack02 = 8,
        Attack03 = 9,
        Attack04 = 10,
        Attack05 = 11,
        Attack06 = 12,
        Attack07 = 13,
        Attack08 = 14,
        Attack09 = 15,
        Attack10 = 16,

        KnockdownLandSmall = 17,
        KnockdownLandBig = 18,

        Extra01 = 19,
        Extra02 = 20,
        Extra03 = 21,
        Extra04 = 22,
        Extra05 = 23,
        Extra06 = 24,
        Extra07 = 25,
        Extra08 = 26,
        Extra09 = 27,
        Extra10 = 28,
    }

    /// <summary>
    /// Particles is filled at runtime as [ground fx type][layer particle index], with the second
    /// dimension sized to LayerParticles.
    /// </summary>
    [Serializable] public class GroundFxGroup
    {
        public string LayerName;
        public FxManagerParticleLayer[] LayerParticles;
        /// <summary>
        /// Jagged table left null for entries whose layer config has no particle for that fx type.
        /// </summary>
        public GroundFxParticle[][] Particles;
    }

    [Serializable] public class GroundFxParticle
    {
        [HideInInspector] public string Name;
        /// <summary>
        /// Returned to callers of PlayGroundParticle when this effect plays.
        /// </summary>
        public float TimeStep = 0.02f;
        public ParticleType Particle;

        public GroundFxParticle(float _TimeStep, FXManagerParticle NewParticle)
        {
            TimeStep = _TimeStep;
            Particle = new ParticleType(NewParticle);
        }

        public GroundFxParticle()
        {
        }
    }
    #endregion

    [Serializable]
    public class CollectablesInstances
    {
        public CollectableInstanceConfig ElectrifiedWeapon;
        public CollectableInstanceConfig Grenade;
        public CollectableInstanceConfig Fortify;
        public CollectableInstanceConfig Haste;
        public CollectableInstanceConfig Overcharge;
        public CollectableInstanceConfig HP;
    }

    public enum CollectablesTypes
    {
        ElectrifiedWeapon,
        Grenade,
        Fortify,
        Haste,
        Overcharge,
        HP,
        None
    }

    public CollectablesInstances Collectables;

    /// <summary>
    /// Every buff config and collectable config field must be assigned, since each one is used
    /// without a null check; this runs inside Generate while the sharing registry is still
    /// available.
    /// </summary>
    void GenerateBuffParticles()
    {
        Buffs.Electric.Generate();
        Buffs.Fire.Generate();
        Buffs.Ice.Generate();
        Buffs.Stone.Generate();
        Buffs.Wind.Generate();
        Buffs.Water.Generate();
        Buffs.Poison.Generate();
        Buffs.Daze.Generate();
        Buffs.Overload.Generate();
        Buffs.HP.Generate();

        Buffs.ElectrifiedWeapon.Generate();
        Buffs.Fortify.Generate();
        Buffs.Haste.Generate();
        Buffs.Overcharge.Generate();
        Buffs.RageCharge.Generate();
        Buffs.Granade.Generate();

        Buffs.KinEaterNormal.Generate();
        Buffs.KinEaterBlinded.Generate();
        Buffs.KinEaterRage.Generate();
        Buffs.KinEaterPoisoned.Generate();
        Buffs.KinEaterDying.Generate();

        Buffs.KamaitachiHaste.Generate();
        Buffs.KamaitachiOvercharge.Generate();

        for (int i = 0; i < Buffs.HeavyAttacks.Length; i++)
        {
            Buffs.HeavyAttacks[i].Generate();
        }

        //Collectables
        Collectables.ElectrifiedWeapon.Generate();
        Collectables.Grenade.Generate();
        Collectables.Fortify.Generate();
        Collectables.Haste.Generate();
        Collectables.Overcharge.Generate();
        Collectables.HP.Generate();
    }

    /// <summary>
    /// Called through the callback registered in _Initialize; only the collectables have a network
    /// step.
    /// </summary>
    void NetworkGenerateBuffParticles()
    {
        Collectables.ElectrifiedWeapon.NetworkGenerate();
        Collectables.Grenade.NetworkGenerate();
        Collectables.Fortify.NetworkGenerate();
        Collectables.Haste.NetworkGenerate();
        Collectables.Overcharge.NetworkGenerate();
        Collectables.HP.NetworkGenerate();
    }

    public const int BuffFxInvalidId = -1;

    /// <summary>
    /// Hands the buff's visual config and the sound config for the same type and id to the target;
    /// the returned value is whatever id the target assigns, for use with StopBuffFx and
    /// SetCountBuffFx.
    /// </summary>
    public static int PlayBuffFx(BuffTypes BuffType, IBuffTarget target, int id = 0)
    {
        return target.AddBuffEffect(GetBuffEffectData(BuffType, id), SFXManager.GetBuffEffectData(BuffType, id));
    }

    public static void StopBuffFx(int id, IBuffTarget target, bool IsFinish = true)
    {
        target.RemoveBuffEffect(id, IsFinish);
    }

    public static void SetCountBuffFx(int id, IBuffTarget target, int Value)
    {
        target.SetCountBuffFx(id, Value);
    }

    /// <summary>
    /// Removes every effect on the target that was started with this type's config, rather than one
    /// id.
    /// </summary>
    public static void StopAllBuffFxOfType(BuffTypes BuffType, IBuffTarget target, int id = 0)
    {
        target.RemoveAllBuffEffects(GetBuffEffectData(BuffType, id));
    }

    /// <summary>
    /// Returns null when the type has no config (None), when the asset reference is not valid, when
    /// the sync action is OnlineNone, or when the spawned object has no ICollectable; in the last
    /// case the object is destroyed first.
    /// </summary>
    public static ICollectable SpawnCollectable(CollectablesTypes CollectableType)
    {
        var conf = GetCollectableData(CollectableType);
        if (conf == null || !conf.asset.IsValid()) return null;

        var action = FreeBladesNetworkPlayer.GetSynchronizationAction(SynchronizationType.FromServerOnly);

        if (action == FreeBladesNetworkPlayer.SynchronizationAction.OnlineNone) return null;

        var obj = PreloadManager.Spawn(conf.asset.GameObject());
        var comp = obj.GetComponent<ICollectable>();

        if (comp == null)
        {
            InitializerUtils.Destroy(obj, false);
            return null;
        }

        return comp;
    }

    /// <summary>
    /// None and any value outside the listed ones give null, which SpawnCollectable treats as
    /// nothing to spawn.
    /// </summary>
    public static CollectableInstanceConfig GetCollectableData(CollectablesTypes CollectableType)
    {
        return CollectableType switch
        {
            CollectablesTypes.ElectrifiedWeapon => Instance.Collectables.ElectrifiedWeapon,
            CollectablesTypes.Grenade => Instance.Collectables.Grenade,
            CollectablesTypes.Fortify => Instance.Collectables.Fortify,
            CollectablesTypes.Haste => Instance.Collectables.Haste,
            CollectablesTypes.Overcharge => Instance.Collectables.Overcharge,
            CollectablesTypes.HP => Instance.Collectables.HP,
            _ => null,
        };
    }

    #region Player Switch

    /// <summary>
    /// Plays the switch effect at once if the character is already controllable, then subscribes so
    /// later control changes replay it.
    /// </summary>
    public static void PlayerAdded(GameInputManager.PlayerInput PlayerInput)
    {
        PlayerSwitch(PlayerInput, PlayerInput.controlledCharacter.IsControlEnabled);

        PlayerInput.controlledCharacter.RegisterControlEnableChange(PlayerSwitchEvent);
    }

    /// <summary>
    /// Must be paired with PlayerAdded so the static handler is not left subscribed to a character
    /// that is gone.
    /// </summary>
    public static void PlayerRemoved(GameInputManager.PlayerInput PlayerInput)
    {
        PlayerInput.controlledCharacter.UnregisterControlEnableChange(PlayerSwitchEvent);
    }

    public static void PlayerSwitchEvent(GameCharacter gc, bool Enabled)
    {
        PlayerSwitch(GameInputManager.GetPlayerInputForGameCharacter(gc), Enabled);
    }

    /// <summary>
    /// Only enabling plays an effect; disabling, or a character with no player input, does nothing.
    /// The player input id picks the Switch entry.
    /// </summary>
    static void PlayerSwitch(GameInputManager.PlayerInput PlayerInput, bool Enabled)
    {
        if (Enabled && PlayerInput != null)
        {
            PlaySwitch(PlayerInput.id, PlayerInput.controlledCharacter.transform, PlayerInput.controlledCharacter.transform.position, Quaternion.identity);
        }
    }

    #endregion

    #region Player Call Methods

    /// <summary>
    /// If another entry with the same ParticleData was already pooled, the ref is replaced with
    /// that ParticleType so both share one pool. Otherwise it instantiates GenerateCount copies (at
    /// least 1) under the manager, parks them 100 units below the origin, and records the new pool.
    /// Must run while AllGeneratedParticleTypes is not null, that is inside Generate.
    /// </summary>
    static void GenerateAvaiableParts(ref ParticleType PartInstance)
    {
        if (PartInstance.ParticleData == null) return;

        for (int i = 0; i < Instance.AllGeneratedParticleTypes.Count; i++) if (Instance.AllGeneratedParticleTypes[i].ParticleData == PartInstance.ParticleData)
        {
            PartInstance = Instance.AllGeneratedParticleTypes[i];
            return;
        }

        int PartCount = PartInstance.ParticleData.GenerateCount;
        if (PartCount < 1) PartCount = 1;

        PartInstance.AllowForcedUse = PartInstance.ParticleData.AllowForcedUse;
        PartInstance.isGore = PartInstance.ParticleData.isGore;
        PartInstance.IsWorld = PartInstance.ParticleData.IsWorld;
        PartInstance.AvaiableParts = new FX.ParticleData[PartCount];
        PartInstance.SfxId = PartInstance.ParticleData.PlayWithSfx_Id;
        PartInstance.SfxType = PartInstance.ParticleData.PlayWithSfx_Type;
        PartInstance.MoveWithPivot = PartInstance.ParticleData.MoveWithPivot;

        // Only world particles track start frames, so AvaiablePartsTimes stays null for the rest.
        if (PartInstance.ParticleData.IsWorld)
        {
            PartInstance.AvaiablePartsTimes = new int[PartCount];
        }

        for (int i = 0; i < PartCount; i++)
        {
            PartInstance.AvaiableParts[i] = Instantiate(PartInstance.ParticleData.GetPrefab(), Instance.transform).GetComponent<FX.ParticleData>();
            PartInstance.AvaiableParts[i].transform.position = Vector3.down * 100;
            PartInstance.AvaiableParts[i].Init(false);

            if (PartInstance.ParticleData.IsWorld) PartInstance.AvaiablePartsTimes[i] = 0;
        }

        Instance.AllGeneratedParticleTypes.Add(PartInstance);
    }

    /// <summary>
    /// Builds every pool in a fixed order; list entries are copied into a local and written back
    /// because list elements cannot be passed by ref, and the write-back keeps any shared pool
    /// swapped in by GenerateAvaiableParts.
    /// </summary>
    void Generate()
    {
        AllGeneratedParticleTypes = new List<ParticleType>();
        for (int i = 0; i < ParticleGroups.Length; i++)
        {
			if (ParticleGroups[i].Particles.Length == 0) {
				continue;
			}
            for (int j = 0; j < ParticleGroups[i].Particles.Length; j++)
            {
                GenerateAvaiableParts(ref ParticleGroups[i].Particles[j]);
            }
        }
        // Each PieceBlood gets its own particle system copy, not a shared pool; it is activated on
        // first emission in UpdateBloodPieces.
        for (int i = 0; i < PieceBloods.Length; i++)
        {
            PieceBloods[i].Part = Instantiate(PieceBloods[i].ParticleData.GetPrefab(), transform).GetComponent<ParticleSystem>();
            PieceBloods[i].Part.transform.localPosition = Vector3.down * 100;
        }
        for (int i = 0; i < AttackHitFX.Count; i++)
        {
            var AtackHitFx = AttackHitFX[i];
            GenerateAvaiableParts(ref AtackHitFx);
            AttackHitFX[i] = AtackHitFx;
        }
        // For each ground group, builds one row per ground fx type (29 rows) and one column per
        // layer, asking each layer for its config of that type.
        for (int i = 0; i < GroundParticlesGroups.Length; i++)
        {
            GroundParticlesGroups[i].Particles = new GroundFxParticle[GroundFxTypesLength][];
            for (int j = 0; j < GroundFxTypesLength; j++)
            {
                GroundParticlesGroups[i].Particles[j] = new GroundFxParticle[GroundParticlesGroups[i].LayerParticles.Length];
                for (int k = 0; k < GroundParticlesGroups[i].LayerParticles.Length; k++)
                {
                    var dc = GroundParticlesGroups[i].LayerParticles[k].GetOfId(j);
                    if (dc.Particle == null) continue;
                    GroundParticlesGroups[i].Particles[j][k] = new GroundFxParticle(dc.TimeStep, dc.Particle);
                    GenerateAvaiableParts(ref GroundParticlesGroups[i].Particles[j][k].Particle);
                }
            }
        }
        // Copy 0 is activated here because PlayBloodStain emits into that copy directly instead of
        // playing a pooled instance.
        for(int i=0;i<BloodStains.Length;i++)
        {
            GenerateAvaiableParts(ref BloodStains[i]);
            Instance.BloodStains[i].AvaiableParts[0].gameObject.SetActive(true);
        }

        for(int i=0;i<EyeTrails.Length;i++)
        {
            GenerateAvaiableParts(ref EyeTrails[i]);
        }

        for(int i=0;i<Switch.Length;i++)
        {
            GenerateAvaiableParts(ref Switch[i]);
        }

        // Each blood particle gets a fresh ParticleType from the asset, so the same asset used in
        // two groups still ends up in one shared pool.
        Blood.BloodGroupsGenerated = new ParticleGroup[Blood.BloodGroups.Length];
        for (int i=0;i<Blood.BloodGroupsGenerated.Length;i++)
        {
            Blood.BloodGroupsGenerated[i] = new ParticleGroup();
            Blood.BloodGroupsGenerated[i].Particles = new ParticleType[Blood.BloodGroups[i].Bloods.Length];
            for (int k = 0; k < Blood.BloodGroupsGenerated[i].Particles.Length; k++)
            {
                Blood.BloodGroupsGenerated[i].Particles[k] = new ParticleType(Blood.BloodGroups[i].Bloods[k]);
                GenerateAvaiableParts(ref Blood.BloodGroupsGenerated[i].Particles[k]);
            }
        }

        GenerateAvaiableParts(ref ParryWindowIndicator);
        GenerateAvaiableParts(ref IgnoreGuardIndicator);

        for (int i = 0; i < LightFX.Count; i++)
        {
            var Ptype = LightFX[i];
            GenerateAvaiableParts(ref Ptype);
            LightFX[i] = Ptype;
        }

        GenerateBuffParticles();
        // Dropping the registry ends sharing; pools made after this point cannot use
        // GenerateAvaiableParts.
        AllGeneratedParticleTypes = null;
        AssingLightVolume();
    }
    #endregion

    /// <summary>
    /// Does nothing when no SceneLightingManager is current; destroyed renderers in the list are
    /// skipped by the Unity null test.
    /// </summary>
    public static void AssingLightVolume()
    {
        int PartCount = Instance.PartsForLightVolume.Count;
        if (SceneLightingManager.Current == null) return;
        for (int i = 0; i < PartCount; i++)
        {
            if (Instance.PartsForLightVolume[i])
            {
                Instance.PartsForLightVolume[i].lightProbeProxyVolumeOverride = SceneLightingManager.Current.gameObject;
                Instance.PartsForLightVolume[i].lightProbeUsage = LightProbeUsage.UseProxyVolume;
            }
        }
    }

    /// <summary>
    /// grp indexes BloodGroupsGenerated and id indexes that group's particles; playback keeps the
    /// given rotation and scale even for types without AllowRotation.
    /// </summary>
    public static void PlayBloodParticle(int id, int grp, Vector3 pos, Quaternion rot, bool IsForward = true)
    {
        Instance.PlayAvaiableParticleForced(Instance.Blood.BloodGroupsGenerated[grp].Particles[id], null, pos, rot, Vector3.one);
    }

    /// <summary>
    /// Emits directly into copy 0 of the stain's pool and plays its paired sound at the emit
    /// position; a missing manager makes this a no-op.
    /// </summary>
    public static void PlayBloodStain(BloodStainTypes TypeOfStain, ParticleSystem.EmitParams NewParams, int count = 1)
    {
        if (Instance == null) return;
        Instance.BloodStains[(int)TypeOfStain].AvaiableParts[0].Emit(NewParams,count);
        SFXManager.PlayFxSfxAtPosition(Instance.BloodStains[(int)TypeOfStain].SfxType, Instance.BloodStains[(int)TypeOfStain].SfxId,NewParams.position);
    }

    /// <summary>
    /// Out-of-range types or ids are ignored, so a bad index plays nothing instead of throwing.
    /// </summary>
    public void PlayParticle(FxTypes FxType, int id, Vector3 pos, Quaternion rot)
    {
        if (FxType == FxTypes.None) return;
        int _FxType = (int)FxType;
        if (_FxType < 0 || _FxType >= ParticleGroups.Length) return;
        if (id < 0 || id >= ParticleGroups[_FxType].Particles.Length) return;
        PlayAvaiableParticleForced(ParticleGroups[_FxType].Particles[id], null, pos, rot, Vector3.one);
    }

    public static void PlayParticleGlobal(FxTypes FxType, int id, Vector3 pos, Quaternion rot)
    {
        Instance.PlayParticle(FxType, id, pos, rot);
    }

    /// <summary>
    /// id is one-based: id 1 plays AttackHitFX[0], and id 0 would index -1.
    /// </summary>
    public static void PlayAttackHitFx(int id,Vector3 pos,Quaternion rot,Vector3 scale)
    {
        Instance.PlayAvaiableParticleForced(Instance.AttackHitFX[id-1], null, pos, rot, scale);
    }

    /// <summary>
    /// Chooses a copy in two passes in one loop: the first copy not playing wins, and a world
    /// particle also counts as free once the current frame is later than the frame it was last
    /// started. Otherwise, if AllowForcedUse is set, the busy copy with the smallest
    /// NormalizedTimeLeft is restarted. Returns the copy index, or -1 when the manager is gone,
    /// gore is off in settings for a gore effect, or no copy can be used.
    /// </summary>
    public static int PlayAvaiableParticleId(ParticleType PartInstance, Transform Pivot, Vector3 pos, Quaternion rot,Vector3 Scale, bool AllowScale = false, bool AllowRotationCheck = true)
    {
        if (InstanceOnDisable == null) return -1;
        if (PartInstance.isGore &&!SolvaVo.FreeBlades.Settings.Values.Gameplay_Blood) return -1;
        SmallestDuration = 100000;
        SmallestParticle = -1;
        // Types without AllowRotation are played unrotated unless the caller passes
        // AllowRotationCheck false, as PlayAvaiableParticleForced does.
        if (AllowRotationCheck &&!PartInstance.AllowRotation) rot = Quaternion.identity;

        int id = -1;
        for (int i = 0; i < PartInstance.AvaiableParts.Length; i++)
        {
            // Example with three copies where only copy 1 is idle: copy 0 records its time left,
            // copy 1 is chosen and the loop stops; the recorded smallest is used only when no copy
            // is free.
            if (!PartInstance.AvaiableParts[i].isPlaying || (PartInstance.IsWorld && Time.frameCount > PartInstance.AvaiablePartsTimes[i]))
            {
                id = i;
                break;
            }
            else
            {
                TimeLeft = PartInstance.AvaiableParts[i].NormalizedTimeLeft;
                if (TimeLeft < SmallestDuration)
                {
                    SmallestDuration = TimeLeft;
                    SmallestParticle = i;
                }
            }
        }
        if (id <0 && PartInstance.AllowForcedUse) id = SmallestParticle;
        if (id >= 0)
        {
            PartInstance.AvaiableParts[id].SetTransform(pos, rot, AllowScale ? Scale : Vector3.one);
            PartInstance.AvaiableParts[id].Play();

            if (PartInstance.IsWorld)
            {
                // Recording the frame makes the same world copy count as busy for the rest of this
                // frame, so two plays in one frame get different copies.
                PartInstance.AvaiablePartsTimes[id] = Time.frameCount;
            }

            // The paired sound follows the pivot when one is given, otherwise the chosen particle
            // copy.
            if (Pivot)
            {
                SFXManager.PlayFxSfx(PartInstance.SfxType, PartInstance.SfxId, Pivot);
            }
            else
            {
                SFXManager.PlayFxSfx(PartInstance.SfxType, PartInstance.SfxId, PartInstance.AvaiableParts[id].transform);
            }

            // Attaches the copy to the pivot so it follows it; the parry and guard Break methods
            // undo this through Connected.Unconnect.
            if (PartInstance.MoveWithPivot && Pivot != null) FX.ParticleConnectoToTransform.AddToParticle(PartInstance.AvaiableParts[id], Pivot, PartInstance.AllowParentRotation, false);

            return id;
        }
        return -1;
    }

    /// <summary>
    /// Same selection as PlayAvaiableParticleId with rotation checking on; returns the played copy
    /// or null.
    /// </summary>
    public static FX.ParticleData PlayAvaiableParticle(ParticleType PartInstance, Transform Pivot, Vector3 pos, Quaternion rot,Vector3 Scale, bool AllowScale = false)
    {
        int id = PlayAvaiableParticleId(PartInstance, Pivot, pos, rot, Scale, AllowScale);
        if (id >= 0) return PartInstance.AvaiableParts[id];
        return null;
    }

    /// <summary>
    /// Always applies the given scale and skips the rotation override, so callers' rotations hold
    /// even for types without AllowRotation.
    /// </summary>
    private void PlayAvaiableParticleForced(ParticleType PartInstance, Transform Pivot, Vector3 pos, Quaternion rot, Vector3 Scale)
    {
        PlayAvaiableParticleId(PartInstance, Pivot, pos, rot, Scale, true, false);
    }
    /// <summary>
    /// Returns the pool index of the played indicator, or -1; a non-negative result is what
    /// BreakParryIndicator expects. Scale is applied only when the type has no AllowRotation.
    /// </summary>
    public static int PlayParryIndicator(Transform pivot)
    {
        bool IsForward = true;

        return PlayAvaiableParticleId(Instance.ParryWindowIndicator, pivot, pivot.position, Instance.ParryWindowIndicator.AllowRotation ? Quaternion.LookRotation((IsForward ? Vector3.forward : Vector3.back), Vector3.up) : pivot.rotation, IsForward ? Vector3.one : new Vector3(-1, 1, 1), !Instance.ParryWindowIndicator.AllowRotation, true);
    }

    /// <summary>
    /// id must be a non-negative value returned by PlayParryIndicator.
    /// </summary>
    public static void BreakParryIndicator(int id)
    {
        Instance.ParryWindowIndicator.AvaiableParts[id].Connected.Unconnect();
    }

    /// <summary>
    /// Mirrors PlayParryIndicator for the guard-ignore indicator; the returned index is what
    /// BreakIgnoreGuardIndicator expects.
    /// </summary>
    public static int PlayIgnoreGuardIndicator(Transform pivot)
    {
        bool IsForward = true;
        return PlayAvaiableParticleId(Instance.IgnoreGuardIndicator, pivot, pivot.position, Instance.IgnoreGuardIndicator.AllowRotation ? Quaternion.LookRotation((IsForward ? Vector3.forward : Vector3.back), Vector3.up) : pivot.rotation, IsForward ? Vector3.one : new Vector3(-1, 1, 1), !Instance.IgnoreGuardIndicator.AllowRotation, true);
    }

    public static void BreakIgnoreGuardIndicator(int id)
    {
        Instance.IgnoreGuardIndicator.AvaiableParts[id].Connected.Unconnect();
    }

    /// <summary>
    /// id is the player input id; values outside the Switch array give null without playing.
    /// </summary>
    public static FX.ParticleData PlaySwitch(int id, Transform Pivot, Vector3 pos, Quaternion rot)
    {
        if (id >= Instance.Switch.Length || id < 0) return null;
        return PlayAvaiableParticle(Instance.Switch[id], Pivot, pos, rot, Vector3.one);
    }

    /// <summary>
    /// Returns -1 for a missing manager or an out-of-range light type; otherwise the pool index
    /// needed by ChangeLightFxPosition and StopLightFx.
    /// </summary>
    public static int PlayLightFx(int lightType, Vector3 pos, Quaternion rot, Vector3 Scale, bool AllowScale = false)
    {
        if (Instance == null || lightType < 0 || lightType >= Instance.LightFX.Count) return -1;
        return PlayAvaiableParticleId(Instance.LightFX[lightType], null, pos, rot, Scale, AllowScale);
    }

    /// <summary>
    /// ID must come from PlayLightFx for the same lightType; negative ids are ignored but lightType
    /// is not range-checked here.
    /// </summary>
    public static void ChangeLightFxPosition(int lightType, int ID, Vector3 newPosition)
    {
        if (ID < 0) return;
        Instance.LightFX[lightType].AvaiableParts[ID].transform.localPosition = newPosition;
    }

    /// <summary>
    /// StopEmitting lets particles already alive finish, so the light fades out instead of
    /// vanishing.
    /// </summary>
    public static void StopLightFx(int lightType, int ID)
    {
        if (Instance == null) return;
        if (ID < 0) return;
        if (lightType < 0 || lightType >= Instance.LightFX.Count) return;
        if (ID >= Instance.LightFX[lightType].AvaiableParts.Length) return;
        Instance.LightFX[lightType].AvaiableParts[ID].Stop(true, ParticleSystemStopBehavior.StopEmitting);
    }

    /// <summary>
    /// ID must be a valid pool index for partType, such as one returned by PlayAvaiableParticleId.
    /// </summary>
    public void ChangeParticlePosition(ParticleType partType, int ID, Vector3 newPosition)
    {
        partType.AvaiableParts[ID].transform.localPosition = newPosition;
    }
    public void ChangeParticleRotation(ParticleType partType, int ID, Quaternion newRotation)
    {
        partType.AvaiableParts[ID].transform.localRotation = newRotation;
    }
    public void StopParticle(ParticleType partType,int ID)
    {
        partType.AvaiableParts[ID].Stop(true, ParticleSystemStopBehavior.StopEmitting);
    }
    //GroundGx
    public float PlayGroundParticle(int groundType, int fxType, int heroId, Transform pivot, bool IsForward)
    {
        // Plays the ground sound before the particle check, so a ground type whose particle pool
        // is empty still makes a sound. heroId selects the layer column of the table. When not
        // facing forward, the scale (-1, 1, 1) mirrors the effect, but scale is applied only when
        // the type lacks AllowRotation. Returns the entry's TimeStep when a particle plays,
        // otherwise 0.1.
        if (pivot == null) return 0.1f;
        SFXManager.PlayAnimationEventSound(fxType, (DynamicPlatform.MaterialType)groundType, heroId, pivot);
        if(GroundParticlesGroups[groundType].Particles[fxType][heroId].Particle.AvaiableParts.Length>0)
        {
            PlayAvaiableParticle(GroundParticlesGroups[groundType].Particles[fxType][heroId].Particle, pivot, pivot.position, GroundParticlesGroups[groundType].Particles[fxType][heroId].Particle.AllowRotation ? Quaternion.LookRotation((Vector3.forward * (IsForward ? 1 : -1)), Vector3.up): pivot.rotation, IsForward ? Vector3.one : new Vector3(-1, 1, 1), !GroundParticlesGroups[groundType].Particles[fxType][heroId].Particle.AllowRotation);
            return GroundParticlesGroups[groundType].Particles[fxType][heroId].TimeStep;
        }
        return 0.1f;
    }

    /// <summary>
    /// id matters only for HeavyAttack, where it indexes HeavyAttacks; None and unlisted values
    /// give null.
    /// </summary>
    static BuffEffectConfig GetBuffEffectData(BuffTypes BuffType, int id = 0)
    {
        return BuffType switch
        {
            BuffTypes.Electric => Instance.Buffs.Electric,
            BuffTypes.Fire => Instance.Buffs.Fire,
            BuffTypes.Ice => Instance.Buffs.Ice,
            BuffTypes.Stone => Instance.Buffs.Stone,
            BuffTypes.Wind => Instance.Buffs.Wind,
            BuffTypes.Water => Instance.Buffs.Water,
            BuffTypes.Poison => Instance.Buffs.Poison,
            BuffTypes.Daze => Instance.Buffs.Daze,
            BuffTypes.Overload => Instance.Buffs.Overload,
            BuffTypes.HP => Instance.Buffs.HP,
            BuffTypes.ElectrifiedWeapon => Instance.Buffs.ElectrifiedWeapon,
            BuffTypes.Fortify => Instance.Buffs.Fortify,
            BuffTypes.Haste => Instance.Buffs.Haste,
            BuffTypes.Overcharge => Instance.Buffs.Overcharge,
            BuffTypes.RageCharge => Instance.Buffs.RageCharge,
            BuffTypes.Granade => Instance.Buffs.Granade,

            BuffTypes.KinEaterNormal => Instance.Buffs.KinEaterNormal,
            BuffTypes.KinEaterBlinded => Instance.Buffs.KinEaterBlinded,
            BuffTypes.KinEaterRage => Instance.Buffs.KinEaterRage,
            BuffTypes.KinEaterPoisoned => Instance.Buffs.KinEaterPoisoned,
            BuffTypes.KinEaterDying => Instance.Buffs.KinEaterDying,

            BuffTypes.KamaitachiHaste => Instance.Buffs.KamaitachiHaste,
            BuffTypes.KamaitachiOvercharge => Instance.Buffs.KamaitachiOvercharge,

            BuffTypes.HeavyAttack => Instance.Buffs.HeavyAttacks[id],
            _ => null,
        };
    }
}
