/*
 * Image effect that gives the material a dither mask, its strength, a tiling scale, and a matrix
 * from clip space to world space built from this camera, then blits. Start must run before the
 * first OnRenderImage so that _camera is set.
 */
using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[ExecuteInEditMode]
public class DitherEffect : ImageEffectBase
{
    public Texture DitherMask;
    [Range(0.0f, 20.0f)]
    public float Power = 3.0f;

    private Camera _camera;

    protected override void Start()
    {
        base.Start();
        _camera = GetComponent<Camera>();
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        material.SetFloat("_Power", Power);
        material.SetTexture("_DitherMask", DitherMask);
        // The scale is the number of times the mask repeats across the screen; for example, a
        // 1920-pixel-wide source over a 64-pixel mask gives 30.
        material.SetFloat("_ScaleX", (float)source.width / DitherMask.width);
        material.SetFloat("_ScaleY", (float)source.height / DitherMask.height);

        Matrix4x4 proj = GL.GetGPUProjectionMatrix(_camera.projectionMatrix, false);
        // Clearing the z translation and the w-from-z term and setting w to 1 turns the projection
        // into an affine matrix, so its inverse needs no perspective divide.
        proj[2, 3] = proj[3, 2] = 0.0f;
        proj[3, 3] = 1.0f;
        // The right-hand TRS moves z by -proj[2,2] before the inverted view-projection is applied.
        Matrix4x4 clipToWorld = Matrix4x4.Inverse(proj * _camera.worldToCameraMatrix) * Matrix4x4.TRS(new Vector3(0, 0, -proj[2, 2]), Quaternion.identity, Vector3.one);

        material.SetMatrix("clipToWorld", clipToWorld);

        Graphics.Blit(source, destination, material);
    }
}
