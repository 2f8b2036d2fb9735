// Stand-in for Unity's audio (not the engine): clips hold real samples; a source keeps its settings, its play position runs with unscaled time, and its output and spectrum are computed from the clip.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float[] data = new float[0];

        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        // Interleaved samples from offsetSamples on, wrapping at the end as Unity does.
        public bool GetData(float[] data, int offsetSamples)
        {
            if (this.data.Length == 0) return false;
            for (int i = 0; i < data.Length; i++) data[i] = this.data[(offsetSamples * channels + i) % this.data.Length];
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (this.data.Length == 0) return false;
            for (int i = 0; i < data.Length; i++) this.data[(offsetSamples * channels + i) % this.data.Length] = data[i];
            return true;
        }

        // Linear interpolation between frames; silence outside the clip.
        internal float Sample(double frame, int channel)
        {
            if (frame < 0 || samples == 0) return 0f;
            int i = (int)frame;
            if (i >= samples) return 0f;
            float a = data[i * channels + channel % channels], b = i + 1 < samples ? data[(i + 1) * channels + channel % channels] : 0f;
            return a + (b - a) * (float)(frame - i);
        }
    }

    public class AudioSource : Behaviour
    {
        AudioClip source;
        bool playing, paused;
        float basePos, baseNow;

        static float Now { get { return Time.unscaledTime; } }

        public AudioClip clip { get { return source; } set { if (value != source) { Stop(); source = value; } } }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public float spread { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float reverbZoneMix { get; set; } = 1f;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        /// <summary>
        /// Empty body: the curve is dropped and never read here, while Unity applies it to the
        /// chosen property.
        /// </summary>
        public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve) { }

        // The play position now; a clip that is not looped stops at its end.
        float Position()
        {
            if (!playing || source == null) return 0f;
            float pos = basePos + (paused ? 0f : Mathf.Max(0f, Now - baseNow) * pitch);
            float len = source.length;
            if (loop && len > 0f) return pos % len;
            if (pos >= len) { playing = false; basePos = 0f; return 0f; }
            return pos;
        }

        public float time
        {
            get { return Position(); }
            set { basePos = value; baseNow = Now; }
        }
        public int timeSamples
        {
            get { return source != null ? (int)(Position() * source.frequency) : 0; }
            set { time = source != null ? (float)value / source.frequency : 0f; }
        }
        public bool isPlaying { get { Position(); return playing && !paused; } }

        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float delay)
        {
            if (source == null) return;
            // a stopped source starts where its time was set; a playing or paused one starts over
            basePos = playing ? 0f : basePos;
            playing = true;
            paused = false;
            baseNow = Now + delay;
        }
        public void Stop() { playing = false; paused = false; basePos = 0f; }
        public void Pause() { if (playing && !paused) { basePos = Position(); paused = true; } }
        public void UnPause() { if (paused) { paused = false; baseNow = Now; } }

        // The last samples.Length output samples up to the play position, at the output rate, scaled by volume.
        public void GetOutputData(float[] samples, int channel)
        {
            Window(samples, channel);
        }

        // Magnitudes of a real FFT over the last 2 * samples.Length output samples (amplitude-normalized).
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            int n = samples.Length, m = 2 * n;
            float[] x = new float[m];
            Window(x, channel);
            double[] re = new double[m], im = new double[m];
            for (int i = 0; i < m; i++) re[i] = x[i] * WindowWeight(window, i, m);
            Fft(re, im);
            for (int k = 0; k < n; k++) samples[k] = (float)(Math.Sqrt(re[k] * re[k] + im[k] * im[k]) / n);
        }

        void Window(float[] output, int channel)
        {
            float pos = Position();
            bool on = playing && !paused && source != null;
            double rate = AudioSettings.outputSampleRate;
            for (int i = 0; i < output.Length; i++)
            {
                if (!on) { output[i] = 0f; continue; }
                double t = pos - (output.Length - i) / rate * pitch;
                if (loop && source.length > 0f) t = ((t % source.length) + source.length) % source.length;
                output[i] = source.Sample(t * source.frequency, channel) * volume;
            }
        }

        static double WindowWeight(FFTWindow w, int i, int m)
        {
            double a = 2 * Math.PI * i / (m - 1);
            switch (w)
            {
                case FFTWindow.Triangle: return 1 - Math.Abs((i - (m - 1) / 2.0) / ((m - 1) / 2.0));
                case FFTWindow.Hamming: return 0.54 - 0.46 * Math.Cos(a);
                case FFTWindow.Hanning: return 0.5 - 0.5 * Math.Cos(a);
                case FFTWindow.Blackman: return 0.42 - 0.5 * Math.Cos(a) + 0.08 * Math.Cos(2 * a);
                case FFTWindow.BlackmanHarris: return 0.35875 - 0.48829 * Math.Cos(a) + 0.14128 * Math.Cos(2 * a) - 0.01168 * Math.Cos(3 * a);
                default: return 1.0;
            }
        }

        // In-place iterative radix-2 Cooley-Tukey; the length is a power of two.
        static void Fft(double[] re, double[] im)
        {
            int n = re.Length;
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1) j ^= bit;
                j ^= bit;
                if (i < j) { double t = re[i]; re[i] = re[j]; re[j] = t; t = im[i]; im[i] = im[j]; im[j] = t; }
            }
            for (int len = 2; len <= n; len <<= 1)
            {
                double ang = -2 * Math.PI / len, wr = Math.Cos(ang), wi = Math.Sin(ang);
                for (int i = 0; i < n; i += len)
                {
                    double cr = 1, ci = 0;
                    for (int k = 0; k < len / 2; k++)
                    {
                        int a = i + k, b = a + len / 2;
                        double xr = re[b] * cr - im[b] * ci, xi = re[b] * ci + im[b] * cr;
                        re[b] = re[a] - xr; im[b] = im[a] - xi;
                        re[a] += xr; im[a] += xi;
                        double t = cr * wr - ci * wi; ci = cr * wi + ci * wr; cr = t;
                    }
                }
            }
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public sealed class AudioReverbZone : Behaviour
    {
        public float minDistance { get; set; } = 10f;
        public float maxDistance { get; set; } = 15f;
        public int room { get; set; } = -1000;
        public int roomHF { get; set; } = -100;
        public int roomLF { get; set; }
        public float decayTime { get; set; } = 1.49f;
        public float decayHFRatio { get; set; } = 0.83f;
        public int reflections { get; set; } = -2602;
        public float reflectionsDelay { get; set; } = 0.007f;
        public int reverb { get; set; } = 200;
        public float reverbDelay { get; set; } = 0.011f;
        public float HFReference { get; set; } = 5000f;
        public float LFReference { get; set; } = 250f;
        public float diffusion { get; set; } = 100f;
        public float density { get; set; } = 100f;
    }

    public sealed class AudioReverbFilter : Behaviour
    {
        public AudioReverbPreset reverbPreset { get; set; } = AudioReverbPreset.User;
        public float room { get; set; } = -1000f;
        public float roomHF { get; set; } = -100f;
        public float roomLF { get; set; }
        public float decayTime { get; set; } = 1.49f;
        public float decayHFRatio { get; set; } = 0.83f;
        public float reflectionsLevel { get; set; } = -2602f;
        public float reflectionsDelay { get; set; } = 0.007f;
        public float reverbLevel { get; set; } = 200f;
        public float reverbDelay { get; set; } = 0.011f;
        public float hfReference { get; set; } = 5000f;
        public float lfReference { get; set; } = 250f;
        public float diffusion { get; set; } = 100f;
        public float density { get; set; } = 100f;
    }

    public static class AudioSettings
    {
        public static int outputSampleRate { get; set; } = 48000;
    }

    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
    public enum AudioSourceCurveType { CustomRolloff = 0, SpatialBlend = 1, ReverbZoneMix = 2, Spread = 3 }
    public enum AudioReverbPreset { Off = 0, Generic = 1, User = 27 }
    public enum FFTWindow { Rectangular = 0, Triangle = 1, Hamming = 2, Hanning = 3, Blackman = 4, BlackmanHarris = 5 }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> exposed = new Dictionary<string, float>();
        readonly Dictionary<string, AudioMixerGroup> groups = new Dictionary<string, AudioMixerGroup>();

        /// <summary>
        /// Any name is accepted, stored and answered with true; Unity returns false for a name that
        /// is not an exposed parameter.
        /// </summary>
        public bool SetFloat(string name, float value) { exposed[name] = value; return true; }
        /// <summary>
        /// False for any name not set earlier through SetFloat; Unity gives the value of any
        /// exposed parameter, set or not.
        /// </summary>
        public bool GetFloat(string name, out float value) { return exposed.TryGetValue(name, out value); }

        // No mixer asset is read: the group asked for by path is made on first use and kept.
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            AudioMixerGroup g;
            if (!groups.TryGetValue(subPath, out g))
            {
                int slash = subPath.LastIndexOf('/');
                groups[subPath] = g = new AudioMixerGroup { name = subPath.Substring(slash + 1) };
            }
            return new[] { g };
        }
    }

    public class AudioMixerGroup : Object { }
}
