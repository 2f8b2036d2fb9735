/*
 * Drives a flickering emission effect on one material slot of a renderer from a curve, and plays
 * particle effects when the curve crosses a threshold. Start picks a random phase so copies
 * flicker out of step. Update runs only while the renderer is visible: it samples the curve
 * through Evaluate, pushes the value as a per-renderer shader override, and fires the activate or
 * deactivate particles on each crossing.
 */
using UnityEngine;

namespace FX
{
  public class AnimateMaterialNeon : MonoBehaviour
  {
    public AnimationCurve Anim;
    public ParticleData[] ActivateParticles;
    public ParticleData[] DeactivateParticles;
    public float ActivateThreshold = 0.5f;
    public Renderer Rend;
    public int MaterialId;

    private MaterialPropertyBlock MPB;
    private bool Active;
    private float StartTime;
    private float AnimLerp;
    private bool Visible;
    private static readonly int SHADER_EmissionStrengthOveride = Shader.PropertyToID("_EmissionStrengthOveride");

    [Header("Generate")]
    public Vector2 OnLength = new Vector2(0.02f, 10f);
    public Vector2 OffLength = new Vector2(0.02f, 0.3f);
    public Vector2 OffValues = new Vector2(0.1f, 0.4f);
    public int SwitchCount = 10;
    /// <summary>
    /// Starts far from any curve value, so the first visible frame writes the property block.
    /// </summary>
    float LastAnimLerp = -10000f;

    private void Start()
    {
      StartTime = Random.Range(0f, Anim[Anim.length - 1].time);
      MPB = new MaterialPropertyBlock();
      // Seeds Active from the curve, so particles play only on later crossings and not for the
      // starting state.
      Active = Evaluate();
    }

    private void Update()
    {
      if (!Visible)
        return;
      var ShouldBeActive = Evaluate();
      if (LastAnimLerp != AnimLerp)
      {
        // A value of exactly 1 clears the block so the material's own emission shows. Any other
        // value writes an override of AnimLerp minus 1; for example, 0.3 gives -0.7.
        if (AnimLerp == 1.0f)
        {
          Rend.SetPropertyBlock(null, MaterialId);
        }
        else
        {
          MPB.SetFloat(SHADER_EmissionStrengthOveride, AnimLerp - 1.0f);
          Rend.SetPropertyBlock(MPB, MaterialId);
        }

        LastAnimLerp = AnimLerp;
      }
      if (ShouldBeActive != Active)
      {
        if (ShouldBeActive)
          for (int I = 0; I < ActivateParticles.Length; I++)
          {
            if (ActivateParticles[I] != null)
              ActivateParticles[I].Play();
          }
        else
        for (int I = 0; I < DeactivateParticles.Length; I++)
          {
            if (DeactivateParticles[I] != null)
              DeactivateParticles[I].Play();
          }
        Active = ShouldBeActive;
      }
    }

    private bool Evaluate()
    {
      // StartTime shifts the sample time by the random phase. Beyond the last key, the curve's
      // wrap mode decides what is returned.
      AnimLerp = Anim.Evaluate(Time.time + StartTime);
      return AnimLerp > ActivateThreshold;
    }

    private void OnBecameInvisible()
    {
      Visible = false;
    }

    private void OnBecameVisible()
    {
      Visible = true;
    }
  }
}
