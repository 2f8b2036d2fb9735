// Stand-in for Unity's Post Processing v2 package (not the package): volumes, profiles and effect settings whose values are kept; nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public abstract class ParameterOverride
    {
        public bool overrideState;
    }

    [Serializable]
    public class ParameterOverride<T> : ParameterOverride
    {
        public T value;

        public ParameterOverride()
        {
        }

        public ParameterOverride(T value)
        {
            this.value = value;
        }

        public virtual void Override(T x)
        {
            overrideState = true;
            value = x;
        }

        public static implicit operator T(ParameterOverride<T> prop)
        {
            return prop.value;
        }
    }

    [Serializable] public sealed class FloatParameter : ParameterOverride<float> { }
    [Serializable] public sealed class IntParameter : ParameterOverride<int> { }
    [Serializable] public sealed class BoolParameter : ParameterOverride<bool> { }
    [Serializable] public sealed class ColorParameter : ParameterOverride<Color> { }
    [Serializable] public sealed class Vector2Parameter : ParameterOverride<Vector2> { }
    [Serializable] public sealed class Vector4Parameter : ParameterOverride<Vector4> { }
    [Serializable] public sealed class SplineParameter : ParameterOverride<Spline> { }

    [Serializable]
    public sealed class Spline
    {
        public AnimationCurve curve;

        public Spline(AnimationCurve curve)
        {
            this.curve = curve;
        }

        public float Evaluate(float t)
        {
            return curve != null ? curve.Evaluate(t) : t;
        }
    }

    [Serializable]
    public class PostProcessEffectSettings : ScriptableObject
    {
        public bool active = true;
        public BoolParameter enabled = new BoolParameter { value = true };
    }

    [Serializable]
    public sealed class Bloom : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter { value = 0f };
        public FloatParameter threshold = new FloatParameter { value = 1f };
        public FloatParameter softKnee = new FloatParameter { value = 0.5f };
        public FloatParameter diffusion = new FloatParameter { value = 7f };
    }

    [Serializable]
    public sealed class ColorGrading : PostProcessEffectSettings
    {
        public FloatParameter toneCurveToeStrength = new FloatParameter { value = 0f };
        public FloatParameter toneCurveToeLength = new FloatParameter { value = 0.5f };
        public FloatParameter toneCurveShoulderStrength = new FloatParameter { value = 0f };
        public FloatParameter toneCurveShoulderLength = new FloatParameter { value = 0.5f };
        public FloatParameter toneCurveShoulderAngle = new FloatParameter { value = 0f };
        public FloatParameter toneCurveGamma = new FloatParameter { value = 1f };
        public FloatParameter temperature = new FloatParameter { value = 0f };
        public FloatParameter tint = new FloatParameter { value = 0f };
        public FloatParameter postExposure = new FloatParameter { value = 0f };
        public ColorParameter colorFilter = new ColorParameter { value = new Color(1f, 1f, 1f, 1f) };
        public FloatParameter hueShift = new FloatParameter { value = 0f };
        public FloatParameter saturation = new FloatParameter { value = 0f };
        public FloatParameter brightness = new FloatParameter { value = 0f };
        public FloatParameter contrast = new FloatParameter { value = 0f };
        public Vector4Parameter lift = new Vector4Parameter { value = new Vector4(1f, 1f, 1f, 0f) };
        public Vector4Parameter gamma = new Vector4Parameter { value = new Vector4(1f, 1f, 1f, 0f) };
        public Vector4Parameter gain = new Vector4Parameter { value = new Vector4(1f, 1f, 1f, 0f) };
        /// <summary>
        /// All eight curves start with no keys here, unlike the package, which starts the master,
        /// red, green and blue curves as a straight line from 0 to 1.
        /// </summary>
        public SplineParameter masterCurve = new SplineParameter { value = new Spline(new AnimationCurve()) };
        public SplineParameter redCurve = new SplineParameter { value = new Spline(new AnimationCurve()) };
        public SplineParameter greenCurve = new SplineParameter { value = new Spline(new AnimationCurve()) };
        public SplineParameter blueCurve = new SplineParameter { value = new Spline(new AnimationCurve()) };
        public SplineParameter hueVsHueCurve = new SplineParameter { value = new Spline(new AnimationCurve()) };
        public SplineParameter hueVsSatCurve = new SplineParameter { value = new Spline(new AnimationCurve()) };
        public SplineParameter satVsSatCurve = new SplineParameter { value = new Spline(new AnimationCurve()) };
        public SplineParameter lumVsSatCurve = new SplineParameter { value = new Spline(new AnimationCurve()) };
    }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = GetSetting<T>();
            return outSetting != null;
        }

        public T GetSetting<T>() where T : PostProcessEffectSettings
        {
            foreach (PostProcessEffectSettings s in settings)
            {
                if (s is T t)
                {
                    return t;
                }
            }
            return null;
        }

        public T AddSettings<T>() where T : PostProcessEffectSettings, new()
        {
            return (T)AddSettings(ScriptableObject.CreateInstance<T>());
        }

        /// <summary>
        /// Adds the effect even when one of the same type is already in the list, unlike the
        /// package, which throws in that case; GetSetting here then keeps returning the first one.
        /// </summary>
        public PostProcessEffectSettings AddSettings(PostProcessEffectSettings effect)
        {
            settings.Add(effect);
            return effect;
        }
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile sharedProfile;
        public float weight = 1f;
        public float priority;
        private PostProcessProfile m_InternalProfile;

        // The first read makes this volume its own copy of the shared profile's settings.
        public PostProcessProfile profile
        {
            get
            {
                if (m_InternalProfile == null)
                {
                    m_InternalProfile = ScriptableObject.CreateInstance<PostProcessProfile>();
                    if (sharedProfile != null)
                    {
                        foreach (PostProcessEffectSettings s in sharedProfile.settings)
                        {
                            m_InternalProfile.settings.Add(Instantiate(s));
                        }
                    }
                }
                return m_InternalProfile;
            }
            set { m_InternalProfile = value; }
        }

        public bool HasInstantiatedProfile() { return m_InternalProfile != null; }
    }

    public sealed class PostProcessLayer : MonoBehaviour
    {
    }

    // The project's build of the package adds a hook for reloading its base settings.
    public sealed class PostProcessManager
    {
        private static Action s_UpdateSettings;
        private static bool s_Reloaded;

        public static void RegisterActionUpdateSettings(Action action)
        {
            s_UpdateSettings -= action;
            s_UpdateSettings += action;
        }

        public static bool ReloadeddBaseSettings
        {
            get { return s_Reloaded; }
            set
            {
                s_Reloaded = value;
                if (value)
                {
                    s_UpdateSettings?.Invoke();
                }
            }
        }
    }
}
