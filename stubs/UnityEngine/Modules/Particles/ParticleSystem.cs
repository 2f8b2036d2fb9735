// Stand-in for Unity's ParticleSystem (not the engine): playing, paused and emitting flags, playback time, modules and emitted particles kept; particles live their start lifetime and do not move.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        readonly List<Particle> particles = new List<Particle>();
        readonly List<float> births = new List<float>();
        bool playing, paused;
        float baseTime, baseNow;

        internal float duration = 5f, startLifetime = 5f;
        internal bool loop = true;
        internal int maxParticles = 1000;
        internal MinMaxCurve startSpeed = 5f;
        internal MinMaxGradient startColor = Color.white;
        internal Burst[] bursts = new Burst[0];
        internal float radius = 1f;

        static float Now { get { return Time.time; } }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public uint randomSeed { get; set; }
        public bool useAutoRandomSeed { get; set; } = true;

        float Elapsed { get { return playing ? baseTime + (paused ? 0f : Now - baseNow) : 0f; } }
        public float time { get { float t = Elapsed; return loop && duration > 0f ? t % duration : Mathf.Min(t, duration); } }
        public bool isPlaying { get { return playing && !paused && (loop || Elapsed < duration || particleCount > 0); } }

        public int particleCount
        {
            get
            {
                for (int i = particles.Count - 1; i >= 0; i--)
                    if (Now - births[i] >= particles[i].startLifetime) { particles.RemoveAt(i); births.RemoveAt(i); }
                return particles.Count;
            }
        }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                if (p.playing && p.paused) { p.paused = false; p.baseNow = Now; continue; }
                if (p.playing) continue;
                // Starting playback emits nothing on its own, and the stored bursts are never
                // fired. A playing Unity system emits by its emission rate and bursts, so
                // particles appear here only through Emit or SetParticles.
                p.playing = true;
                p.baseTime = 0f;
                p.baseNow = Now;
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem p in Systems(withChildren))
                if (p.playing && !p.paused) { p.baseTime = p.Elapsed; p.paused = true; }
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                p.playing = false;
                p.paused = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.Clear(false);
            }
        }

        public void Clear(bool withChildren = true)
        {
            foreach (ParticleSystem p in Systems(withChildren)) { p.particles.Clear(); p.births.Clear(); }
        }

        public void Emit(int count) { Emit(new EmitParams(), count); }

        public void Emit(EmitParams emitParams, int count)
        {
            for (int i = 0; i < count && particleCount < maxParticles; i++)
            {
                // Each particle starts at the transform's position with velocity along
                // transform.forward, using only startSpeed.constant. The shape radius is never
                // used. Unity spreads emitted particles over the shape module's volume and
                // directions.
                particles.Add(new Particle
                {
                    position = emitParams.positionSet ? emitParams.position : transform.position,
                    velocity = emitParams.velocitySet ? emitParams.velocity : transform.forward * startSpeed.constant,
                    rotation3D = emitParams.rotation3D,
                    startColor = startColor.color,
                    startLifetime = startLifetime,
                    remainingLifetime = startLifetime
                });
                births.Add(Now);
            }
        }

        public int GetParticles(Particle[] particles)
        {
            int n = Mathf.Min(particleCount, particles.Length);
            for (int i = 0; i < n; i++)
            {
                Particle p = this.particles[i];
                p.remainingLifetime = p.startLifetime - (Now - births[i]);
                particles[i] = p;
            }
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            this.particles.Clear();
            births.Clear();
            for (int i = 0; i < size && i < particles.Length; i++)
            {
                if (particles[i].remainingLifetime <= 0f) continue;
                this.particles.Add(particles[i]);
                births.Add(Now - (particles[i].startLifetime - particles[i].remainingLifetime));
            }
        }

        // Nothing collides in an unsimulated world.
        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            return 0;
        }

        public struct MainModule
        {
            readonly ParticleSystem s;
            internal MainModule(ParticleSystem s) { this.s = s; }
            public float duration { get { return s.duration; } set { s.duration = value; } }
            public bool loop { get { return s.loop; } set { s.loop = value; } }
            public int maxParticles { get { return s.maxParticles; } set { s.maxParticles = value; } }
            public MinMaxCurve startSpeed { get { return s.startSpeed; } set { s.startSpeed = value; } }
            public MinMaxGradient startColor { get { return s.startColor; } set { s.startColor = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem s;
            internal EmissionModule(ParticleSystem s) { this.s = s; }
            public void SetBursts(Burst[] bursts) { s.bursts = (Burst[])bursts.Clone(); }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem s;
            internal ShapeModule(ParticleSystem s) { this.s = s; }
            public float radius { get { return s.radius; } set { s.radius = value; } }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { this.constant = constantMin = constantMax = constant; }
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) { this.color = color; }
            public Color color { get; set; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct Burst
        {
            public float time { get; set; }
            public MinMaxCurve count { get; set; }
            public int cycleCount { get; set; }
            public float repeatInterval { get; set; }
            public float probability { get; set; }
        }

        public struct EmitParams
        {
            Vector3 pos, vel;
            internal bool positionSet, velocitySet;
            public Vector3 position { get { return pos; } set { pos = value; positionSet = true; } }
            public Vector3 velocity { get { return vel; } set { vel = value; velocitySet = true; } }
            public Vector3 rotation3D { get; set; }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Vector3 rotation3D { get; set; }
            public Color32 startColor { get; set; }
            public float startLifetime { get; set; }
            public float remainingLifetime { get; set; }
        }
    }

    public class ParticleSystemRenderer : Renderer { }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
}
