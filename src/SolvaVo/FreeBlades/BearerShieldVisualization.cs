/*
 * Drives the look of one shield mesh through shader properties on a SkinnedMeshRenderer's
 * material. A 0–1 ramp value (InvokeLerp), stepped on a fixed 0.02 s InvokeRepeating timer, feeds
 * the _Activate/_Inactivate floats, the per-axis scale curves and an emission scale on the cloth
 * renderers. ShowShield and HideShield either snap the state through Reset or start the timed
 * StartUpdate/StopUpdate ramps. DestroyShield goes through KillShield, which also ramps down
 * through StopUpdate. The Active flag guards the animated paths, so showing an active shield or
 * hiding an inactive one does nothing. Every path cancels pending invokes before scheduling, so
 * only one ramp runs at a time.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class BearerShieldVisualization : MonoBehaviour
    {
        /// <summary>
        /// Property IDs are resolved once per type, so the per-tick SetFloat/SetVector calls avoid
        /// string lookups.
        /// </summary>
        readonly static int SHADER_Activate = Shader.PropertyToID("_Activate");
        readonly static int SHADER_Inactivate = Shader.PropertyToID("_Inactivate");
        readonly static int SHADER_Destroy = Shader.PropertyToID("_Destroy");
        readonly static int SHADER_AnimScale = Shader.PropertyToID("_AnimScale");
        readonly static int SHADER_AnimPoint = Shader.PropertyToID("_AnimPoint");
        readonly static int SHADER_AnimPointTarget = Shader.PropertyToID("_AnimPointTarget");
        readonly static int SHADER_EmitScale = Shader.PropertyToID("_EmitScale");

        public enum ShieldDemageType { None, Left, Right }

        /// <summary>
        /// This is ramp units per second. At 0.5, a full 0→1 show takes 2 s, which is 100 ticks of
        /// 0.02 each adding 0.01. StartUpdate and StopUpdate both use it.
        /// </summary>
        public float ActivateSpeed = 0.5f;
        public float DestroySpeed = 1f;
        [Tooltip("Radius shielda")]
        public float radius;
        public SkinnedMeshRenderer Rend;
        public Transform RendTr;
        public PlaySFXNow crackSfx;
        public Transform CreateAnimPivot;
        public Transform DisableAnimPivot;
        public AnimationCurve CreateAnimScaleX;
        public AnimationCurve CreateAnimScaleZ;
        public AnimationCurve CreateAnimScaleY;
        public AnimationCurve DisableAnimScaleX;
        public AnimationCurve DisableAnimScaleZ;
        public AnimationCurve DisableAnimScaleY;
        public ParticleSystem CreateFx;
        public ParticleSystem DisableFx;
        public ParticleSystem DestroyFx;

        /// <summary>
        /// These renderers start on one shared material. While the ramp is above zero, they are all
        /// switched to a single runtime copy whose emission follows the ramp.
        /// </summary>
        public SkinnedMeshRenderer[] Cloths;


        bool Active = false;
        /// <summary>
        /// Written to _Destroy: 0 while shown, and 1 once hidden or killed.
        /// </summary>
        float Destroyed = 0f;

        /// <summary>
        /// This constant is both the InvokeRepeating period and the step multiplier, so ramp length
        /// depends on ticks, not on frame time.
        /// </summary>
        const float InvokeDeltaTime = 0.02f;
        /// <summary>
        /// The ramp position runs from 0 (hidden) to 1 (fully shown). The scale curves are sampled
        /// at 1 − InvokeLerp.
        /// </summary>
        float InvokeLerp = 0f;

        /// <summary>
        /// The cloths' original material, kept so it can be restored when emission returns to zero.
        /// </summary>
        Material ClothSharedMaterial;
        Material ClothMaterialInstance;

        /// <summary>
        /// Snaps to a final state without animation. It stops the effects and any running ramp,
        /// then sets the flags, renderer and shader values as if a ramp had just ended. The hidden
        /// branch only disables the renderer and restores the cloth material through
        /// UpdateCloths(0); it leaves the shader floats as they were.
        /// </summary>
        private void Reset(bool on)
        {
            ClearEffects();
            CancelInvoke();
            if (on)
            {
                Destroyed = 0f;
                Active = true;
                InvokeLerp = 1f;
                Rend.enabled = true;
                Rend.material.SetFloat(SHADER_Activate, 1f);
                Rend.material.SetFloat(SHADER_Inactivate, 0f);
                UpdateShow(InvokeLerp);
                Rend.material.SetFloat(SHADER_Destroy, Destroyed);
            }
            else
            {
                Rend.enabled = false;
                Destroyed = 1f;
                Active = false;
                InvokeLerp = 0f;
                UpdateCloths(InvokeLerp);
            }
        }

        /// <summary>
        /// Deactivates the particle effect objects whenever this component is disabled, so none
        /// stays active afterwards.
        /// </summary>
        private void OnDisable()
        {
            ClearEffects();
        }

        void ClearEffects()
        {
            if (CreateFx)
            {
                CreateFx.gameObject.SetActive(false);
            }
            if (DisableFx)
            {
                DisableFx.gameObject.SetActive(false);
            }
            if (DestroyFx)
            {
                DestroyFx.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Starts the animated show. The shader and scale are first set to the hidden end (lerp 0),
        /// so rendering begins there. StartUpdate then raises the value every 0.02 s.
        /// </summary>
        private void StartShield()
        {
            if (Active)
            {
                return;
            }

            Destroyed = 0f;
            Active = true;
            InvokeLerp = 0f;
            Rend.enabled = true;
            Rend.material.SetFloat(SHADER_Activate, InvokeLerp);
            Rend.material.SetFloat(SHADER_Inactivate, 0f);
            UpdateShow(0f);
            Rend.material.SetFloat(SHADER_Destroy, Destroyed);

            if (CreateFx)
            {
                CreateFx.gameObject.SetActive(true);
                CreateFx.Play();
            }

            CancelInvoke();
            InvokeRepeating(nameof(StartUpdate), 0f, InvokeDeltaTime);
        }

        /// <summary>
        /// Starts the animated hide from the fully shown end (lerp 1). The renderer is enabled so
        /// the ramp is drawn, and StopUpdate lowers the value each tick.
        /// </summary>
        private void StopShield()
        {
            if (!Active)
            {
                return;
            }

            Destroyed = 1f;
            Active = false;
            InvokeLerp = 1f;
            Rend.enabled = true;
            Rend.material.SetFloat(SHADER_Activate, 1f);
            Rend.material.SetFloat(SHADER_Inactivate, 0f);
            UpdateHide(InvokeLerp);
            Rend.material.SetFloat(SHADER_Destroy, Destroyed);

            if (DisableFx)
            {
                DisableFx.gameObject.SetActive(true);
                DisableFx.Play();
            }

            CancelInvoke();
            InvokeRepeating(nameof(StopUpdate), 0f, InvokeDeltaTime);
        }

        /// <summary>
        /// Writes NewState straight to _Destroy; DemageType does not change the result.
        /// </summary>
        private void SetDemage(float NewState, ShieldDemageType DemageType)
        {
            switch (DemageType)
            {
                default:
                    break;
            }
            Destroyed = NewState;
            Rend.material.SetFloat(SHADER_Destroy, Destroyed);
        }

        /// <summary>
        /// Unlike StopShield, this leaves the renderer and scale vector as they are and plays
        /// DestroyFx instead of DisableFx. It then runs the same StopUpdate ramp.
        /// </summary>
        public void KillShield()
        {
            if (!Active)
            {
                return;
            }

            CancelInvoke();

            Destroyed = 1f;
            Active = false;
            InvokeLerp = 1f;
            Rend.material.SetFloat(SHADER_Activate, InvokeLerp);
            Rend.material.SetFloat(SHADER_Inactivate, 1f - InvokeLerp);

            if (DestroyFx)
            {
                DestroyFx.gameObject.SetActive(true);
                DestroyFx.Play();
            }

            CancelInvoke();
            InvokeRepeating(nameof(StopUpdate), 0f, InvokeDeltaTime);
        }

        public bool IsActive()
        {
            return Active;
        }

        /// <summary>
        /// One show tick. With ActivateSpeed 0.5, each call adds 0.01 and clamps at 1. The anim
        /// points are re-read every tick from the renderer bounds and the pivot, both in world
        /// space. When 1 is reached, the repeating invoke cancels itself.
        /// </summary>
        private void StartUpdate()
        {
            InvokeLerp += InvokeDeltaTime * ActivateSpeed;
            if (InvokeLerp > 1f)
            {
                InvokeLerp = 1f;
            }
            Rend.material.SetVector(SHADER_AnimPoint, Rend.bounds.center);
            Rend.material.SetVector(SHADER_AnimPointTarget, CreateAnimPivot.position);

            UpdateShow(InvokeLerp);

            Rend.material.SetFloat(SHADER_Activate, InvokeLerp);

            if (InvokeLerp >= 1f)
            {
                CancelInvoke();
            }
        }

        /// <summary>
        /// Mirrors StartUpdate going down, while _Inactivate rises as 1 − lerp. At 0 the timer
        /// stops, the renderer is hidden and the state is left inactive.
        /// </summary>
        private void StopUpdate()
        {
            InvokeLerp -= InvokeDeltaTime * ActivateSpeed;
            if (InvokeLerp <= 0f)
            {
                InvokeLerp = 0f;
            }

            Rend.material.SetVector(SHADER_AnimPoint, Rend.bounds.center);
            Rend.material.SetVector(SHADER_AnimPointTarget, CreateAnimPivot.position);

            UpdateHide(InvokeLerp);

            Rend.material.SetFloat(SHADER_Inactivate, 1f - InvokeLerp);

            if (InvokeLerp <= 0f)
            {
                CancelInvoke();
                Rend.enabled = false;
                Destroyed = 1f;
                Active = false;
                InvokeLerp = 0f;
            }
        }

        private void KillUpdate()
        {
            InvokeLerp -= InvokeDeltaTime * DestroySpeed;

            UpdateKill(InvokeLerp);

            if (InvokeLerp >= 1f)
            {
                CancelInvoke();
                Rend.enabled = false;
            }
        }

        /// <summary>
        /// Curves are sampled at 1 − lerp, so curve time 1 is the start of the show and time 0 is
        /// fully shown. For example, lerp 0.25 samples time 0.75.
        /// </summary>
        private void UpdateShow(float lerp)
        {
            var v3 = Vector3.zero;
            v3.x = CreateAnimScaleX.Evaluate(1f - lerp);
            v3.y = CreateAnimScaleY.Evaluate(1f - lerp);
            v3.z = CreateAnimScaleZ.Evaluate(1f - lerp);
            Rend.material.SetVector(SHADER_AnimScale, v3);

            UpdateCloths(lerp);
        }

        private void UpdateHide(float lerp)
        {
            var v3 = Vector3.zero;
            v3.x = DisableAnimScaleX.Evaluate(1f - lerp);
            v3.y = DisableAnimScaleY.Evaluate(1f - lerp);
            v3.z = DisableAnimScaleZ.Evaluate(1f - lerp);
            Rend.material.SetVector(SHADER_AnimScale, v3);

            UpdateCloths(lerp);
        }

        private void UpdateKill(float lerp)
        {
        }

        /// <summary>
        /// Creates the cloth material copy lazily on the first nonzero lerp and puts that one copy
        /// on every cloth renderer, so a single SetFloat drives them all. At lerp 0 each cloth gets
        /// the saved shared material back and the copy is dropped. An empty Cloths array skips
        /// everything.
        /// </summary>
        private void UpdateCloths(float lerp)
        {
            if (Cloths.Length == 0)
            {
                return;
            }

            if (lerp <= 0f)
            {
                if (ClothMaterialInstance != null)
                {
                    for (int i = 0; i < Cloths.Length; ++i)
                    {
                        Cloths[i].sharedMaterial = ClothSharedMaterial;
                    }
                    ClothMaterialInstance = null;
                }
            }
            else
            {
                if (ClothMaterialInstance == null)
                {
                    ClothSharedMaterial = Cloths[0].sharedMaterial;
                    // In Unity, .material returns a per-renderer instance, so the copy can change
                    // without touching the shared asset; Cloths[0] supplies it for all cloths.
                    ClothMaterialInstance = Cloths[0].material;
                    ClothMaterialInstance.EnableKeyword("_Emission");
                    for (int i = 0; i < Cloths.Length; ++i)
                    {
                        Cloths[i].sharedMaterial = ClothMaterialInstance;
                    }
                }
                ClothMaterialInstance.SetFloat(SHADER_EmitScale, lerp);
            }
        }

        /// <summary>
        /// The object is made active before either path. Passing immediately selects Reset(true)
        /// instead of the ramp.
        /// </summary>
        public void ShowShield(bool immediately)
        {
            MassUtils.SetActive(gameObject, true);

            if (immediately)
            {
                Reset(true);
            }
            else
            {
                StartShield();
            }
        }

        /// <summary>
        /// The immediate path activates the object and snaps to hidden. The animated path relies on
        /// StopShield, which returns early if the shield is not active.
        /// </summary>
        public void HideShield(bool immediately)
        {
            if (immediately)
            {
                MassUtils.SetActive(gameObject, true);

                Reset(false);
            }
            else
            {
                StopShield();
            }
        }

        public void DestroyShield()
        {
            KillShield();
        }
    }
}
