/*
 * Footstep data asset: random walk or run clips with a volume blended between walking and running,
 * plus a set of SFXManagerClip references picked by numeric id for animation events. Callers get a
 * step sound from GetRandomAudioclip and its loudness from GetVolume, and map an event id to a
 * clip with GetOfId.
 */
using SolvaVo.FreeBlades;
using SFX;
using UnityEngine;

[CreateAssetMenu(menuName = "Gameplay/SFX/Footstep")]
public class SFXManagerFootstep : ScriptableObject
{
    [Tooltip("Losowe klipy dostępne dla tego footstepu")]
    public AudioClip[] Clips;
    [Tooltip("Losowe klipy dostępne dla tego footstepu")]
    public AudioClip[] ClipsRun;
    
    [Range(0, 1)]
    public float WalkVolume = 1;
    [Range(0,1)]
    public float RunVolume = 1;

    [Header("Animation Events")]
    public SFXManagerClip Jump;
    public SFXManagerClip JumpBig;
    public SFXManagerClip Land;
    public SFXManagerClip LandBig;
    public SFXManagerClip Dash;
    public SFXManagerClip Attack01, Attack02, Attack03, Attack04, Attack05, Attack06, Attack07, Attack08, Attack09, Attack10;

    public SFXManagerClip KnockdownLandSmall;
    public SFXManagerClip KnockdownLandBig;
    public SFXManagerClip Extra01, Extra02, Extra03, Extra04, Extra05, Extra06, Extra07, Extra08, Extra09, Extra10;

    public AudioClip GetRandomAudioclip(bool Run)
    {
        if (Run)
        {
            // The chosen array must hold at least one clip; Random.Range with int arguments
            // excludes the maximum, so every index from 0 to Length - 1 can be drawn.
            return ClipsRun[UnityEngine.Random.Range(0, ClipsRun.Length)];
        }
        return Clips[UnityEngine.Random.Range(0, Clips.Length)];
    }

    public float GetVolume(float RunLerp)
    {
        // RunLerp 0 gives WalkVolume and 1 gives RunVolume; Mathf.Lerp clamps it, so for example
        // WalkVolume 0.4, RunVolume 1 and RunLerp 0.5 give 0.7.
        return Mathf.Lerp(WalkVolume, RunVolume, RunLerp);
    }

    /// <summary>
    /// Ids 0 and 1 and any id outside 2–28 return null. Ids 2–6 are movement sounds, 7–16 map to
    /// Attack01–Attack10, 17–18 are knockdown landings and 19–28 map to Extra01–Extra10, so for
    /// example id 9 gives Attack03. An unassigned field also returns null, so callers must check
    /// the result.
    /// </summary>
    public SFXManagerClip GetOfId(int id)
    {
        switch(id)
        {
            case 0://Nic
                return null;
            case 1://Nic
                return null;
            case 2://Jump
                return Jump;
            case 3://Jump Big
                return JumpBig;
            case 4://Land
                return Land;
            case 5://Land Big
                return LandBig;
            case 6://Dash
                return Dash;
            case 7://Attack 1
                return Attack01;
            case 8://Attack 2
                return Attack02;
            case 9://Attack 3
                return Attack03;
            case 10://Attack 4
                return Attack04;
            case 11://Attack 5
                return Attack05;
            case 12://Attack 6
                return Attack06;
            case 13://Attack 7
                return Attack07;
            case 14://Attack 8
                return Attack08;
            case 15://Attack 9
                return Attack09;
            case 16://Attack 10
                return Attack10;
            case 17://KnockdownLandSmall
                return KnockdownLandSmall;
            case 18://KnockdownLandBig
                return KnockdownLandBig;
            case 19://Extra 1
                return Extra01;
            case 20://Extra 2
                return Extra02;
            case 21://Extra 3
                return Extra03;
            case 22://Extra 4
                return Extra04;
            case 23://Extra 5
                return Extra05;
            case 24://Extra 6
                return Extra06;
            case 25://Extra 7
                return Extra07;
            case 26://Extra 8
                return Extra08;
            case 27://Extra 9
                return Extra09;
            case 28://Extra 10
                return Extra10;
        }
        return null;
    }
}
