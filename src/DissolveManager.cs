/*
 * Runs timed dissolve effects for two kinds of entries, both held in static sets that every
 * DissolveManager shares: groups of cut skins (DissolveInstance), added through SkinCut events,
 * and single renderers (DissolveRendererInstance), added through the static AddDissolveRenderer
 * overloads. Each frame, every entry moves its lerp value through a cooldown at IdleSpeed and then
 * through a dissolve span at Speed. Once past the cooldown, its materials get _DissolveLerp = 1 -
 * progress. When lerp reaches cooldown + dissolve, the entry destroys its copied materials and is
 * removed afterwards through a pending set. The blood setting picks which pair of timings applies.
 */
using UnityEngine;
using System.Collections.Generic;
using SolvaVo.FreeBlades;

public class DissolveManager : MonoBehaviour
{
    /// <summary>
    /// Seconds of cooldown and dissolve used when Settings.Values.Gameplay_Blood is on.
    /// </summary>
    [Header("Standard")]
    public float CooldownTime = 2f;
    public float DisolveTime = 2f;

    /// <summary>
    /// Used when blood is off; CensoredCooldownTime has no initializer, so it is 0 unless set in
    /// the inspector, and the dissolve then starts at once.
    /// </summary>
    [Header("No blood & gore")]
    public float CensoredCooldownTime;
    public float CensoredDisolveTime = .5f;

    /// <summary>
    /// Counter that gives each DissolveInstance its Id: the constructor reads it and AddDissolve
    /// then increments it, so the first group gets 0, the next 1, and so on.
    /// </summary>
    private static int Dissolves = 0;
    private static HashSet<DissolveInstance> DissolveInstances = new HashSet<DissolveInstance>();
    /// <summary>
    /// Entries that finish are collected here and removed after the foreach, because a HashSet
    /// cannot be changed while it is being enumerated.
    /// </summary>
    private static HashSet<DissolveInstance> ToRemove = new HashSet<DissolveInstance>();
    private static HashSet<DissolveRendererInstance> DissolveRendererInstances = new HashSet<DissolveRendererInstance>();
    private static HashSet<DissolveRendererInstance> ToRemoveRenderer = new HashSet<DissolveRendererInstance>();
    /// <summary>
    /// Lets Update return at once when nothing is registered; each add sets it to true.
    /// </summary>
    private static bool Active = false;

    private float _cooldownTime
    {
        get
        {
            return Settings.Values.Gameplay_Blood ? CooldownTime : CensoredCooldownTime;
        }
    }

    private float _disolveTime
    {
        get
        {
            return Settings.Values.Gameplay_Blood ? DisolveTime : CensoredDisolveTime;
        }
    }

    private void OnEnable()
    {
        SkinCut.OnDissolveAction += AddDissolve;
        SkinCut.OnDissolveAddAction += AddToDissolve;
    }

    private void OnDisable()
    {
        SkinCut.OnDissolveAction -= AddDissolve;
        SkinCut.OnDissolveAddAction -= AddToDissolve;
    }

    /// <summary>
    /// Starts a new dissolve group for a skin; the DissolveInstance constructor copies its
    /// materials and stamps the skin with the new Id.
    /// </summary>
    private void AddDissolve(SkinCut _Skin)
    {
        Active = true;
        DissolveInstances.Add(new DissolveInstance(_Skin));
        Dissolves++;
    }

    /// <summary>
    /// Joins a skin to an existing group by linear search on Id; if no group has that Id, nothing
    /// happens. The skin also gets a back reference to the group it joined.
    /// </summary>
    private void AddToDissolve(SkinCut _Skin, int DissolveInstanceId)
    {
        foreach (DissolveInstance Instance in DissolveInstances)
        {
            if (Instance.Id == DissolveInstanceId)
            {
                Instance.Skins.Add(_Skin);
                _Skin.Dissolve = Instance;
                break;
            }
        }
    }

    public static bool HasDissolveWithId(int DissolveInstanceId)
    {
        foreach (DissolveInstance Instance in DissolveInstances)
        {
            if (Instance.Id == DissolveInstanceId)
            {
                return true;
            }
        }

        return false;
    }

    public static Material[] GetDissolveMats(int DissolveInstanceId)
    {
        foreach (DissolveInstance Instance in DissolveInstances)
        {
            if (Instance.Id == DissolveInstanceId)
            {
                return Instance.Mats;
            }
        }

        return null;
    }

    /// <summary>
    /// Detaches the character FX manager from the group with this Id, so Update stops writing its
    /// reflection value.
    /// </summary>
    public static void ClearCorePrefabFromDissolve(int DissolveInstanceId)
    {
        foreach (DissolveInstance Instance in DissolveInstances)
        {
            if (Instance.Id == DissolveInstanceId)
            {
                if (Instance.HasCfm)
                {
                    Instance.HasCfm = false;
                    Instance.cfm = null;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Each overload registers one renderer entry and returns it so the caller can change its
    /// speeds or flags; the MeshRenderer overload alone lets the caller choose whether the object
    /// is destroyed at the end.
    /// </summary>
    public static DissolveRendererInstance AddDissolveRenderer(MeshRenderer _Rend, bool Destroyable = true)
    {
        Active = true;
        DissolveRendererInstance Instance = new DissolveRendererInstance(_Rend, Destroyable);
        DissolveRendererInstances.Add(Instance);
        return Instance;
    }

    /// <summary>
    /// Takes the ragdoll's renderer but records the ragdoll's GameObject as the owner, and never
    /// destroys it.
    /// </summary>
    public static DissolveRendererInstance AddDissolveRenderer(WeaponRagdoll _Rend)
    {
        Active = true;
        DissolveRendererInstance Instance = new DissolveRendererInstance(_Rend.Rend, _Rend.gameObject, false);
        DissolveRendererInstances.Add(Instance);
        return Instance;
    }

    public static DissolveRendererInstance AddDissolveRenderer(SkinnedMeshRenderer _Rend)
    {
        Active = true;
        DissolveRendererInstance Instance = new DissolveRendererInstance(_Rend);
        DissolveRendererInstances.Add(Instance);
        return Instance;
    }

    public static DissolveRendererInstance AddDissolveRenderer(LANSALIX.StaticCutComponent _Rend)
    {
        Active = true;
        DissolveRendererInstance Instance = new DissolveRendererInstance(_Rend);
        DissolveRendererInstances.Add(Instance);
        return Instance;
    }

    /// <summary>
    /// Scratch values shared by the loops in Update; DisLerp is the dissolve progress of the entry
    /// being processed.
    /// </summary>
    private float DisLerp;
    private bool Removed;

    void Update()
    {
        if (!Active) return;

        if (DissolveInstances.Count > 0)
        {
            foreach (DissolveInstance Instance in DissolveInstances)
            {
                float cooldown = _cooldownTime;
                float disolve = _disolveTime;

                // Custom-time groups use 1 second for both phases, so only their IdleSpeed and
                // Speed set the real length, e.g. Speed 2 dissolves in half a second.
                if (Instance.CustomTime)
                {
                    cooldown = 1f;
                    disolve = 1f;
                }

                //cooldown
                if (Instance.lerp < cooldown)
                {
                    // The increment is clamped to the cooldown; the next frame lerp is no longer
                    // below it and takes the dissolve branch.
                    Instance.lerp += Time.deltaTime * Instance.IdleSpeed;
                    if (Instance.lerp > cooldown)
                        Instance.lerp = cooldown; //dont go over limit
                }
                else //go disolve
                {
                    Instance.lerp += Time.deltaTime * Instance.Speed;
                }

                if (Instance.lerp > cooldown)
                {
                    // The dissolve sound plays once per group: it is attached to the first skin
                    // still alive, or played at the position saved at creation if every skin is
                    // gone.
                    if (!Instance.Sfx)
                    {
                        bool NoFound = true;
                        foreach (SkinCut Skin in Instance.Skins)
                        {
                            if (Skin != null)
                            {
                                Instance.Sfx = true;
                                NoFound = false;
                                SFXManager.PlaySfx(SFXManager.SfxType.Dissolve, 1, Skin.transform);
                                break;
                            }
                        }

                        if (NoFound)
                        {
                            Instance.Sfx = true;
                            SFXManager.PlaySfxAtPosition(SFXManager.SfxType.Dissolve, 1, Instance.SfxPos);
                        }
                    }

                    // Progress past the cooldown as a share of the dissolve span, e.g. cooldown 2,
                    // dissolve 2 and lerp 3 give 0.5, so _DissolveLerp becomes 0.5.
                    DisLerp = (Instance.lerp - cooldown) / disolve;
                    // A character FX manager follows only the newest group that claimed it; an
                    // older group with a stale Id skips the update here.
                    if (Instance.HasCfm && Instance.Id == Instance.cfm.DissolveReflectionId)
                    {
                        Instance.SetCfmValue(DisLerp);
                    }
                    for (int i = 0; i < Instance.Mats.Length; i++)
                    {
                        if (Instance.Mats[i])
                        {
                            Instance.Mats[i].SetFloat("_DissolveLerp", 1 - DisLerp);
                        }
                    }
                }
                else if (Instance.HasCfm)
                {
                    // Still in cooldown: holds the reflection value at 0; SetCfmValue drops the
                    // reference if another group has since claimed the manager.
                    Instance.SetCfmValue(0);
                }

                // Finished at cooldown + dissolve seconds of scaled progress, e.g. 4 with the
                // default 2 and 2.
                if (Instance.lerp >= (disolve + cooldown))
                {
                    CancelInvoke();

                    foreach (SkinCut Skin in Instance.Skins)
                    {
                        // Only skins whose id still points at this group have their cut removed; a
                        // skin stamped with another group's Id is left for that group.
                        if (Skin != null && Skin.DissolveInstanceId == Instance.Id)
                        {
                            Skin.RemoveCurrentSkinCut();
                        }
                    }

                    for (int i = 0; i < Instance.Mats.Length; i++)
                    {
                        if (Instance.Mats[i])
                        {
                            // These are the copies made in the constructor, so destroying them
                            // leaves the source materials untouched.
                            Destroy(Instance.Mats[i]);
                        }
                    }

                    ToRemove.Add(Instance);
                }
            }

            if (ToRemove.Count > 0)
            {
                foreach (var remove in ToRemove)
                {
                    DissolveInstances.Remove(remove);
                    Removed = true;
                }
                ToRemove.Clear();
            }
        }

        if (DissolveRendererInstances.Count > 0)
        {
            foreach (DissolveRendererInstance Instance in DissolveRendererInstances)
            {
                //cooldown
                if (Instance.lerp <= _cooldownTime)
                {
                    // Unlike the skin groups, this increment is not clamped, so any overshoot past
                    // the cooldown carries into the dissolve phase.
                    Instance.lerp += Time.deltaTime * Instance.IdleSpeed;
                }
                else //go disolve
                {
                    Instance.lerp += Time.deltaTime * Instance.Speed;
                }

                if (Instance.lerp > _cooldownTime)
                {
                    DisLerp = (Instance.lerp - _cooldownTime) / _disolveTime;
                    foreach (Material mat in Instance.Mats)
                    {
                        if (mat)
                        {
                            mat.SetFloat("_DissolveLerp", 1 - DisLerp);
                        }
                    }
                }

                if (Instance.lerp >= (_disolveTime + _cooldownTime))
                {
                    CancelInvoke();
                    // Skinned renderers never destroy or message their object. The other entries
                    // either destroy the object or, if not destroyable, ask it through SendMessage
                    // to restart, ignoring objects without such a method.
                    if (!Instance.Skin && Instance.Obj)
                    {
                        if (Instance.Destroyable)
                        {
                            Destroy(Instance.Obj);
                        }
                        else
                        {
                            Instance.Obj.SendMessage("RestartAdditionalObject", SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    for (int i = 0; i < Instance.Mats.Length; i++)
                    {
                        if (Instance.Mats[i] != null)
                        {
                            Destroy(Instance.Mats[i]);
                        }
                    }

                    ToRemoveRenderer.Add(Instance);
                }
            }

            if (ToRemoveRenderer.Count > 0)
            {
                foreach (var remove in ToRemoveRenderer)
                {
                    DissolveRendererInstances.Remove(remove);
                    Removed = true;
                }
                ToRemoveRenderer.Clear();
            }

            // Removed is set by either removal pass; when both sets are then empty, Active goes
            // off and Update returns early until something new is added.
            if (Removed)
            {
                Removed = false;
                if (DissolveInstances.Count == 0 && DissolveRendererInstances.Count == 0)
                {
                    Active = false;
                }
            }
        }
    }

    /// <summary>
    /// Dissolve state for one group of cut skins that share one set of copied materials and fade
    /// together.
    /// </summary>
    public class DissolveInstance
    {
        public int Id;
        public Material[] Mats;
        public float lerp;
        public bool Sfx;
        public Vector3 SfxPos;
        public HashSet<SkinCut> Skins;
        public float IdleSpeed = 1f;
        public float Speed = 1f;
        public bool CustomTime;

        /// <summary>
        /// Looked up once for the class; ActivateMaterial compares against it to find character
        /// materials.
        /// </summary>
        private static readonly Shader CharacterShader = Shader.Find("Mass Standard/Character");

        public bool HasCfm;
        public FX.CharacterFxManager cfm;

        /// <summary>
        /// Copies every combined-mesh material and assigns the same array to every skinned renderer
        /// of the cut, so all its parts fade in step.
        /// </summary>
        public DissolveInstance(SkinCut _Skin)
        {
            lerp = 0;
            Sfx = false;
            Skins = new HashSet<SkinCut>();
            Skins.Add(_Skin);
            IdleSpeed = _Skin.DissolveIdleSpeed;
            Speed = _Skin.DissolveSpeed;
            CustomTime = _Skin.DissolveCustomTimes;
            Id = Dissolves;
            _Skin.DissolveInstanceId = Id;
            SfxPos = _Skin.transform.position;

            Mats = new Material[_Skin.SkinCutInfo.CombinedMesh.Materials.Length];

            for (int i = 0; i < _Skin.SkinCutInfo.CombinedMesh.Materials.Length; i++)
            {
                Mats[i] = new Material(_Skin.SkinCutInfo.CombinedMesh.Materials[i]);
                ActivateMaterial(Mats[i]);
            }

            for (int i = 0; i < _Skin.Skins.Length; i++)
            {
                _Skin.Skins[i].sharedMaterials = Mats;
            }

            //reflection handle
            cfm = _Skin.CharacterFx;
            // Claims the character FX manager by writing this Id into it; a later group on the
            // same character takes it over.
            HasCfm = cfm != null;
            if (HasCfm)
            {
                cfm.DissolveReflectionId = Id;
            }

        }

        /// <summary>
        /// Writes the reflection value only while the manager still carries this group's Id;
        /// otherwise it drops the reference for good.
        /// </summary>
        public void SetCfmValue(float value)
        {
            if (cfm == null || cfm.DissolveReflectionId != Id)
            {
                HasCfm = false;
                cfm = null;
            }
            else
            {
                cfm.DissolveReflectionValue = value;
            }
        }

        /// <summary>
        /// Makes a copy render as an opaque alpha-tested dissolve: keywords on, blend One/Zero with
        /// depth writes, and queue 2450, Unity's AlphaTest queue.
        /// </summary>
        private void ActivateMaterial(Material mat)
        {
            mat.EnableKeyword("_DISSOLVE_ON");
            mat.EnableKeyword("_BLOOD");

            // Only for the character shader: turns off its extra effect keywords and sets _Cull to
            // 0 (CullMode.Off) so the cut interior stays visible.
            if (mat.shader == CharacterShader)
            {
                mat.DisableKeyword("_DOUBLE_SIDED");
                mat.DisableKeyword("_HAIRGLOW");
                mat.DisableKeyword("_BUFFS");
                mat.DisableKeyword("_HERORIM");
                mat.SetInt("_IsDoubleSided", 1);
                mat.SetInt("_Cull", 0);
            }

            mat.SetOverrideTag("RenderType", "TransparentCutout");

            mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
            mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
            mat.SetInt("_ZWrite", 1);
            mat.DisableKeyword("_ALPHATEST_ON");
            mat.DisableKeyword("_ALPHABLEND_ON");
            mat.DisableKeyword("_ALPHAPREMULTIPLY_ON");
            mat.renderQueue = 2450;
        }
    }

    /// <summary>
    /// Dissolve state for a single renderer or static cut object; it always uses the manager's
    /// standard or censored timings.
    /// </summary>
    public class DissolveRendererInstance
    {
        public float lerp;
        public GameObject Obj;
        public bool Skin;
        public Material[] Mats;
        public bool Sfx;
        public Vector3 SfxPos;
        public float IdleSpeed = 1f;
        public float Speed = 1f;
        public bool Destroyable;

        /// <summary>
        /// Renderer.materials returns per-renderer instances in Unity, so the edits and the later
        /// Destroy affect only this renderer's copies.
        /// </summary>
        public DissolveRendererInstance(Renderer _Rend, bool _Destroyable)
        {
            Mats = _Rend.materials;
            Sfx = false;
            SfxPos = _Rend.transform.position;
            Destroyable = _Destroyable;
            IdleSpeed = 1f;
            Speed = 1f;
            InitMaterials();
            _Rend.materials = Mats;
            Obj = _Rend.gameObject;
        }

        /// <summary>
        /// The static cut component's material is copied explicitly and the copy is assigned back
        /// to it, so the component renders the dissolving copy.
        /// </summary>
        public DissolveRendererInstance(LANSALIX.StaticCutComponent StaticCutComponent)
        {
            Mats = new Material[]
            {
                new Material(StaticCutComponent.ObjectMaterial)
            };

            Sfx = false;
            SfxPos = StaticCutComponent.transform.position;
            Destroyable = false;
            IdleSpeed = StaticCutComponent.DissolveIdleSpeed;
            Speed = StaticCutComponent.DissolveSpeed;
            InitMaterials();
            StaticCutComponent.ObjectMaterial = Mats[0];
            Obj = StaticCutComponent.gameObject;
        }

        public DissolveRendererInstance(SkinnedMeshRenderer _Rend)
        {
            Mats = _Rend.materials;
            Sfx = false;
            SfxPos = _Rend.transform.position;
            Destroyable = false;
            IdleSpeed = 1f;
            Speed = 1f;
            InitMaterials();
            _Rend.materials = Mats;
            Obj = _Rend.gameObject;

            Skin = true;
        }

        public DissolveRendererInstance(Renderer _Rend, GameObject Parent, bool _Destroyable)
        {
            Mats = _Rend.materials;
            Sfx = false;
            SfxPos = _Rend.transform.position;
            Destroyable = _Destroyable;
            IdleSpeed = 1f;
            Speed = 1f;
            InitMaterials();
            _Rend.materials = Mats;
            Obj = Parent;
        }

        /// <summary>
        /// Same setup as ActivateMaterial, but for every shader, and it also sets _DissolveLerp to
        /// 1, the fully visible starting value.
        /// </summary>
        private void InitMaterials()
        {
            foreach (Material mat in Mats)
            {
                mat.EnableKeyword("_DISSOLVE_ON");
                mat.EnableKeyword("_BLOOD");
                mat.DisableKeyword("_DOUBLE_SIDED");
                mat.DisableKeyword("_HAIRGLOW");
                mat.DisableKeyword("_BUFFS");
                mat.DisableKeyword("_HERORIM");
                mat.SetOverrideTag("RenderType", "TransparentCutout");

                mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                mat.SetFloat("_DissolveLerp", 1f);
                mat.SetInt("_ZWrite", 1);
                mat.DisableKeyword("_ALPHATEST_ON");
                mat.DisableKeyword("_ALPHABLEND_ON");
                mat.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                mat.renderQueue = 2450;
            }
        }
    }
}
