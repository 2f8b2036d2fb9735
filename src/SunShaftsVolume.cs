using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// Post-process settings of the sun shafts: where the sun is on screen, which colours count as
/// sun, and how far and how strongly the shafts are blurred out.
/// </summary>
[Serializable]
public sealed class SunShaftsVolume : PostProcessEffectSettings
{
    public Vector2Parameter sunScreenPosition = new Vector2Parameter { value = new Vector2(0.5f, 0.5f) };
    public ColorParameter sunThreshold = new ColorParameter { value = new Color(0.87f, 0.74f, 0.65f) };
    public ColorParameter sunColor = new ColorParameter { value = Color.white };
    public FloatParameter maxRadius = new FloatParameter { value = 0.75f };
    public FloatParameter sunShaftBlurRadius = new FloatParameter { value = 2.5f };
    public IntParameter radialBlurIterations = new IntParameter { value = 2 };
    public FloatParameter sunShaftIntensity = new FloatParameter { value = 1.15f };
}
