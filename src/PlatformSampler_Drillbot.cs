/*
 * Drillbot variant that keeps the base ground sampling and cooldowns but plays its own effects and
 * sounds through Hero.CharacterFx. AllowEvent gates each event on the type's Timer and on the
 * ground at the exact pivot not being None; the material only gates and never picks assets.
 * Footsteps all use type 1, big steps add a camera shake, and the three movement events share type
 * 19 and its single cooldown.
 */
using FX;
using SolvaVo;
using SolvaVo.FreeBlades;
using SolvaVo.VirtualCamera;
using SFX;
using UnityEngine;

public class PlatformSampler_Drillbot : PlatformSampler
{
    /// <summary>
    /// A negative FX id skips the particle. Each SFX array is indexed by the event's pivot index,
    /// so it must be as long as that type's Pivots.
    /// </summary>
    public int FootstepFX;
    public string[] FootstepSFX;
    public int MovementShortFX;
    public string[] MovementShortSFX;
    public int MovementMedFX;
    public string[] MovementMedSFX;
    public int MovementLongFX;
    public string[] MovementLongSFX;
    /// <summary>
    /// Camera shake settings, used only by FootstepBig.
    /// </summary>
    public int Footstep_CameraShake_Loops = 1;
    public float Footstep_CameraShake_Length = 1f;
    public int Footstep_CameraShake_Type;

    /// <summary>
    /// Once past the cooldown it always resamples, so LastMaterialType can change even when nothing
    /// plays.
    /// </summary>
    private bool AllowEvent(int TypeOfFx, int Pivot = 0)
    {
        if (AnimationEventsPivots[TypeOfFx].Timer > Time.time)
        {
            return false;
        }

        FootstepRaycastHit(AnimationEventsPivots[TypeOfFx].Pivots[Pivot].position);
        if (LastMaterialType == DynamicPlatform.MaterialType.None)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Always uses type 1 whatever IsRunning would say, so LastRunLerp is not refreshed here. The
    /// 0.1 s cooldown is set after the particle starts.
    /// </summary>
    public override void RunFootstepManual(int intParameter)
    {
        int TypeOfFx = 1;
        if (AllowEvent(TypeOfFx, intParameter))
        {
            Vector3 pivotPosition = AnimationEventsPivots[TypeOfFx].Pivots[intParameter].position;
            if (FootstepFX >= 0)
            {
                Hero.CharacterFx.Play(FootstepFX, AnimationEventsPivots[TypeOfFx].Pivots[intParameter], pivotPosition, Quaternion.identity);
            }
            AnimationEventsPivots[TypeOfFx].Timer = Time.time + 0.1f;
            // When a source comes back, it is moved to the pivot so the sound comes from that
            // spot.
            SFXManagerSource sfx = Hero.CharacterFx.PlaySfx(FootstepSFX[intParameter]);
            if (sfx != null)
            {
                sfx.transform.position = pivotPosition;
            }
        }
    }


    public override void FootstepSmall(AnimationEvent evt)
    {
        if (evt.animatorClipInfo.weight < 0.01f)
        {
            return;
        }

        // Small and big footsteps both use type 1 and share its cooldown.
        Play(1, evt.intParameter, FootstepFX, FootstepSFX[evt.intParameter]);
    }

    public override void FootstepBig(AnimationEvent evt)
    {
        if (evt.animatorClipInfo.weight < 0.01f)
        {
            return;
        }

        Play(1, evt.intParameter, FootstepFX, FootstepSFX[evt.intParameter], true);
    }

    public void MovementShort(AnimationEvent evt)
    {
        if (evt.animatorClipInfo.weight < 0.01f)
        {
            return;
        }

        // All three movement events use type 19, so any one of them blocks the others for 0.2 s.
        Play(19, evt.intParameter, MovementShortFX, MovementShortSFX[evt.intParameter]);
    }

    public void MovementMed(AnimationEvent evt)
    {
        if (evt.animatorClipInfo.weight < 0.01f)
        {
            return;
        }

        Play(19, evt.intParameter, MovementMedFX, MovementMedSFX[evt.intParameter]);
    }

    public void MovementLong(AnimationEvent evt)
    {
        if (evt.animatorClipInfo.weight < 0.01f)
        {
            return;
        }

        Play(19, evt.intParameter, MovementLongFX, MovementLongSFX[evt.intParameter]);
    }

    /// <summary>
    /// The 0.2 s cooldown is armed before the particle and sound play. The shake is given the pivot
    /// transform.
    /// </summary>
    private void Play(int id, int intParameter, int CharacterFx, string CharacterSfx, bool CameraShake = false)
    {
        if (AllowEvent(id, intParameter))
        {
            if (CameraShake)
            {
                MassVirtualCameraTarget.AddVirtualCameraEffect(new VirtualCameraShake(AnimationEventsPivots[id].Pivots[intParameter], Footstep_CameraShake_Type, Footstep_CameraShake_Loops, Footstep_CameraShake_Length));
            }
            AnimationEventsPivots[id].Timer = Time.time + 0.2f;
            Vector3 pivotPosition = AnimationEventsPivots[id].Pivots[intParameter].position;
            if (CharacterFx >= 0)
            {
                Hero.CharacterFx.Play(CharacterFx, AnimationEventsPivots[id].Pivots[intParameter], pivotPosition, Quaternion.identity);
            }
            SFXManagerSource sfx = Hero.CharacterFx.PlaySfx(CharacterSfx);
            if (sfx != null)
            {
                sfx.transform.position = pivotPosition;
            }
        }
    }
}
