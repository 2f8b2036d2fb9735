// Stand-in for Unity's Gradient and its colour/alpha keys (not the engine): evaluates blended or fixed colour ramps.
namespace UnityEngine
{
    public enum GradientMode { Blend = 0, Fixed = 1 }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [System.Serializable]
    public class Gradient
    {
        private GradientColorKey[] colorKeysValue = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        private GradientAlphaKey[] alphaKeysValue = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientMode mode { get; set; }

        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])colorKeysValue.Clone(); }
            set { colorKeysValue = Sorted(value, k => k.time); }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])alphaKeysValue.Clone(); }
            set { alphaKeysValue = Sorted(value, k => k.time); }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        private static T[] Sorted<T>(T[] keys, System.Func<T, float> time)
        {
            T[] copy = keys == null ? new T[0] : (T[])keys.Clone();
            System.Array.Sort(copy, (p, q) => time(p).CompareTo(time(q)));
            return copy;
        }

        public Color Evaluate(float time)
        {
            time = Mathf.Clamp01(time);
            Vector4 c = Sample(colorKeysValue, k => k.time, k => k.color, time, Color.white);
            Vector4 alpha = Sample(alphaKeysValue, k => k.time, k => new Vector4(k.alpha, 0f, 0f, 0f), time, Vector4.one);
            return new Color(c.x, c.y, c.z, alpha.x);
        }

        private Vector4 Sample<T>(T[] keys, System.Func<T, float> keyTime, System.Func<T, Vector4> value, float time, Vector4 empty)
        {
            if (keys.Length == 0)
            {
                return empty;
            }
            if (time <= keyTime(keys[0]))
            {
                return value(keys[0]);
            }
            for (int i = 1; i < keys.Length; i++)
            {
                float t1 = keyTime(keys[i]);
                if (time <= t1)
                {
                    if (mode == GradientMode.Fixed)
                    {
                        return value(keys[i]);
                    }
                    float t0 = keyTime(keys[i - 1]);
                    float f = t1 > t0 ? (time - t0) / (t1 - t0) : 1f;
                    return Vector4.LerpUnclamped(value(keys[i - 1]), value(keys[i]), f);
                }
            }
            return value(keys[keys.Length - 1]);
        }
    }
}
