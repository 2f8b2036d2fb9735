/*
 * Animates shader colors and floats on a Renderer's per-object material instances. Each property
 * is blended from a default, read off the shared material, toward a target value by a
 * per-animation Lerp. Lerp rises over TransitionTime while the animation is Active and falls over
 * ExitTransitionTime after Stop. Play runs Init once, which resolves property ids, reads the
 * defaults and enables emission where needed; it then marks every animation Active and enables the
 * component. Update advances each Lerp and writes values through Evaluate, and when nothing is
 * left active it fires OnAnimationFinish and disables itself. Material instances are created
 * lazily by the materials property and destroyed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.Events;

namespace FX
{
    public class AnimateMaterial : MonoBehaviour
    {
        /// <summary>
        /// One animation targeting material slot MaterialId; at Lerp 0 every property shows its
        /// default, at 1 its target value.
        /// </summary>
        [System.Serializable]
        public class AnimValues
        {
            [HideInInspector]
            public bool Active;

            private float _Lerp = 0.0f;
            /// <summary>
            /// Events fire only when a threshold is crossed, not on every write. For example,
            /// Update taking Lerp from 0.9 to 1.1 fires OnShown once; the following clamp to 1 does
            /// not fire it again, because _Lerp is already above 1. Setting 0 when already 0 (as
            /// Awake does) fires nothing.
            /// </summary>
            public float Lerp
            {
                get
                {
                    return _Lerp;
                }
                set
                {
                    if (_Lerp > 0 && value <= 0)
                    {
                        OnHidden.Invoke();
                    }
                    else if (_Lerp < 1 && value >= 1)
                    {
                        OnShown.Invoke();
                    }

                    _Lerp = value;
                }
            }

            public int MaterialId = 0;

            public float TransitionTime = 1;

            public float ExitTransitionTime = 1;

            /// <summary>
            /// Only ever set to true here, so the keywords are enabled on the first Evaluate while
            /// Active and are not checked again.
            /// </summary>
            bool KeywordsChecked = false;
            public string[] EnableKeywords = new string[0];

            public ColorValue[] ColorValues;
            public FloatValue[] FloatValues;


            public UnityEvent OnShown;
            public UnityEvent OnHidden;

            /// <summary>
            /// Writes every color and float for the current Lerp into Mat. It returns true while
            /// the animation still needs frames: Lerp above 0, Active set, or any value with
            /// IdlePulstate.
            /// </summary>
            public bool Evaluate(Material Mat, bool OnlyPulsate)
            {
                bool active = (Lerp > 0 || Active == true);

                if (Active == true && KeywordsChecked == false)
                {
                    for (int i = 0; i < EnableKeywords.Length; i++)
                    {
                        if(Mat.IsKeywordEnabled(EnableKeywords[i]) == false)
                            Mat.EnableKeyword(EnableKeywords[i]);
                    }
                    KeywordsChecked = true;
                }

                // This also runs at Lerp 0, so idle-pulsing values keep being written while the
                // animation is otherwise at rest.
                for (int i = 0; i < ColorValues.Length; i++)
                {
                    Mat.SetColor(ColorValues[i].Key, ColorValues[i].GetValue(Lerp));

                    //As long as there is no global Color Idle pulstate, this should be false
                    active = active || ColorValues[i].IdlePulstate == true;
                }

                for (int i = 0; i < FloatValues.Length; i++)
                {
                    Mat.SetFloat(FloatValues[i].shaderKey, FloatValues[i].GetValue(Lerp));

                    //As long as there is no global float Idle pulstate, this should be false
                    active = active || FloatValues[i].IdlePulstate == true;
                }

                return active;
            }
        }

        /// <summary>
        /// Key names the shader property. Init fills shaderKey from Key (it stays -1 until then)
        /// and Default from the shared material.
        /// </summary>
        [System.Serializable]
        public class ColorValue
        {
            [HideInInspector]
            public Color Default;

            [System.NonSerialized]
            public int shaderKey = -1;

            public string Key;
            public Color Value;

            [Header("Pulsate")]
            public bool Pulsate = false;
            public float PulsateSpeed = 1;
            public Color PulsateValue;

            [Header("Idle Pulsate")]
            public bool IdlePulstate = false;
            public Color IdlePulsateColor1;
            public Color IdlePulsateColor2;
            public float IdlePulsateSpeed = 1;

            /// <summary>
            /// With IdlePulstate, Default is overwritten every call by a color oscillating between
            /// the two idle colors, and Lerp then blends from that moving base. The sine term is
            /// mapped to 0..1, and with Pi at 3.14 it completes a cycle about every 2 / speed
            /// seconds. Example without pulsing: Default black, Value white, Lerp 0.5 gives mid
            /// grey.
            /// </summary>
            public Color GetValue(float Lerp)
            {
                if(IdlePulstate)
                {
                    Default = Color.Lerp(IdlePulsateColor1, IdlePulsateColor2, (Mathf.Sin(Time.time * IdlePulsateSpeed * Pi) * 0.5f) + 0.5f);
                }

                if (Pulsate == true)
                {
                    return Color.Lerp(Default, Color.Lerp(Value, PulsateValue, (Mathf.Sin(Time.time * PulsateSpeed * Pi) * 0.5f) + 0.5f), Lerp);
                }
                else
                    return Color.Lerp(Default, Value, Lerp);

            }
        }

        /// <summary>
        /// Float counterpart of ColorValue; despite their names, IdlePulsateColor1 and
        /// IdlePulsateColor2 are the two float bounds of the idle oscillation.
        /// </summary>
        [System.Serializable]
        public class FloatValue
        {
            [HideInInspector]
            public float Default;

            [System.NonSerialized]
            public int shaderKey = -1;

            public string Key;
            public float Value;

            [Header("Pulsate")]
            public bool Pulsate = false;
            public float PulsateSpeed = 1;
            public float PulsateValue;

            [Header("Idle Pulsate")]
            public bool IdlePulstate = false;
            public float IdlePulsateColor1;
            public float IdlePulsateColor2;
            public float IdlePulsateSpeed = 1;

            /// <summary>
            /// Same blending as ColorValue.GetValue. Example: Default 0, Value 2, no pulsing, Lerp
            /// 0.25 returns 0.5.
            /// </summary>
            public float GetValue(float Lerp)
            {
                if (IdlePulstate)
                {
                    Default = Mathf.Lerp(IdlePulsateColor1, IdlePulsateColor2, (Mathf.Sin(Time.time * IdlePulsateSpeed * Pi) * 0.5f) + 0.5f);
                }

                if (Pulsate == true)
                {
                    return Mathf.Lerp(Default, Mathf.Lerp(Value, PulsateValue, (Mathf.Sin(Time.time * PulsateSpeed * Pi) * 0.5f) + 0.5f), Lerp);
                }
                else
                    return Mathf.Lerp(Default, Value, Lerp);

            }
        }

        public bool PlayOnEnable = false;
        public bool InitOnEnable = false;
        /// <summary>
        /// When set, Play zeroes every Lerp so the transition restarts from the defaults, instead
        /// of continuing from where it is.
        /// </summary>
        public bool ResetOnPlay = false;
        /// <summary>
        /// When set, Play assigns the cached material instances back as the renderer's shared
        /// materials, provided they have been created.
        /// </summary>
        public bool ReassignOnPlay = false;

        public AnimValues[] MaterialAnimations;

        const float Pi = 3.14f;

        [Header("Events")]
        public UnityEvent OnAnimationFinish;

        /// <summary>
        /// Set only by Init; Update disables the component while it is false.
        /// </summary>
        bool Initialized = false;
        Material[] SharedMaterials;
        Renderer Mr;

        /// <summary>
        /// Needs a Renderer on this GameObject and a valid MaterialId for every animation, since
        /// defaults are read from SharedMaterials[MaterialId]. The shared array is captured before
        /// the materials getter runs, so defaults come from the shared materials and not from
        /// instance copies.
        /// </summary>
        void Init()
        {
            Mr = GetComponent<Renderer>();
            SharedMaterials = Mr.sharedMaterials;

            bool emission = false;

            // Reading materials here creates and caches the per-renderer instances that Update
            // later writes into.
            var mat = materials;

            for (int i = 0; i < MaterialAnimations.Length; i++)
            {
                MaterialAnimations[i].Active = false;
                // Reset per animation, so an emission key in one animation does not enable the
                // keyword on another animation's slot.
                emission = false;

                for (int x = 0; x < MaterialAnimations[i].ColorValues.Length; x++)
                {
                    MaterialAnimations[i].ColorValues[x].shaderKey = Shader.PropertyToID(MaterialAnimations[i].ColorValues[x].Key);
                    MaterialAnimations[i].ColorValues[x].Default = SharedMaterials[MaterialAnimations[i].MaterialId].GetColor(MaterialAnimations[i].ColorValues[x].shaderKey);
                }


                for (int x = 0; x < MaterialAnimations[i].FloatValues.Length; x++)
                {
                    MaterialAnimations[i].FloatValues[x].shaderKey = Shader.PropertyToID(MaterialAnimations[i].FloatValues[x].Key);
                    MaterialAnimations[i].FloatValues[x].Default = SharedMaterials[MaterialAnimations[i].MaterialId].GetFloat(MaterialAnimations[i].FloatValues[x].shaderKey);

                    // Any float key containing "emit", case-insensitively (for example
                    // "_EmitStrength"), marks this animation as driving emission.
                    emission |= MaterialAnimations[i].FloatValues[x].Key.ToLower().Contains("emit");
                }

                // Emission is enabled on the animation's MaterialId slot when it drives an emission property.
                int matId = MaterialAnimations[i].MaterialId;
                if (emission && matId < mat.Length && mat[matId] != null)
                {
                    mat[matId].EnableKeyword("_EMISSION");
                }
            }

            Initialized = true;    
        }


        void Clean(bool removeMaterials = false)
        {
            for (int i = 0; i < SharedMaterials.Length; i++)
            {
                Mr.sharedMaterials[i] = SharedMaterials[i];
            }
        }


        /// <summary>
        /// The instances cached by the materials getter belong to this component, so each non-null
        /// one is destroyed here along with it.
        /// </summary>
        private void OnDestroy()
        {
            if(materials_ != null)
            {
                for (int i = 0; i < materials_.Length; ++i)
                {
                    if (materials_[i])
                        Destroy(materials_[i]);
                }

                materials_ = null;
            }
        }

        /// <summary>
        /// Starts every animation fully hidden; the Lerp setter fires no OnHidden here because the
        /// value is already 0.
        /// </summary>
        void Awake()
        {
            for (int i = 0; i < MaterialAnimations.Length; i++)
            {
                MaterialAnimations[i].Lerp = 0;
            }
        }

        /// <summary>
        /// PlayOnEnable wins over InitOnEnable. With Init alone nothing is Active and Lerp is 0, so
        /// unless some value idle-pulses, the next Update writes the defaults, fires
        /// OnAnimationFinish and disables the component.
        /// </summary>
        private void OnEnable()
        {
            if (PlayOnEnable == true)
            {
                Play();
            }
            else if (InitOnEnable == true)
                Init();
        }

        /// <summary>
        /// Only clears Active. The component stays enabled so Update can run each exit transition
        /// down to 0 before it disables itself.
        /// </summary>
        public void Stop()
        {
            for (int i = 0; i < MaterialAnimations.Length; i++)
            {
                MaterialAnimations[i].Active = false;
            }

            enabled = true;
        }

        public void Play()
        {
            Play(-1);
        }

        /// <summary>
        /// Initializes on first use, then activates every animation and re-enables Update.
        /// </summary>
        public void Play(int id = -1)
        {
            if (Initialized == false)
                Init();

            if (ReassignOnPlay == true && materials_ != null)
            {
                Mr.sharedMaterials = materials_;
            }

            for (int i = 0; i < MaterialAnimations.Length; i++)
            {
                MaterialAnimations[i].Active = true;

                if (ResetOnPlay == true)
                {
                    MaterialAnimations[i].Lerp = 0;
                }
            }

            enabled = true;
        }

        /// <summary>
        /// Lazily filled from Mr.materials. Mr is assigned only in Init, so this getter must not be
        /// read before Init has run.
        /// </summary>
        Material[] materials_ = null;
        public Material[] materials
        {
            get
            {
                if (materials_ == null)
                {
                    materials_ = Mr.materials;
                }

                return materials_;
            }
        }

        bool AnyActive = false;

        /// <summary>
        /// Each animation is in one of four states. Active below 1 ramps up, Active at 1
        /// re-evaluates so pulsing continues, inactive above 0 ramps down, and inactive at 0 still
        /// evaluates so idle pulses keep running. Example: TransitionTime 0.5 at 60 fps adds about
        /// 0.033 per frame, so Lerp reaches 1 after roughly 30 frames.
        /// </summary>
        void Update()
        {
            if (Initialized == false)
            {
                this.enabled = false;
                return;
            }

            AnyActive = false;

            //Gets arranged materials 
            Material[] tempMats = materials;

            for (int i = 0; i < MaterialAnimations.Length; i++)
            {
                if (MaterialAnimations[i].Active == true)
                {
                    if (MaterialAnimations[i].Lerp < 1)
                    {
                        // A zero or negative time jumps straight to the end, which also avoids
                        // dividing by zero.
                        if (MaterialAnimations[i].TransitionTime <= 0)
                            MaterialAnimations[i].Lerp = 1;
                        else
                            MaterialAnimations[i].Lerp += Time.deltaTime / MaterialAnimations[i].TransitionTime;

                        // Evaluate is placed before "|| AnyActive" so it is never short-circuited
                        // away. It can see Lerp slightly above 1 for one frame before the clamp,
                        // but Color.Lerp and Mathf.Lerp clamp their blend factor, so the overshoot
                        // has no visible effect.
                        AnyActive = MaterialAnimations[i].Evaluate(tempMats[MaterialAnimations[i].MaterialId], false) || AnyActive;

                        if (MaterialAnimations[i].Lerp > 1)
                        {
                            MaterialAnimations[i].Lerp = 1;
                        }
                    }
                    else
                    {
                        AnyActive = MaterialAnimations[i].Evaluate(tempMats[MaterialAnimations[i].MaterialId], true) || AnyActive;
                    }
                }
                else if (MaterialAnimations[i].Lerp > 0)
                {
                    if (MaterialAnimations[i].ExitTransitionTime <= 0)
                        MaterialAnimations[i].Lerp = 0;
                    else
                        MaterialAnimations[i].Lerp -= Time.deltaTime / MaterialAnimations[i].ExitTransitionTime;

                    AnyActive = MaterialAnimations[i].Evaluate(tempMats[MaterialAnimations[i].MaterialId], false) || AnyActive;

                    if (MaterialAnimations[i].Lerp < 0)
                    {
                        MaterialAnimations[i].Lerp = 0;
                    }
                }
                else
                {
                    AnyActive = MaterialAnimations[i].Evaluate(tempMats[MaterialAnimations[i].MaterialId], true) || AnyActive;
                }

                //This should prevent Idle animations from being deactivated
                if(AnyActive == false && MaterialAnimations[i].Active == true && MaterialAnimations[i].Lerp > 0)
                {
                    AnyActive = true;
                }
            }

            // Once no animation needs frames, the component finishes and switches itself off; a
            // later Play or Stop re-enables it.
            if(AnyActive == false)
            {
                OnAnimationFinish.Invoke();
                Clean();
                this.enabled = false;
            }
        }
    }
}
