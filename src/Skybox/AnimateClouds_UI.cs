/*
 * Moves a UI image in a loop between two offsets over AnimTime seconds, starting at BeginTime.
 * Near each end of the loop it fades the image's alpha down from the alpha it had at Start, and it
 * copies the resulting colour onto every image listed in Renderers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Skybox
{
    [ExecuteInEditMode]
    public class AnimateClouds_UI : MonoBehaviour
    {
        public float AnimTime = 20f;
        public float BeginTime = 10f;
        public float BlendTime = 2f;

        public int Exposure = 1;

        public Vector3 BeginOffset;
        public Vector3 EndOffset;

        float MaxAlpha;

        Vector3 StartPos;
        Vector3 EndPos;

        float lerp;

        Image Rend;

        public Image[] Renderers;

        Color col;

        void Start()
        {
            StartPos = transform.localPosition + BeginOffset;
            EndPos = transform.localPosition + EndOffset;

            lerp = BeginTime;

            Rend = GetComponent<Image>();

            if (Rend == null)
            {
                enabled = false;
                return;
            }

            col = Rend.color;
            // Captured once, so later changes to the image's alpha in the Inspector are
            // overwritten on each frame.
            MaxAlpha = Rend.color.a;
        }

        void Update()
        {
            lerp += Time.deltaTime;

            if(lerp > AnimTime)
            { lerp = 0f; }

            transform.localPosition = Vector3.Lerp(StartPos, EndPos, lerp / AnimTime);

            if(lerp <= BlendTime)
            {
                // Both ends use the same easing, so the fade-in at the loop start mirrors the
                // fade-out at its end.
                col.a = MassMath.CosLerp_Out(lerp / BlendTime) * MaxAlpha;
                Rend.color = col;
            }
            else if(lerp >= AnimTime - BlendTime)
            {
                // With AnimTime 20 and BlendTime 2, lerp 19 gives 1 - 1 / 2 = 0.5 as the easing
                // input, which is then scaled by MaxAlpha.
                col.a = MassMath.CosLerp_Out(1 - (lerp - (AnimTime - BlendTime)) / BlendTime) * MaxAlpha;
                Rend.color = col;
            }
            else
            {
                col.a = MaxAlpha;
                Rend.color = col;
            }

            // Renderers must be assigned, because it is read on every frame without a null check.
            for(int i = 0;i < Renderers.Length;++i)
            {
                Renderers[i].color = col;
            }
        }
    }
}
