/*
 * Drives a dash distortion effect on a private copy of a material. Each LateUpdate while active
 * turns the pivot's movement since the last frame into a speed and direction and writes them, with
 * the elapsed time, into that copy. The copy is handed to the CharacterFxManager on the first
 * frame with non-negligible speed. DisableDash, called directly or once the timer passes four
 * seconds, clears the active flag and has the manager drop the dash material.
 */
using FX;
using UnityEngine;
using UnityEngine.Rendering;

[ExecuteInEditMode]
public class DashShader : MonoBehaviour
{
    public Material DefaultMat;
    public CharacterFxManager CFM;


    /// <summary>
    /// Owned copy of the assigned material; SetMat destroys the previous copy before replacing it,
    /// so repeated calls do not pile up materials.
    /// </summary>
    Material InstancedMat;
    public Transform Pivot;
    bool ActivateWhenPossible;

    bool active = false;
    Vector3 LastPos;
    Vector3 LastVelocity;

    /// <summary>
    /// Floor for the frame time used as a divisor, so a zero deltaTime, for example while paused,
    /// cannot make the speed infinite.
    /// </summary>
    private const float MinimumDashDelta = 0.001f;
    Vector3 pos
    {
        get {
            if (Pivot)
            {
                return Pivot.position;
            }
            else
            {
                return transform.position;
            }
        }
        set {
            if (Pivot)
            {
                Pivot.position = value;
            }
            else
            {
                transform.position = value;
            }
        }
    }

    float Timer;

    private static readonly int SHADER_Direction = Shader.PropertyToID("_Direction");
    private static readonly int SHADER_NoiseAmplitude = Shader.PropertyToID("_NoiseAmplitude");
    private static readonly int SHADER_MinAmplitude = Shader.PropertyToID("_MinAmplitude");
    private static readonly int SHADER_LocalTime = Shader.PropertyToID("_LocalTime");


    public void SetMat(Material NewMat)
    {
        if (InstancedMat != null)
        {
            Destroy(InstancedMat);
        }

        InstancedMat = new Material(NewMat);
        InstancedMat.name += " (Instanced)";
    }

    void Start() {
        if (CFM == null) {
            CFM = GetComponent<CharacterFxManager>();
        }
    }
    public void ActivateDash()
    {
        if (active)
            return;

        if (InstancedMat == null) {
            SetMat(DefaultMat);
        }

        active = true;
        LastPos = pos;
        Timer = 0;
        // The material reaches the manager later, in LateUpdate, once movement is actually
        // detected.
        ActivateWhenPossible = true;

    }
    public void DisableDash() {
        if (!active)
            return;

        active = false;
        ActivateWhenPossible = false;

        if (CFM == null) {
            CFM = GetComponent<CharacterFxManager>();
        }

        CFM.SetDash(false, null);
    }
    void LateUpdate() {
        if (active) {
            float DeltaTime = Time.deltaTime;
            if (DeltaTime < MinimumDashDelta) {
                DeltaTime = MinimumDashDelta;
            }

            Vector3 position = pos;
            Vector3 velocity = (position - LastPos);

            // With no movement after the first frame, the previous direction is kept so the shader
            // direction does not collapse to zero; on the first frame (Timer 0) a zero vector is
            // stored as is.
            if (velocity.sqrMagnitude == 0 && Timer > 0)
            {
                velocity = LastVelocity;
            }
            else
            {
                LastVelocity = velocity;
            }

            Timer += DeltaTime;

            // Per-frame displacement is capped at 0.18, then rescaled to a 1/30 s step: moving
            // 0.05 in a 60 fps frame gives 0.05 / 0.0167 * 0.0333 ≈ 0.1.
            float speed = Mathf.Clamp(velocity.magnitude, 0, 0.18f);
            speed /= DeltaTime;
            speed *= 0.0333f;

            if (ActivateWhenPossible && !MassUtils.IsNearZero(speed) && InstancedMat != null) {
                if (CFM == null) {
                    CFM = GetComponent<CharacterFxManager>();
                }

                CFM.SetDash(true, InstancedMat);
                ActivateWhenPossible = false;
            }

            InstancedMat.SetVector(SHADER_Direction, velocity.normalized);
            // At speed 0.1 the noise amplitude is -0.2 and the minimum amplitude clamps from 0.07
            // down to 0.05; faster movement lowers the noise value linearly.
            InstancedMat.SetFloat(SHADER_NoiseAmplitude, -speed * 3 + 0.100f);
            InstancedMat.SetFloat(SHADER_MinAmplitude, Mathf.Clamp(speed * 0.7f, 0f, 0.05f));
            InstancedMat.SetFloat(SHADER_LocalTime, Timer);
            LastPos = position;

            if (Timer > 4f) {
                DisableDash();
            }
        }
    }
}
