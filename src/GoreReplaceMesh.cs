/*
 * On each enable, picks the gore mesh when the blood gameplay setting is on and the censored mesh
 * otherwise, and assigns it to whichever of the skinned renderer and the mesh filter is set. A
 * change to the setting shows up only the next time the object is enabled.
 */
using SolvaVo.FreeBlades;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// class for replacing sharedMesh between mesh gore and censored if blood is disabled
/// </summary>
public class GoreReplaceMesh : MonoBehaviour
{
    public SkinnedMeshRenderer skinRend;
    public MeshFilter rend;
    public Mesh meshGore, meshCensored;

    void OnEnable()
    {
        if (Settings.Values.Gameplay_Blood)
        {
            if (skinRend != null)
            {
                skinRend.sharedMesh = meshGore;
            }
            if (rend != null)
            {
                rend.sharedMesh = meshGore;
            }
        }
        else
        {
            if (skinRend != null)
            {
                skinRend.sharedMesh = meshCensored;
            }
            if (rend != null)
            {
                rend.sharedMesh = meshCensored;
            }
        }
    }
}
