/*
 * Moves a cloud mesh in a loop from one offset to another over AnimTime seconds, starting part way
 * through at BeginTime. During the first and last BlendTime seconds of each loop it drives the
 * material's "_Blend" value through a per-renderer material copy. In between it puts the shared
 * material back and destroys that copy.
 */
using UnityEngine;

namespace Skybox
{
    public class AnimateClouds : MonoBehaviour
    {
        public float AnimTime = 20f;
        public float BeginTime = 10f;
        public float BlendTime = 2f;

        public Vector3 BeginOffset;
        public Vector3 EndOffset;

        Vector3 StartPos;
        Vector3 EndPos;

        float lerp;

        MeshRenderer Rend;
        Material SharedMat;
        bool MatInstanced;

        void Start()
        {
            StartPos = transform.localPosition + BeginOffset;
            EndPos = transform.localPosition + EndOffset;

            lerp = BeginTime;

            Rend = GetComponent<MeshRenderer>();

            if (Rend == null)
            {
                enabled = false;
                return;
            }

            SharedMat = Rend.sharedMaterial;

            // This writes to the shared asset, so every renderer that uses this material sees the
            // value 1.
            SharedMat.SetFloat("_Blend", 1);
        }

        void Update()
        {
            lerp += Time.deltaTime;

            // Wrapping to zero restarts the path at StartPos, so the position jumps back at the
            // end of each loop.
            if (lerp > AnimTime)
                { lerp = 0f; }

            transform.localPosition = Vector3.Lerp(StartPos, EndPos, lerp / AnimTime);

            if (lerp < BlendTime)
            {
                MatInstanced = true;
                // Accessing Rend.material creates a per-renderer copy, and the flag records that
                // this copy must be released later.
                Rend.material.SetFloat("_Blend", MassMath.CosLerp_In(lerp / BlendTime));
            }
            else if (lerp > AnimTime - BlendTime)
            {
                MatInstanced = true;
                // With AnimTime 20 and BlendTime 2, lerp 19 passes 1 - (1 / 2) = 0.5, which falls
                // to 0 as the loop ends.
                Rend.material.SetFloat("_Blend", MassMath.CosLerp_Out(1 - ((lerp - (AnimTime - BlendTime)) / BlendTime)));
            }
            else
            {
                if(MatInstanced)
                {
                    MatInstanced = false;
                    Material inst = Rend.sharedMaterial;
                    Rend.sharedMaterial = SharedMat;
                    if (inst != SharedMat)
                        { Destroy(inst); }
                }
            }
        }
    }
}
