/*
 * Copies chosen components of wind vectors from a MeshRenderer's property block into public fields
 * every LateUpdate, so the per-renderer values can be watched in the Inspector.
 */
using UnityEngine;

public class TreeTesting : MonoBehaviour
{
    public MaterialPropertyBlock Mpb;
    public MeshRenderer Rend;

    public float _ST_WindGlobalY;
    public float _ST_WindGlobalZ;
    public float _ST_WindGlobalW;
    public float _ST_WindBranchY;
    public float _ST_WindBranchTwitchX;
    public float _ST_WindBranchTwitchY;
    public float _ST_WindBranchWhipX;
    public float _ST_WindBranchAdherencesX;

    void LateUpdate()
    {
        // GetPropertyBlock fills the new block with only the values set on this renderer through
        // property blocks. Values that come from the material alone are not read here.
        Mpb = new MaterialPropertyBlock();
        Rend.GetPropertyBlock(Mpb);

        _ST_WindGlobalY = Mpb.GetVector("_ST_WindGlobal").y;
        _ST_WindGlobalZ = Mpb.GetVector("_ST_WindGlobal").z;
        _ST_WindGlobalW = Mpb.GetVector("_ST_WindGlobal").w;
        _ST_WindBranchY = Mpb.GetVector("_ST_WindBranch").y;
        _ST_WindBranchTwitchX = Mpb.GetVector("_ST_WindBranchTwitch").x;
        _ST_WindBranchTwitchY = Mpb.GetVector("_ST_WindBranchTwitch").y;
        _ST_WindBranchWhipX = Mpb.GetVector("_ST_WindBranchTwitch").x;
        _ST_WindBranchAdherencesX = Mpb.GetVector("_ST_WindBranchAdherences").x;
    }
}
