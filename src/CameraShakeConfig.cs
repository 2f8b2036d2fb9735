/*
 * Throttles camera shakes: each Shake call queues a shake for the transform and id, then ignores
 * calls until TimeStep seconds pass.
 */
using System;
using SolvaVo.FreeBlades;
using SolvaVo.VirtualCamera;
using UnityEngine;

[Serializable]
public class CameraShakeConfig
{
    public float TimeStep;
    private float LastPlayTime;
    public int id = -1;

    public void Shake(Transform transform)
    {
        if (LastPlayTime > Time.time) return; // Check if time start to shake

        MassVirtualCameraTarget.AddVirtualCameraEffect(new VirtualCameraShake(transform, id));
        // With TimeStep 0.5 at time 10, calls before 10.5 return early.
        LastPlayTime = Time.time + TimeStep;
    }

}
