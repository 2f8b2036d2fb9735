/*
 * Abstract base for camera effects that carry a priority, update a camera in DoUpdateForCamera and
 * report completion through IsFinished; Finish is an optional hook that is empty by default.
 */
using UnityEngine;

namespace SolvaVo.VirtualCamera
{
    public abstract class MassVirtualCameraEffect
    {
        public int priority;

        public abstract void DoUpdateForCamera(Camera camera, float time);

        public abstract bool IsFinished();

        public virtual void Finish()
        { 
            
        }
    }
}
