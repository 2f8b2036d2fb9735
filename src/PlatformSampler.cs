/*
 * Turns animation events on a character into ground-dependent particles and sounds. Each event
 * type indexes AnimationEventsPivots, whose entry supplies spawn pivots and a cooldown Timer, and
 * a call is dropped while Time.time is below that Timer. When ground is sampled,
 * FootstepRaycastHit casts down at a pivot and GenerateFoostep sets the shared LastMaterialType
 * from a DynamicPlatform texture, a GroundMaterial or the scene default. PlayFxOfType and
 * PlayFootstepSound then pick assets by that material and rearm the Timer. Footstep events choose
 * the small or big type from the animator's walk_lerp and guard, which also refresh LastRunLerp
 * for sound selection.
 */
using static DynamicPlatform;
using FX;
using LANSALIX;
using SolvaVo;
using SolvaVo.FreeBlades;
using SolvaVo.VirtualCamera;
using SFX;
using UnityEngine;

public class PlatformSampler : MonoBehaviour
{
    /// <summary>
    /// FxId goes to FXManager.PlayGroundParticle and SfxId to both SFXManager footstep lookups,
    /// alongside the current material.
    /// </summary>
    public int FxId;
    public int SfxId;
    /// <summary>
    /// Used only for footstep sounds; when null, PlayFootstepSound plays nothing.
    /// </summary>
    public SFXManagerSource Source;

    /// <summary>
    /// Indexed by event type: 0 small step, 1 big step, 2 to 18 jumps, lands, dash, attacks and
    /// knockdown, 19 to 28 extras. The Extra
    /// events use indices 19 to 28, so the array must be grown to at least 29 or those events will
    /// index out of range.
    /// </summary>
    public AnimationEventPivot[] AnimationEventsPivots = new AnimationEventPivot[19];

    [System.Serializable]
    public class AnimationEventPivot
    {
        /// <summary>
        /// Chosen by the event's pivot argument. GetPivot falls back to this transform for an
        /// out-of-range or null entry, but the ground-sampling footstep paths index Pivots
        /// directly, so those pivot indices must exist.
        /// </summary>
        public Transform[] Pivots;
        /// <summary>
        /// Time.time until which events of this type are ignored; PlayFxOfType sets it to now plus
        /// the value returned by PlayGroundParticle.
        /// </summary>
        public float Timer;
    }

    /// <summary>
    /// Every entry receives the same forced update or show/hide state from the weapon methods
    /// below.
    /// </summary>
    public WeaponBlendPositions[] WeaponParamScripts;

    public GameCharacter Hero;
    public Animator Anim;
    [Tooltip("Wartość walk_lerp po której zaczną działać FootstepBig")]
    public float WalkLerpStep = 0.5f; 

    /// <summary>
    /// Per-foot flags for HoldFootstep: true means this contact was already sampled, and
    /// ReleaseFootstep clears it. Because they start true, a foot must be released once before its
    /// first hold samples anything.
    /// </summary>
    private bool FootstepLeft = true;
    private bool FootstepRight = true;

    /// <summary>
    /// Used for two decisions: a texture channel above 0.5 selects that channel's material, and
    /// LastRunLerp above 0.5 selects the running footstep clip.
    /// </summary>
    private const float MinMaterialValue = 0.5f;

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor; it restores the
    /// default run threshold.
    /// </summary>
    public void Reset()
    {
        WalkLerpStep = 0.5f;
    }

    private void Start()
    {
        // Falls back to the Animator on the same GameObject; IsRunning reads its parameters, so
        // footstep events need one of the two.
        if (Anim == null)
        {
            Anim = GetComponent<Animator>();
        }
    }

    /// <summary>
    /// Samples the ground under a foot once per contact. Only the first call after ReleaseFootstep
    /// for that foot updates LastMaterialType, and repeats are ignored. It plays nothing itself.
    /// </summary>
    public void HoldFootstep(RaycastHit hit, bool isLeft)
    {
        if (isLeft && !FootstepLeft)
        {
            FootstepLeft = true;
            GenerateFoostep(hit);
        }
        else if (!isLeft && !FootstepRight)
        {
            FootstepRight = true;
            GenerateFoostep(hit);
        }
    }

    public void ReleaseFootstep(bool isLeft)
    {
        if (isLeft)
        {
            FootstepLeft = false;
        }
        else
        {
            FootstepRight = false;
        }
    }

    /// <summary>
    /// Sets LastMaterialType from what the ray hit; a hit with neither component leaves the
    /// previous value in place.
    /// </summary>
    private void GenerateFoostep(RaycastHit hit)
    {
        if (hit.collider.gameObject.GetComponent<DynamicPlatform>())
        {
            DynamicPlatform platform = hit.collider.gameObject.GetComponent<DynamicPlatform>();
            // A platform without Data keeps the previous material.
            if (platform.Data == null)
            {
                return;
            }

            Vector3 barycentric = hit.barycentricCoordinate;
            // InitMeshArrays is called on every sample before uvs and triangles are read; a mesh
            // with no UVs keeps the previous material.
            platform.InitMeshArrays();

            if(platform.uvs.Length == 0)
            {
                return;
            }

            // Each triangle's three vertex indices start at triangleIndex * 3 in triangles; for
            // example, triangle 5 uses entries 15, 16 and 17.
            Vector2 u0 = platform.uvs[platform.triangles[hit.triangleIndex * 3 + 0]];
            Vector2 u1 = platform.uvs[platform.triangles[hit.triangleIndex * 3 + 1]];
            Vector2 u2 = platform.uvs[platform.triangles[hit.triangleIndex * 3 + 2]];

            // Barycentric weights blend the three vertex UVs into the UV at the hit point; for
            // example, weights (0.2, 0.3, 0.5) on UVs (0,0), (1,0), (0,1) give (0.3, 0.5).
            Vector2 test = u0 * barycentric.x + u1 * barycentric.y + u2 * barycentric.z;

            // The UV is scaled to pixel coordinates and truncated, so (0.3, 0.5) on a 256 by 256
            // texture reads pixel (76, 128).
            Color Pixel = platform.Data.Tex.GetPixel((int)(test.x * platform.Data.Tex.width), (int)(test.y * platform.Data.Tex.height));

            int id = 0;

            // Channels are tested in the order r, g, b, a, and a later one overrides an earlier
            // one, so the last channel above 0.5 wins and none above gives id 0. For example, a
            // pixel of (0.8, 0, 0.7, 0) gives 3.
            if (Pixel.r > MinMaterialValue) { id = 1; }
            if (Pixel.g > MinMaterialValue) { id = 2; }
            if (Pixel.b > MinMaterialValue) { id = 3; }
            if (Pixel.a > MinMaterialValue) { id = 4; }

            // MaterialTypes must hold at least five entries for ids 0 to 4.
            LastMaterialType = platform.MaterialTypes[id];
        }
        else if (hit.collider.gameObject.GetComponent<GroundMaterial>())
        {
            GroundMaterial gndMaterial = hit.collider.gameObject.GetComponent<GroundMaterial>();
            if (gndMaterial != null)
            {
                LastMaterialType = gndMaterial.Material;
            }
        }
    }

    public void PlayFxOfType(int TypeOfFx, int pivot = 0)
    {
        // Plays the ground particle for the current material at the resolved pivot. The last
        // argument is true when the character faces +z. The returned value arms this type's
        // cooldown.
        AnimationEventsPivots[TypeOfFx].Timer = Time.time + FXManager.Instance.PlayGroundParticle((int)LastMaterialType, TypeOfFx, FxId, GetPivot(TypeOfFx,pivot), transform.forward.z >= 0);
    }

    public void PlayFootstepSound(int TypeOfFx)
    {
        // The third argument picks the running clip when LastRunLerp exceeds 0.5, which means
        // walk_lerp above 0.8. The volume is also looked up with LastRunLerp.
        var clip = SFXManager.GetFootstepForId(LastMaterialType, SfxId, (LastRunLerp > MinMaterialValue));
        if (clip != null  && Source != null)
        {
            Source.RegisterSource(SFXManager.AudioTypes.SFX);
            Source.clip = clip;
            Source.volume = SFXManager.GetFootstepVolumeForId(LastMaterialType, SfxId, LastRunLerp);
            Source.Play();
        }
    }

    public void PlayEventSound(int TypeOfFx)
    {
        
    }

    /// <summary>
    /// Never returns null: an out-of-range type, an out-of-range pivot index or an empty slot all
    /// fall back to this transform.
    /// </summary>
    private Transform GetPivot(int TypeOfFx, int Pivot = 0)
    {
        if (TypeOfFx < 0 || TypeOfFx >= AnimationEventsPivots.Length)
        {
            return transform;
        }

        if (Pivot >= 0 && Pivot < AnimationEventsPivots[TypeOfFx].Pivots.Length)
        {
            if (AnimationEventsPivots[TypeOfFx].Pivots[Pivot] != null)
            {
                return AnimationEventsPivots[TypeOfFx].Pivots[Pivot];
            }
        }

        return transform;
    }

    /// <summary>
    /// Generic event path: it skips while on cooldown, optionally resamples the ground at the
    /// pivot, and skips when the material is None. Without sampling it reuses whatever the last
    /// sample left. That value starts as None, so such events play nothing until some sample has
    /// run.
    /// </summary>
    public void RunEventOfType(int TypeOfFx, int Pivot = 0, bool SampleGround = false)
    {
        if (AnimationEventsPivots[TypeOfFx].Timer > Time.time)
        {
            return;
        }

        if (SampleGround)
        {
            FootstepRaycastHit(GetPivot(TypeOfFx, Pivot).position);
        }

        if (LastMaterialType == MaterialType.None) {
            return;
        }

        PlayFxOfType(TypeOfFx, Pivot);
    }

    /// <summary>
    /// This two-argument form skips the ground sample and uses the last material.
    /// </summary>
    public virtual void RunFootstepEventOfType(int TypeOfFx, int Pivot = 0)
    {
        if (AnimationEventsPivots[TypeOfFx].Timer > Time.time)
        {
            return;
        }

        if (LastMaterialType == MaterialType.None) {
            return;
        }

        PlayFootstepSound(TypeOfFx);
        PlayFxOfType(TypeOfFx, Pivot);
    }

    /// <summary>
    /// The Connected type's cooldown blocks this one as well. Small (0) and big (1) steps pass each
    /// other as Connected, so they cannot overlap. It always resamples at the exact pivot, then
    /// plays sound and particle; only the particle arms this type's Timer.
    /// </summary>
    public virtual void RunFootstepEventOfType(int TypeOfFx, int Pivot = 0, int Connected = 0)
    {
        if (AnimationEventsPivots[TypeOfFx].Timer > Time.time || AnimationEventsPivots[Connected].Timer > Time.time)
        {
            return;
        }

        FootstepRaycastHit(AnimationEventsPivots[TypeOfFx].Pivots[Pivot].position);
        if (LastMaterialType == MaterialType.None) {
            return;
        }

        PlayFootstepSound(TypeOfFx);
        PlayFxOfType(TypeOfFx, Pivot);
    }

    protected void FootstepRaycastHit(Vector3 Point)
    {
        // The ray starts 0.5 above the point and runs 1 unit down, so ground from 0.5 above to 0.5
        // below the pivot counts, and triggers are ignored. A miss sets the scene's default
        // material rather than keeping the old one.
        if (Physics.Raycast(new Ray(Point + Vector3.up * 0.5f, Vector3.down), out RaycastHit hit, 1f, IK.IkSettings.RaycastMaskStatic, QueryTriggerInteraction.Ignore))
        {
            GenerateFoostep(hit);
        }
        else
        {
            LastMaterialType = SceneLightingManager.GetDefaultMaterial();
        }
    }

    /// <summary>
    /// Reading this has a side effect: each read rescales walk_lerp into LastRunLerp so that 0.6
    /// maps to 0 and 1 to 1. For example, 0.8 gives 0.5, and values below 0.6 go negative. Running
    /// means walk_lerp above WalkLerpStep while guard is under 0.1.
    /// </summary>
    private bool IsRunning
    {
        get
        {
            var walkLerp = Anim.GetFloat("walk_lerp");

            LastRunLerp = (walkLerp - 0.6f) / (1f-0.6f);

            var guard = Anim.GetFloat("guard");
            return walkLerp > WalkLerpStep && guard < 0.1f;
        }
    }

    /// <summary>
    /// Ignores events from clips blended in at under 1% weight. Small and big events take the same
    /// path, so IsRunning, not the event name, decides the step type.
    /// </summary>
    public virtual void FootstepSmall(AnimationEvent evt)
    {
        if (evt.animatorClipInfo.weight < 0.01f)
        {
            return;
        }

        RunFootstepManual(evt.intParameter);
    }

    public virtual void FootstepBig(AnimationEvent evt)
    {
        if (evt.animatorClipInfo.weight < 0.01f)
        {
            return;
        }

        RunFootstepManual(evt.intParameter);
    }

    /// <summary>
    /// intParameter is the pivot index. Running plays type 1 with type 0 as Connected; walking
    /// plays type 0 with type 1 as Connected.
    /// </summary>
    public virtual void RunFootstepManual(int intParameter)
    {
        if (IsRunning)
        {
            PlayFootstepBig(intParameter);
        }
        else
        {
            PlayFootstepSmall(intParameter);
        }
    }

    protected virtual void PlayFootstepSmall(int intParameter)
    {
        RunFootstepEventOfType(0, intParameter,1);
    }

    protected virtual void PlayFootstepBig(int intParameter)
    {
        RunFootstepEventOfType(1, intParameter,0);
    }


    /// <summary>
    /// Jumps, attacks, knockdown lands and extras reuse the last sampled material; only Land,
    /// LandBig and Dash resample the ground first.
    /// </summary>
    public virtual void Jump(int Pivot=0)
    {
        RunEventOfType(2, Pivot);
    }

    public virtual void JumpBig(int Pivot = 0)
    {
        RunEventOfType(3, Pivot);
    }

    public virtual void Land(int Pivot = 0)
    {
        RunEventOfType(4, Pivot,true);
    }

    public virtual void LandBig(int Pivot = 0)
    {
        RunEventOfType(5, Pivot, true);
    }

    public virtual void Dash(int Pivot = 0)
    {
        RunEventOfType(6, Pivot, true);
    }

    public virtual void Attack01(int Pivot = 0)
    {
        RunEventOfType(7, Pivot);
    }

    public virtual void Attack02(int Pivot = 0)
    {
        RunEventOfType(8, Pivot);
    }

    public virtual void Attack03(int Pivot = 0)
    {
        RunEventOfType(9, Pivot);
    }

    public virtual void Attack04(int Pivot = 0)
    {
        RunEventOfType(10, Pivot);
    }

    public virtual void Attack05(int Pivot = 0)
    {
        RunEventOfType(11, Pivot);
    }

    public virtual void Attack06(int Pivot = 0)
    {
        RunEventOfType(12, Pivot);
    }

    public virtual void Attack07(int Pivot = 0)
    {
        RunEventOfType(13, Pivot);
    }

    public virtual void Attack08(int Pivot = 0)
    {
        RunEventOfType(14, Pivot);
    }

    public virtual void Attack09(int Pivot = 0)
    {
        RunEventOfType(15, Pivot);
    }

    public virtual void Attack10(int Pivot = 0)
    {
        RunEventOfType(16, Pivot);
    }

    public virtual void KnockdownLandSmall(int Pivot = 0)
    {
        RunEventOfType(17, Pivot);
    }

    public virtual void KnockdownLandBig(int Pivot = 0)
    {
        // Uses type 18, with its own pivots and cooldown separate from KnockdownLandSmall.
        RunEventOfType(18, Pivot);
    }

    public virtual void Extra01(int Pivot = 0)
    {
        RunEventOfType(19, Pivot);
    }

    public virtual void Extra02(int Pivot = 0)
    {
        RunEventOfType(20, Pivot);
    }

    public virtual void Extra03(int Pivot = 0)
    {
        RunEventOfType(21, Pivot);
    }

    public virtual void Extra04(int Pivot = 0)
    {
        RunEventOfType(22, Pivot);
    }

    public virtual void Extra05(int Pivot = 0)
    {
        RunEventOfType(23, Pivot);
    }

    public virtual void Extra06(int Pivot = 0)
    {
        RunEventOfType(24, Pivot);
    }

    public virtual void Extra07(int Pivot = 0)
    {
        RunEventOfType(25, Pivot);
    }

    public virtual void Extra08(int Pivot = 0)
    {
        RunEventOfType(26, Pivot);
    }

    public virtual void Extra09(int Pivot = 0)
    {
        RunEventOfType(27, Pivot);
    }

    public virtual void Extra10(int Pivot = 0)
    {
        RunEventOfType(28, Pivot);
    }

    /// <summary>
    /// Only on == 0 forces an update; any other value does nothing.
    /// </summary>
    public void WeaponParam(int on)
    {
        for (int i = 0; i < WeaponParamScripts.Length; i++)
        {
            if(on == 0)
            {
                WeaponParamScripts[i].ForceUpdate();
            }
        }
    }

    public void ForceUpdateWeapon(AnimationEvent evt)
    {
        for (int i = 0; i < WeaponParamScripts.Length; i++)
        {
            WeaponParamScripts[i].ForceUpdate();
        }
    }

    /// <summary>
    /// Forces every weapon script into its Show state; ForceUnweld forces Hide.
    /// </summary>
    public void ForceWeld()
    {
        for (int i = 0; i < WeaponParamScripts.Length; i++)
        {
            WeaponParamScripts[i].ForceState(WeaponBlendPositions.HideStates.Show);
        }
    }

    public void ForceUnweld()
    {
        for (int i = 0; i < WeaponParamScripts.Length; i++)
        {
            WeaponParamScripts[i].ForceState(WeaponBlendPositions.HideStates.Hide);
        }
    }

    public void IdleAnimEnd()
    {
        
    }

    /// <summary>
    /// Plays at this transform, independent of ground material and event cooldowns.
    /// </summary>
    public void PlaySFXWeapon(int Id = 0)
    {
      SFXManager.PlaySfx(SFXManager.SfxType.AnimWeapon, Id, transform,0);
    }

    public void PlaySFXKnockdown(int Id = 0)
    {
        SFXManager.PlaySfx(SFXManager.SfxType.AnimKnockdown, Id, transform, 0);
    }

    public void PlaySFXVoice(int Id = 0)
    {
        SFXManager.PlaySfx(SFXManager.SfxType.AnimVoice, Id, transform, 0);
    }

    /// <summary>
    /// Shared with subclasses and overwritten by each sample; None makes the Run event methods stop
    /// before playing.
    /// </summary>
    protected MaterialType LastMaterialType = MaterialType.None;
    /// <summary>
    /// Starts at 1, so footsteps played before the first IsRunning read use the running clip.
    /// </summary>
    protected float LastRunLerp = 1f;
}
