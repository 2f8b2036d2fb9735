/*
 * On Start, points the level camera at the TilledRiver pivot for targetId, and applies
 * TargetOffset only when a pivot was found.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
public class TilledRiver_SetCameraTarget : MonoBehaviour
{
    public LevelVirtualCamera VirtualCamera;
    public int targetId;
    public Vector3 TargetOffset;

    void Start()
    {
        VirtualCamera.target = TilledRiver.GetPivot(targetId);
        if(VirtualCamera.target != null)
        {
            VirtualCamera.targetOffset = TargetOffset;
        }
    }
}
}
