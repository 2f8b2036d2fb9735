/*
 * Plays a random wing-flap sound and an optional landing effect when animation events fire.
 */
using FX;
using UnityEngine;

public class WingFlapFx : MonoBehaviour
{
    public CharacterFxManager CFM;
    public SFX.SFXManagerSource Source;
    public int LandFxPivotId;
    public PlatformSampler PS;
    public SFXManagerClip WingFlapClip;

    float LastFlapTime;
    public float MinTime = 0.05f;
    void Start()
    {
        Source.RegisterSource(SFXManager.AudioTypes.SFX);
    }

    public void WingFlap(AnimationEvent evt) {
        // Events from clips blended in below 1% weight are ignored.
        if (evt.animatorClipInfo.weight < 0.01f)
        {
            return;
        }

        // Real time allows at most one flap per MinTime, whatever the time scale.
        if (LastFlapTime > Time.realtimeSinceStartup)
        {
            return;
        }

        WingFlapClip.PlayRandomClip(Source, 0f);
        PS?.Land(LandFxPivotId);

        LastFlapTime = Time.realtimeSinceStartup + MinTime;
    }
}
