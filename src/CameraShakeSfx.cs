/*
 * Plays a looping shake sound whose volume follows the strength of the latest camera shake. While
 * enabled, the component subscribes to the static PlayCameraShake and StopCameraShake delegates. A
 * play call starts the AudioSource and a repeating update every 0.0333 s. That update ramps a 0–1
 * fade factor up while active and down after a stop, then stops the source and cancels itself once
 * the factor reaches zero.
 */
using UnityEngine;

public class CameraShakeSfx : MonoBehaviour
{
    public float ShakeToVolume = 1;

    public float VolumeActivateSpeed = 4;
    public float VolumeDeactivateSpeed = 1;

    public delegate void OnPlayCameraShake(float strength);
    public static OnPlayCameraShake PlayCameraShake;

    public delegate void OnStopCameraShake();
    public static OnStopCameraShake StopCameraShake;

    public AudioSource AudioSrc;

    float LastShake;

    void OnEnable()
    {
        PlayCameraShake += StartSfx;
        StopCameraShake += StopSfx;
    }

    public void OnDisable()
    {
        PlayCameraShake -= StartSfx;
        StopCameraShake -= StopSfx;
        StopSfx();
    }

    public void StartSfx(float strength)
    {
        LastShake = strength;
        // While the source is already playing, only LastShake is updated, so a second repeating
        // invoke is not started.
        if (!AudioSrc.isPlaying)
        {
            AudioSrc.Play();
            Active = true;
            ActiveLerp = 0;
            InvokeRepeating("InvokedUpdate", 0, 0.0333f);
        }
    }

    public void StopSfx()
    {
        Active = false;
    }

    bool Active;
    float ActiveLerp;

    void InvokedUpdate()
    {
        if (Active)
        {
            if (ActiveLerp < 1)
            {
                // At the default speed of 4, each tick adds 0.12, so full volume is reached after
                // 9 ticks (about 0.3 s); fading out at speed 1 takes 0.03 per tick, or 34 ticks.
                ActiveLerp += 0.03f * VolumeActivateSpeed;
                ActiveLerp = Mathf.Clamp01(ActiveLerp);
            }
        }
        else
        {
            if (ActiveLerp > 0)
            {
                ActiveLerp -= 0.03f * VolumeDeactivateSpeed;
                ActiveLerp = Mathf.Clamp01(ActiveLerp);
            }
        }

        // For example, a strength of 0.005 with ShakeToVolume 1 at full fade gives 0.005 × 100 =
        // 0.5; strengths of 0.01 or more saturate at 1.
        AudioSrc.volume = Mathf.Clamp01((LastShake * ShakeToVolume) * 100 * ActiveLerp);

        if (ActiveLerp <= 0)
        {
            AudioSrc.Stop();
            CancelInvoke();
        }
    }
}
