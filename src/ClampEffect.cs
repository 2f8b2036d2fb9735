/*
 * Full-screen image effect that blits the camera image through the base class material, feeding
 * cutoff and multiply into the shader's _Cutoff and _Multipli properties. In play mode the last
 * sent values are cached, so the material is only updated when a value changes; in edit mode both
 * are sent every frame so inspector edits show up at once.
 */
using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using SolvaVo.AssetsManager;

[ExecuteInEditMode]
public class ClampEffect : ImageEffectBase
{
    [Range(0.0f, 20.0f)] public float cutoff = 3f;
    public float multiply = 1f;
    private static readonly int _Cutoff = Shader.PropertyToID("_Cutoff");
    private static readonly int _Multipli = Shader.PropertyToID("_Multipli");

    float lastCutoff;
    float lastMultiply;

    private void OnEnable()
    {
        // Zeroing the caches on enable makes the next rendered frame resend any nonzero cutoff or
        // multiply to the material.
        lastCutoff = 0;
        lastMultiply = 0;
    }

    // Called by the camera to apply the image effect
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (material != null)
        {
            if (lastCutoff != cutoff || !Application.isPlaying)
            {
                material.SetFloat(_Cutoff, cutoff);
                lastCutoff = cutoff;
            }
            if (lastMultiply != multiply || !Application.isPlaying)
            {
                material.SetFloat(_Multipli, multiply);
                lastMultiply = multiply;
            }
        }
        Graphics.Blit(source, destination, material);
    }
}
