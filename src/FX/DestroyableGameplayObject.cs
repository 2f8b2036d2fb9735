/*
 * Drives blendshape weights, material property blocks and animator states of a model from the
 * health of an ITargetable found on gc. On enable it reads the current and maximum hp, stores
 * their ratio in CurrentValue, plays the reset state, applies the visuals and registers SetHp as
 * the target's health callback. On disable it restores the full-health visuals and unregisters.
 * Each health change arrives through SetHp and is divided by max hp into a 0 to 1 fraction. That
 * fraction picks a hit, destroy or reset animation by comparison with the previous one, and every
 * curve is then evaluated at it.
 */
using System;
using SolvaVo.FreeBlades;
using UnityEngine;

namespace FX
{
    public class DestroyableGameplayObject : MonoBehaviour
    {
        public GameObject gc;
        
        private ITargetable target;

        private float maxhp;

        /// <summary>
        /// Health as a fraction of max hp, with 1 meaning full. It is the input of every curve and
        /// gradient below.
        /// </summary>
        private float CurrentValue = 1;
        [Serializable]
        public class BlendshapeValue
        {
            public SkinnedMeshRenderer smr;
            public int Index;
            public AnimationCurve ValuePerHp;
        }

        [Serializable]
        public class MaterialValue
        {
            public Renderer[] rends;

            [Serializable]
            public class ShaderValue
            {
                public enum ValueTypes {
                    Float,
                    Color
                };

                public ValueTypes ValueType;
                public string Parameter;
                [NonSerialized]
                public int ParameterId;
                public AnimationCurve FloatValue;
                public Gradient ColorValue;
            }
            public ShaderValue[] ShaderValues;

            public MaterialPropertyBlock MPB;
            /// <summary>
            /// Reuses one property block per entry and clears it so values from the last call don't
            /// linger. It then fills the block from every shader value evaluated at lerp and
            /// assigns the same block to each renderer.
            /// </summary>
            public void SetMPB(float lerp)
            {
                if (MPB == null)
                    MPB = new MaterialPropertyBlock();
                else
                    MPB.Clear();

                for (int i = 0; i < ShaderValues.Length; i++)
                {
                    // ParameterId is not serialized, so it starts at 0 and the name is resolved to
                    // an id on first use, then cached.
                    if (ShaderValues[i].ParameterId <= 0)
                        ShaderValues[i].ParameterId = Shader.PropertyToID(ShaderValues[i].Parameter);
                    switch (ShaderValues[i].ValueType)
                    {
                        case ShaderValue.ValueTypes.Float:
                            MPB.SetFloat(ShaderValues[i].ParameterId, ShaderValues[i].FloatValue.Evaluate(lerp));
                            break;
                        case ShaderValue.ValueTypes.Color:
                            MPB.SetColor(ShaderValues[i].ParameterId,
                                ShaderValues[i].ColorValue.Evaluate(lerp));
                            break;
                    }
                }

                for (int i = 0; i < rends.Length; i++)
                {
                    rends[i].SetPropertyBlock(MPB);
                }
            }
        }
        
        //add blendshapes
        public BlendshapeValue[] BlendshapeValues;
        public MaterialValue[] MaterialValues;

        [Header("Animator")]
        //syncro anims
        public Animator Anim;

        public string StateOnDestroy;
        public string StateOnReset;
        public string StateOnHit;
        public int StateOnHit_Layer;

        private void OnEnable()
        {
            if (gc == null)
            {
                return;
            }

            target = gc.GetComponent<ITargetable>();
            if (target == null)
            {
                return;
            }

            maxhp = target.GetMaxHp();
            // Example: 150 of 200 hp gives 0.75, so the model starts in its partly damaged look.
            CurrentValue = target.GetHp() / maxhp;
            if (Anim != null)
            {
                Anim.Play(StateOnReset);
            }

            Evaluate();

            target.RegisterActionSetHealth(SetHp);
        }

        private void OnDisable()
        {
            // Runs before unregistering so a reused object shows full-health visuals when it comes
            // back.
            Reset();
            if (target != null)
            {
                target.UnregisterActionSetHealth(SetHp);
            }
        }

        public void Reset()
        {
            CurrentValue = 1;
            Evaluate();
        }

        public void SetHP(float value)
        {
            // Branches are tried in order against the old fraction. A drop that stays above 0
            // plays the hit state (0.8 to 0.5). A drop from above 0 to 0 or below plays the
            // destroy state (0.3 to 0). A rise, or a value of 1 or more, plays the reset state
            // (0.2 to 0.6). An unchanged value between 0 and 1 plays nothing.
            if (CurrentValue > value && value > 0)
            {
                if (Anim != null && !string.IsNullOrEmpty(StateOnHit))
                {
                    Anim.Play(StateOnHit, StateOnHit_Layer);
                }
            }
            else if (CurrentValue > 0 && value <= 0)
            {
                if (Anim != null && !string.IsNullOrEmpty(StateOnDestroy))
                {
                    Anim.Play(StateOnDestroy);
                }
            }
            else if (CurrentValue < value || value >= 1)
            {
                if (Anim != null && !string.IsNullOrEmpty(StateOnReset))
                {
                    Anim.Play(StateOnReset);
                }
            }

            // Clamped after the branch test, so a value of 1.2 still plays the reset state but is
            // stored as 1.
            CurrentValue = Mathf.Clamp01(value);

            Evaluate();
        }

        private void Evaluate()
        {
            for (int i = 0; i < BlendshapeValues.Length; i++)
            {
                BlendshapeValues[i].smr.SetBlendShapeWeight(BlendshapeValues[i].Index,
                    BlendshapeValues[i].ValuePerHp.Evaluate(CurrentValue));
            }

            for (int i = 0; i < MaterialValues.Length; i++)
            {
                MaterialValues[i].SetMPB(CurrentValue);
            }
        }

        public void SetHp(float value, HpChangeTypes changetype)
        {
            if (changetype == HpChangeTypes.Reset)
            {
                Reset();
                return;
            }

            // Example: 50 hp with a max of 200 becomes 0.25. A Reset change type skips this and
            // restores full health without playing any state.
            SetHP(value / maxhp);
        }
    }
}
