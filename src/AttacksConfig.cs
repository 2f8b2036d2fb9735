/*
 * Holds a character's serialized attack definitions (timing, movement curves, hit windows, damage,
 * pushes and projectiles) and answers runtime queries against them. LoadHitbox reads one hit of an
 * attack and loads a single hitbox, or a blend of two chosen by a direction value, into a
 * WeaponHitbox through HitboxKonfig. GetAttackId turns the UnicalId stored in NextAttacks into an
 * Attacks index through a cache built on first use, and ShouldSynchronizeAttack relies on it. For
 * networking, SetCustomPrefabs first runs InitProjectileConfig so each Projectile knows its owner
 * and its two byte indices, which Projectile.NetworkSerialize writes and NetworkDeserialize
 * resolves back through GetProjectile.
 */
using Mirror;
using UnityEngine;
using SolvaVo.FreeBlades;
using System;
using static TagManager;
using UnityEngine.Serialization;
using SolvaVo.Networking;

/// <summary>
/// Implements ICustomNetworkSpawner so prefab registration can be started on it, and
/// IProjectileConfigOwner so a deserialized projectile reference can be resolved back to this
/// component through its NetworkChild.
/// </summary>
public class AttacksConfig : MonoBehaviour, ICustomNetworkSpawner, AttacksConfig.IProjectileConfigOwner
{

    /// <summary>
    /// Used only by LoadHitbox, which passes it hitbox ids taken from Hit.Hitboxes; it must be
    /// assigned before any hit is loaded.
    /// </summary>
    public HitboxConfig HitboxKonfig;
    /// <summary>
    /// The position in this array is the attack id used throughout: LoadHitbox,
    /// ShouldSynchronizeAttack and GetProjectile index it directly, and projectiles carry it as
    /// netId1.
    /// </summary>
    public Attack[] Attacks;
    
    
    /// <summary>
    /// One attack's configuration: its Hits drive LoadHitbox, its Projectiles are networked by
    /// index, and its BuffArray answers per-attack flag queries for a given target.
    /// </summary>
    [Serializable]
    public class Attack
    {
        [DontSaveField]
        public AnimationCurve HeavyAttackSlash;
        /// <summary>
        /// The inspector slider limits this multiplier to the range 0.1 to 5.
        /// </summary>
        [Range(0.1f, 5)]
        public float AnimationSpeed = 1;
        public float AvarageDuration = 0;

        public float Length;

        public string AttackName;

        [Tooltip("Wybór animacji ciosu")]
        public string AnimationName;

        public float AnimationCrossfade;
        public float IdleCrossfade = 0.1f;
        public float MoveCrossfade = 0.1f;
        public float HitedCrossfade = 0.1f;
        public float MoveNormalizedTime;

        public int styleCategory = 0; //0 - melee, 1 - range, 2 - magic

        public bool Dash;
        public bool WieldOff;

        [Tooltip("Przemieszczanie się postaci w czasie(X) o określoną długość (Y)")]
        [DontSaveField]
        public AnimationCurve Move = AnimationCurve.Linear(0, 0, 1, 1);

        [Tooltip("Przemieszczanie się postaci w górę w czasie(X) o określoną długość (Y)")]
        [DontSaveField]
        public AnimationCurve MoveUp = AnimationCurve.Linear(0, 0, 1, 1);

        [Tooltip("Czas/moment, w którym animacja może być już przerwana")]
        public AllowCutSetting AllowCut;

        
        [Tooltip("Czas określający moment, od którego można zbuforować input kolejnego ciosu. do momentu rozpoczęcia kolejnej akcji można nadpisać innym")]
        public float ButtonBuffer;

        [Tooltip("Definiuje długość trwania ciosu w combo, po upływie tego czasu sekwencja combo kończy się, a postać wraca do stanu idle")]
        public float ComboEnd;

        [Tooltip("Przypisanie efektów towarzyszących animacji ciosu")]
        public GameObject FX;

        [Tooltip("Brak możliwości ataku")]
        public float CooldownAttack;

        [Tooltip("Brak możliwości poruszania")]
        public float CooldownMove;

        [Tooltip("Brak możliwości wykonania tego ataku ponownie")]
        public float CooldownAgain;


        [Tooltip("Parametr określający długość trwania pętli rozpoczęcia ataku")]
        public AnticipationSetting Anticipation;

        /// <summary>
        /// Each NextAttack_Id holds an attack's UnicalId, not its array index;
        /// ShouldSynchronizeAttack converts it with GetAttackId. An empty array means no follow-ups
        /// are linked.
        /// </summary>
        public NextAttack[] NextAttacks = new NextAttack[0];

        public BuffElementArray BuffArray = new BuffElementArray();


        /// <summary>
        /// Each of these flag queries asks BuffArray.ModifyBoolParameter about one fixed parameter
        /// id for the given target, starting from false, so an attack with no matching buff answers
        /// false.
        /// </summary>
        public bool BuffAttackIgnoreSnap(IBuffTarget target)
        {
            return BuffArray.ModifyBoolParameter(target, 10, false);
        }
        public bool BuffAttackIgnoreSnapAnimation(IBuffTarget target)
        {
            return BuffArray.ModifyBoolParameter(target, 88, false);
        }

        public bool BuffAttackIgnoreAttackMove(IBuffTarget target)
        {
            return BuffArray.ModifyBoolParameter(target, 11, false);
        }


        public bool BuffAttackIgnoreAttackMoveBack(IBuffTarget target)
        {
            return BuffArray.ModifyBoolParameter(target, 28, false);
        }
        

        
        public bool BuffAttackIgnoreAttackMoveUp(IBuffTarget target)
        {
            return BuffArray.ModifyBoolParameter(target, 25, false);
        }



        public bool BuffAttackIgnoreCollisionAttackMove(IBuffTarget target)
        {
            return BuffArray.ModifyBoolParameter(target, 65, false);
        }
        

        
        public bool BuffAttackIgnoreVelocityReset(IBuffTarget target)
        {
            return BuffArray.ModifyBoolParameter(target, 12, false);
        }

        public bool BuffAttackIgnoreHitboxReset(IBuffTarget target)
        {
            return BuffArray.ModifyBoolParameter(target, 13, false);
        }


        public bool BuffAttackIgnoreGravity(IBuffTarget target)
        {
            return BuffArray.ModifyBoolParameter(target, 14, false);
        }


        /// <summary>
        /// Uses the AttackType enum value itself as the parameter id, so the enum's numbering has
        /// to line up with the buff parameter ids.
        /// </summary>
        public bool BuffAttackIsType(IBuffTarget target, AttackType attackType)
        {
            return BuffArray.ModifyBoolParameter(target, (int)attackType, false);
        }
        /// <summary>
        /// Converts a tag id to a parameter id through the statically imported
        /// TagManager.GetBuffParameterTypeFromTagId before the same false-default query.
        /// </summary>
        public bool BuffAttackWithTag(IBuffTarget target, int buffTag)
        {
            return BuffArray.ModifyBoolParameter(target, GetBuffParameterTypeFromTagId(buffTag), false);
        }

        /// <summary>
        /// Applies the buffs registered under id 61 onto the target's own buffComponent, with the
        /// target passed as well; BuffAttackStop does the same for id 105.
        /// </summary>
        public void BuffAttackStart(IBuffTarget target)
        {
            BuffArray.ApplyBuffs(61, target.buffComponent, target, 0);
        }
        public void BuffAttackStop(IBuffTarget target)
        {
            BuffArray.ApplyBuffs(105, target.buffComponent, target, 0);
        }

        public bool BuffAttackIgnoreParryStandardStagger(IBuffTarget target)
        {
            return BuffArray.ModifyBoolParameter(target, 79, false);
        }

        public bool BuffAttackIgnoreParryFinisherStagger(IBuffTarget target)
        {
            return BuffArray.ModifyBoolParameter(target, 80, false);
        }


        /// <summary>
        /// Indexed by HitId in LoadHitbox; an empty array makes LoadHitbox clean the hitbox and
        /// return false.
        /// </summary>
        public Hit[] Hits;

        /// <summary>
        /// A projectile's position in this array becomes its netId2 once InitProjectileConfig has
        /// run.
        /// </summary>
        public Projectile[] Projectiles;


        /// <summary>
        /// -1 keeps the attack out of GetAttackId's cache; a non-negative value becomes an index
        /// into that cache, so a large value grows the cache to value + 1 entries.
        /// </summary>
        public int UnicalId = -1;


        /// <summary>
        /// Forwards prefab registration to each projectile in order; Projectiles must not be null.
        /// </summary>
        public void SetCustomPrefabs()
        {
            int Count = Projectiles.Length;
            for (int i = 0; i < Count; i++)
            {
                Projectiles[i].SetCustomPrefabs();
            }
        }

        /// <summary>
        /// Gives every projectile the shared owner, this attack's index as netId1 and its own
        /// position, cast to byte, as netId2, so positions above 255 wrap around.
        /// </summary>
        public void InitProjectileConfig(IProjectileConfigOwner Owner, byte netId1)
        {
            int Count = Projectiles.Length;
            for (int i = 0; i < Count; i++)
            {
                Projectiles[i].InitProjectileConfig(Owner, netId1, (byte)i);
            }
        }
    }


    [Serializable]
    public class AllowCutSetting
    {
        public float ComboHit;

        public float Move;

        public float Jump;

        public float NewCombo;

        public float Evade;

        public float Guard;
    }


    [Serializable]
    public class AnticipationSetting
    {
        public float Time;
    }


    [Serializable]
    public enum AttackConditionTypes
    {
        None,
        Land,
        Time,
        InputHolded,
        Anticipation,
        Success,
        Parried,
        InputHoldedAlt
    }


    [Serializable]
    public class NextAttack
    {
        public AttackConditionTypes NextAttack_Conditions;
        public int NextAttack_Id;

        public int IntValue;
        public float FloatValue;

    }


    [Serializable]
    public class Hit
    {

        /// <summary>
        /// Parallel to Hitboxes_DirectionBlend: when more than one hitbox is listed, LoadHitbox
        /// expects one ascending threshold per entry here.
        /// </summary>
        public int[] Hitboxes;

        public float[] Hitboxes_DirectionBlend;

        public float SlashMaxDistance = 0.0f;

        public string EffectKey = "";

        public int HitBloodFXid;

        public Vector2 HitDirection;

        public int HitSFXid_woosh;

        public bool HitEnemy = true;

        public bool StopLoop;
        public bool StartLoop;

        public int ChargeLoopID = 0;

        public float HitTime;

        public float HitActiveTime;

        public bool HitAlly;

        public bool ForceDestroyEnviro;

        [Header("DMG")]
        public float Damage;

        public float KnockDown;
        public float KnockDownAir;


        public float Stagger;
        public StaggerTypes StaggerType = StaggerTypes.Normal;


        public float CutDamage;

        public float ParryWindow_Open;
        public float ParryWindow_Close;
        public int ParryIndicatorId = -1;

        public HitStopframeParam HitStopframe;

        [Header("Physical")]
        public float Push_MaxSpeed = 0.0f;
        public float Push;
        public float Push_Knockdown;
        public float PushUp;
        public float PushUp_Knockdown;

        public float PushAir;
        public float PushUpAir;
        public float PushAir_Knockdown;
        public float PushUpAir_Knockdown;
        public float PushUpAir_Knockdown_Coop = 0f;


        public float GuardDmg;

        public bool Knockdown_Launch;
        public bool Knockdown_Twirl;
        public float KnockdownStayTime = 0f;

        public bool IgnoreTakeHit;

        public bool IgnoreBodyCollider;




        public BuffElementArray BuffArray = new BuffElementArray();

        /// <summary>
        /// Starts with empty arrays and a fresh BuffArray, so a hit created in code and not only
        /// through serialization can go through LoadHitbox and GetFullDamage without null arrays.
        /// </summary>
        public Hit()
        {
            Hitboxes = new int[0];
            Hitboxes_DirectionBlend = new float[0];

            ParryIndicatorId = -1;
            BuffArray = new BuffElementArray();
        }


        /// <summary>
        /// Without a BuffArray the raw Damage is returned. Otherwise it sums nine buff-modified
        /// values, one per entry of BuffComponent.PARAMETER_FLOAT_DAMAGE_BONUS, passing Damage as
        /// the base only for the first entry and 0 for the rest, with no target or source. Example:
        /// Damage 10 and no matching buffs gives 10; if the third entry's buffs turn its 0 into 5,
        /// the result is 15.
        /// </summary>
        public static float GetFullDamage(Hit hit)
        {
            if (hit.BuffArray == null)
            {
                return hit.Damage;
            }

            float FullDamage = 0;

            // The bonus table must hold at least nine entries for this loop.
            for (int i = 0; i < 9; i++)
            {
                float _baseDmg = 0;
                if (i == 0)
                {
                    _baseDmg = hit.Damage;
                }
                FullDamage += hit.BuffArray.ModifyFloatParameter(BuffComponent.PARAMETER_FLOAT_DAMAGE_BONUS[i], _baseDmg, null, null);
            }

            return FullDamage;
        }


        /// <summary>
        /// The same false-default flag queries as on Attack, evaluated against this hit's own
        /// BuffArray.
        /// </summary>
        public bool BuffAttackHitIgnoreGuard(IBuffTarget target)
        {
            return BuffArray.ModifyBoolParameter(target, 24, false);
        }
        public bool BuffAttackHitSphericalAttack(IBuffTarget target)
        {
            return BuffArray.ModifyBoolParameter(target, 29, false);
        }

        public bool BuffAttackHitInvertAttack(IBuffTarget target)
        {
            return BuffArray.ModifyBoolParameter(target, 101, false);
        }

        /// <summary>
        /// Returns the element cached under id 20 in this hit's BuffArray instead of evaluating a
        /// flag against a target.
        /// </summary>
        public BuffElement GetBuffAttackHitIgnoreGuard()
        {
            return BuffArray.GetBuffCached(20);

        }
    }


    [Serializable]
    public class HitStopframeParam
    {
        public float PlayerStop;
        public float OpponentStop;
        public float OpponentStopCooldown;
        public float OpponentKnockdownStop;
        public float OpponentKnockdownStopCooldown;

        public bool OnlyAnim;
    }


    /// <summary>
    /// Projectile spawn and hit settings. The NonSerialized fields are filled at runtime by
    /// InitProjectileConfig and identify the projectile over the network as owner plus two byte
    /// indices.
    /// </summary>
    [Serializable]
    public class Projectile
    {
        [NonSerialized]
        public IProjectileConfigOwner Owner;
        [NonSerialized]
        public byte netId1;
        [NonSerialized]
        public byte netId2;

        /// <summary>
        /// Writes the owner's NetworkChild, then netId1, then netId2; Owner must already have been
        /// set by InitProjectileConfig. NetworkDeserialize reads the same three values in the same
        /// order.
        /// </summary>
        public static void NetworkSerialize(NetworkWriter onSerializeWriter, Projectile value)
        {
            NetworkChild.NetworkWrite(onSerializeWriter, value.Owner.NetworkChild);
            onSerializeWriter.WriteByte(value.netId1);
            onSerializeWriter.WriteByte(value.netId2);
        }

        public static Projectile NetworkDeserialize(NetworkReader onDeserializeReader)
        {


            NetworkChild networkChild = NetworkChild.NetworkReadNetworkChild(onDeserializeReader);
            byte _netId1 = onDeserializeReader.ReadByte();
            byte _netId2 = onDeserializeReader.ReadByte();

            // A missing child, a child without an IProjectileConfigOwner, or an index pair
            // rejected by GetProjectile all yield null. Both bytes are read before this check, so
            // the reader's position stays correct in every case.
            if (networkChild != null)
            {

                IProjectileConfigOwner projConfigOwner = networkChild.GetComponent<IProjectileConfigOwner>();

                if (projConfigOwner != null)
                {
                    Projectile projectile = projConfigOwner.GetProjectile(_netId1, _netId2);

                    return projectile;
                }
            }
            return null;
        }

        /// <summary>
        /// Registers Prefab with Mirror's ClientScene using this projectile's spawn and unspawn
        /// handlers. It then recurses into any ICustomNetworkSpawner on the prefab and into a
        /// Grenade's explosionConfig, so the prefabs those spawn are registered too. A null Prefab
        /// is skipped.
        /// </summary>
        public void SetCustomPrefabs()
        {
            if (Prefab != null)
            {
                ClientScene.RegisterPrefab(Prefab, SpawnObject, UnSpawnObject);

                ICustomNetworkSpawner _networkSpawner = Prefab.GetComponent<ICustomNetworkSpawner>();
                if (_networkSpawner != null)
                {
                    _networkSpawner.SetCustomPrefabs();
                }

                Grenade _grenade = Prefab.GetComponent<Grenade>();
                if (_grenade != null)
                {
                    _grenade.explosionConfig.SetCustomPrefabs();
                }
            }
        }

        public void InitProjectileConfig(IProjectileConfigOwner Owner, byte netId1, byte netId2)
        {
            this.Owner = Owner;
            this.netId1 = netId1;
            this.netId2 = netId2;
        }

        /// <summary>
        /// Client-side spawn handler: the instance comes from PreloadManager.Spawn rather than a
        /// direct Instantiate.
        /// </summary>
        GameObject SpawnObject(SpawnMessage msg)
        {
            return PreloadManager.Spawn(Prefab);
        }
        void UnSpawnObject(GameObject spawned)
        {
            // The server didn't really destroy the object so the client should not Destroy() it
        }

        public float Time;
        public float HorizontalAngle;
        public GameObject Prefab;

        public Vector3 Position = Vector3.zero;
        public float Speed = 1;

        /// <summary>
        /// Defaults to -1, which the constructor sets again.
        /// </summary>
        public int HitBloodFXid = -1;

        public Vector2 HitDirection;

        public string EffectKey = "";

        public int HitSFXid_woosh;
        public int HitSFXid_hit;
        public int HitSFXid_guard;
        public int HitSFXid_parry;

        [Header("DMG")]
        public float Damage;

        public float KnockDown;
        public float KnockDownAir;


        public float Stagger;
        public StaggerTypes StaggerType = StaggerTypes.Normal;


        public float CutDamage;

        public float ParryWindow_Open;
        public float ParryWindow_Close;
        public bool DestroyOnTargetAfterParry = true;


        public bool HitEnemy = true;



        public HitStopframeParam HitStopframe;

        [Header("Physical")]
        public float Push_MaxSpeed = 0.0f;
        public float Push;
        public float Push_Knockdown;
        public float PushUp;
        public float PushUp_Knockdown;

        public float PushAir;
        public float PushUpAir;
        public float PushAir_Knockdown;
        public float PushUpAir_Knockdown;


        public float GuardDmg;

        public bool Knockdown_Launch;
        public bool Knockdown_Twirl;
        public float KnockdownStayTime = 0f;

        [Header("Collisions")]
        public bool DestroyOnTarget;
        public bool DestroyOnWall;


        public bool HitAlly;

        public bool ForceDestroyEnviro;


        public BuffElementArray BuffArray = new BuffElementArray();

        /// <summary>
        /// Sets the -1 blood effect id and a fresh BuffArray again for instances created in code.
        /// </summary>
        public Projectile()
        {
            HitBloodFXid = -1;
            BuffArray = new BuffElementArray();
        }


        /// <summary>
        /// The same nine-parameter damage sum as Hit.GetFullDamage, applied to this projectile's
        /// Damage and BuffArray.
        /// </summary>
        public static float GetFullDamage(Projectile hit)
        {
            if (hit.BuffArray == null)
            {
                return hit.Damage;
            }

            float FullDamage = 0;

            for (int i = 0; i < 9; i++)
            {
                float _baseDmg = 0;
                if (i == 0)
                {
                    _baseDmg = hit.Damage;
                }
                FullDamage += hit.BuffArray.ModifyFloatParameter(BuffComponent.PARAMETER_FLOAT_DAMAGE_BONUS[i], _baseDmg, null, null);
            }

            return FullDamage;
        }


        /// <summary>
        /// Uses the same parameter ids as the matching Hit queries, read from the projectile's own
        /// BuffArray.
        /// </summary>
        public bool BuffAttackHitIgnoreGuard(IBuffTarget target)
        {
            return BuffArray.ModifyBoolParameter(target, 24, false);
        }
        public bool BuffAttackHitSphericalAttack(IBuffTarget target)
        {
            return BuffArray.ModifyBoolParameter(target, 29, false);
        }
        public bool BuffAttackHitInvertAttack(IBuffTarget target)
        {
            return BuffArray.ModifyBoolParameter(target, 101, false);
        }
    }



    public enum StaggerTypes
    {
        Normal,
        Fire,
        Electricity,
    }



    /// <summary>
    /// Set once by GetAttackId; after that, later edits to Attacks or to their UnicalId values do
    /// not reach the cache.
    /// </summary>
    bool unicalIdCacheInitialization = false;
    /// <summary>
    /// Indexed by UnicalId; each entry holds an Attacks index, or -1 when no attack carries that
    /// id.
    /// </summary>
    int[] unicalIdCache;



    /// <summary>
    /// Fills Hitbox from hit HitId of attack AttackId and returns whether one was set. No hits, an
    /// out-of-range HitId or an empty Hitboxes list clean the hitbox and return false. A single
    /// hitbox is used as is and direction is ignored. With several, direction is placed among the
    /// Hitboxes_DirectionBlend thresholds: at or below the first gives the first hitbox, at or
    /// above the last gives the last, and between two thresholds the neighbours are blended.
    /// AttackId is not range-checked.
    /// </summary>
    public bool LoadHitbox(int AttackId, int HitId, WeaponHitbox Hitbox, float direction)
    {

        if (Attacks[AttackId].Hits.Length == 0)
        {
            Hitbox.Clean();
            return false;
        }
        if (Attacks[AttackId].Hits.Length <= HitId)
        {
            Hitbox.Clean();
            return false;
        }

        if (Attacks[AttackId].Hits[HitId].Hitboxes.Length == 0)
        {
            Hitbox.Clean();
            return false;
        }
        else if (Attacks[AttackId].Hits[HitId].Hitboxes.Length == 1)
        {
            HitboxKonfig.SetHitbox(Attacks[AttackId].Hits[HitId].Hitboxes[0], Hitbox, 0);
        }
        else
        {
            // Example with thresholds [0, 0.5, 1] and hitboxes [A, B, C]: a direction of -0.2
            // returns A here.
            if (direction <= Attacks[AttackId].Hits[HitId].Hitboxes_DirectionBlend[0])
            {
                HitboxKonfig.SetHitbox(Attacks[AttackId].Hits[HitId].Hitboxes[0], Hitbox, 0);
                return true;
            }
            for (int i = 1; i < Attacks[AttackId].Hits[HitId].Hitboxes.Length; i++)
            {
                // A direction of 0.25 stops at i = 1 and blends A with B. A direction of 0.5
                // passes i = 1, because it is not below 0.5, and stops at i = 2.
                if (direction < Attacks[AttackId].Hits[HitId].Hitboxes_DirectionBlend[i])
                {
                    // An exact match on the lower threshold, such as 0.5 at i = 2, sets B alone
                    // rather than blending with an alpha of 0.
                    if (direction == Attacks[AttackId].Hits[HitId].Hitboxes_DirectionBlend[i - 1])
                    {
                        HitboxKonfig.SetHitbox(Attacks[AttackId].Hits[HitId].Hitboxes[i - 1], Hitbox, i - 1);
                        return true;
                    }

                    // Alpha runs from 0 to 1 across the bracket, for example (0.25 - 0) / (0.5 -
                    // 0) = 0.5 for a direction of 0.25. Thresholds must strictly increase, or the
                    // divisor can be zero or negative.
                    float _alpha = (direction - Attacks[AttackId].Hits[HitId].Hitboxes_DirectionBlend[i - 1])
                        / (Attacks[AttackId].Hits[HitId].Hitboxes_DirectionBlend[i] - Attacks[AttackId].Hits[HitId].Hitboxes_DirectionBlend[i - 1]);
                    HitboxKonfig.SetHitboxBlended(
                        Attacks[AttackId].Hits[HitId].Hitboxes[i - 1],
                        Attacks[AttackId].Hits[HitId].Hitboxes[i],
                        _alpha,
                        Hitbox, i - 1, i);
                    return true;
                }
            }
            // Reached when the direction is at or above every threshold, such as 1.2, so the last
            // hitbox (C) is used with its own index.
            HitboxKonfig.SetHitbox(Attacks[AttackId].Hits[HitId].Hitboxes[Attacks[AttackId].Hits[HitId].Hitboxes.Length - 1], Hitbox, Attacks[AttackId].Hits[HitId].Hitboxes.Length - 1);
        }
        return true;
    }

    /// <summary>
    /// Turns a UnicalId into an index in Attacks and returns -1 for ids that are negative, too
    /// large or not assigned to any attack. The cache has as many entries as the largest UnicalId
    /// plus one; with an empty Attacks list it has one entry holding -1.
    /// </summary>
    public int GetAttackId(int uniqueid)
    {
        if(!unicalIdCacheInitialization)
        {
            int _max = 0;
            for (int i = 0, iMax = Attacks.Length; i < iMax; i++)
            {
                if (_max < Attacks[i].UnicalId) _max = Attacks[i].UnicalId;
            }
            _max++;
            unicalIdCache = new int[_max];
            for (int i = 0, iMax = unicalIdCache.Length; i < iMax; i++)
            {
                unicalIdCache[i] = -1;
            }
            // Example: UnicalIds [3, -1, 0] give a four-entry cache [2, -1, -1, 0]. If two attacks
            // share a UnicalId, the later index wins.
            for (int i = 0, iMax = Attacks.Length; i < iMax; i++)
            {
                if (Attacks[i].UnicalId >= 0)
                {
                    unicalIdCache[Attacks[i].UnicalId] = i;
                }
            }

            unicalIdCacheInitialization = true;
        }
        if (uniqueid >= 0 && uniqueid < unicalIdCache.Length)
        {
            return unicalIdCache[uniqueid];
        }

        return -1;
    }

    /// <summary>
    /// Returns true when the client's attack differs from the server's and is not one of the server
    /// attack's listed follow-ups, meaning the client is out of step. serverAttackId indexes
    /// Attacks directly and is not range-checked; follow-up ids are resolved through GetAttackId.
    /// </summary>
    public bool ShouldSynchronizeAttack(int clientAttackId, int serverAttackId)
    {
        // Check if attacks don't match in the first place
        if (clientAttackId == serverAttackId)
        {
            return false;
        }
        // Check if client's current attack is linked to the server's attack 
        int _attackClientNextCount = Attacks[serverAttackId].NextAttacks.Length;
        // Example: server attack 2 lists a follow-up whose UnicalId maps to index 5, so a client
        // on 5 returns false and a client on 7 returns true.
        for (int i = 0; i < _attackClientNextCount; i++)
        {
            if (GetAttackId(Attacks[serverAttackId].NextAttacks[i].NextAttack_Id) == clientAttackId)
            {
                return false;
            }
        }
        


        return true;
    }




    #region Projectile Configuration
    bool isProjectileConfigInitialized = false;

    /// <summary>
    /// Runs InitProjectileConfig first so every projectile has its owner and indices before its
    /// prefab is registered.
    /// </summary>
    public void SetCustomPrefabs()
    {
        InitProjectileConfig();

        int Count = Attacks.Length;
        for (int i = 0; i < Count; i++)
        {
            Attacks[i].SetCustomPrefabs();
        }
    }


    /// <summary>
    /// The flag makes the ids get assigned only once, whichever caller runs first.
    /// </summary>
    public void InitProjectileConfig()
    {
        if (isProjectileConfigInitialized)
        {
            return;
        }
        isProjectileConfigInitialized = true;

        int Count = Attacks.Length;
        for (int i = 0; i < Count; i++)
        {
            // Attack indices are cast to byte for netId1, so only the first 256 attacks get
            // distinct ids.
            Attacks[i].InitProjectileConfig(this, (byte)i);
        }
    }

    /// <summary>
    /// Reverses the ids assigned above: netId1 picks the attack and netId2 its projectile, and any
    /// out-of-range pair returns null.
    /// </summary>
    public AttacksConfig.Projectile GetProjectile(byte netId1, byte netId2)
    {
        if (netId1 >= 0 && netId1 < Attacks.Length)
        {
            if (netId2 >= 0 && netId2 < Attacks[netId1].Projectiles.Length)
            {
                return Attacks[netId1].Projectiles[netId2];
            }
        }
        return null;
    }

    #endregion


    /// <summary>
    /// Looked up with GetComponent on first access and then cached. If the object has no
    /// NetworkChild, the field stays null and the lookup runs again on each access.
    /// </summary>
    public NetworkChild NetworkChild
    {
        get
        {
            if (networkChild_ == null)
            {
                networkChild_ = GetComponent<NetworkChild>();
            }
            return networkChild_;
        }
    }

    NetworkChild networkChild_;
    /// <summary>
    /// Set by the child start callbacks below and both cleared on network destroy; IsOffline is
    /// true only while neither is set.
    /// </summary>
    bool netServer = false;
    bool netClient = false;
    public bool IsOffline()
    {
        return !netServer && !netClient;
    }

    // Called when NetworkServer destroys this NetworkIdentity
    public void OnChildNetworkDestroy()
    {
        netServer = false;
        netClient = false;
    }
    public void OnChildStartServer()
    {
        netServer = true;
    }

    public void OnChildStartClient()
    {
        netClient = true;
    }

    public void OnChildStartLocalPlayer()
    {
    }
    public void OnChildStartAuthority()
    {
    }
    public void OnChildStopAuthority()
    {
    }

    /// <summary>
    /// Reports no changes, and the serialize methods below write and read nothing, so this
    /// component adds no state of its own to its NetworkChild's sync.
    /// </summary>
    public virtual bool IsChildDirty()
    {
        return false;
    }
    public void ClearChildDirty()
    {
    }
    public void SetChildDirty()
    {
    }

    public void OnChildSerializeAll(NetworkWriter writer)
    {
    }
    public void OnChildSerializeDelta(NetworkWriter writer)
    {
    }
    public void OnChildDeserializeAll(NetworkReader reader)
    {
    }
    public void OnChildDeserializeDelta(NetworkReader reader)
    {
    }

    #region interfaces



    /// <summary>
    /// Lets Projectile.NetworkDeserialize find, on the receiving side, the component that turns the
    /// two byte ids back into a Projectile.
    /// </summary>
    public interface IProjectileConfigOwner : INetworkChildBehaviour
    {
        void InitProjectileConfig();
        AttacksConfig.Projectile GetProjectile(byte netId1, byte netId2);
    }
    #endregion
}
