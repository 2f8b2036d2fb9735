/*
 * Fades renderer materials out over time and then notifies the SkinCut on the same object. Disolve
 * starts a call repeating every 0.02 s that advances a counter by a fixed 0.02 step. Once the
 * counter passes CooldownTime, the progress is written to each material's _DissolveLerp. When the
 * counter reaches CooldownTime plus DisolveTime, the repeat stops and SkinDestroyed is called.
 */
using UnityEngine;

public class SkinCut_Disolve : MonoBehaviour
{
    public float CooldownTime = 2f;
    public float DisolveTime = 2f;

    private SkinCut Skincutted;

    [HideInInspector]
    public SkinnedMeshRenderer[] SkinRenderers = new SkinnedMeshRenderer[]{};
    [HideInInspector]
    public MeshRenderer[] MeshRenderers = new MeshRenderer[]{};
    public SkinnedMeshRenderer[] Cloths = new SkinnedMeshRenderer[]{};
    public Material[] DissolveMats;

    private float Lerp;
    private const float UpdateStep = 0.02f;

    public void Reset()
    {

    }

    public float GetDisolveStatus()
    {
        return this.Lerp;
    }
    
    /// <summary>
    /// A positive offset starts the counter partway, which shortens the cooldown; Cloths alone do
    /// not start the fade, since only the two hidden arrays are checked.
    /// </summary>
    public void Disolve(float offset = 0f)
    {
        this.Lerp = offset;
        if (this.SkinRenderers.Length == 0 && this.MeshRenderers.Length == 0)
            return;
        
        this.InvokeRepeating("InvokedDisolve", 0f, UpdateStep);
    }

    private void InvokedDisolve()
    {
        this.Lerp += UpdateStep;
        if (Lerp > CooldownTime)
            this.UpdateDisolve((this.Lerp - CooldownTime) / DisolveTime);

        if (Lerp >= DisolveTime + CooldownTime)
        {
            CancelInvoke();
            if (!Skincutted)
                Skincutted = GetComponent<SkinCut>();
            Skincutted.SkinDestroyed();
        }
    }

    private void UpdateDisolve(float DisLerp)
    {
        // Inverts progress so materials go from 1 down to 0: with both times at 2, a counter of 3
        // gives progress 0.5 and writes 0.5, and a counter of 4 gives progress 1 and writes 0.
        DisLerp = Mathf.Clamp01(1f - DisLerp);
        foreach (SkinnedMeshRenderer smr in this.SkinRenderers)
        {
            if (smr)
            {
                // Reading materials yields per-renderer instances, so the value changes only this
                // object's renderers and not the shared assets.
                foreach (Material m in smr.materials)
                {
                        m.SetFloat("_DissolveLerp", DisLerp);
                }
            }
        }
        foreach (SkinnedMeshRenderer smr in this.Cloths)
        {
            if (smr)
            {
                foreach (Material m in smr.materials)
                {

                    m.SetFloat("_DissolveLerp", DisLerp);
                }
            }
        }
        foreach (MeshRenderer mr in this.MeshRenderers)
        {
            if (mr)
            {
                foreach (Material m in mr.materials)
                {
                        m.SetFloat("_DissolveLerp", DisLerp);
                }
            }
        }

    }

}
