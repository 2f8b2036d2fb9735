/*
 * Wraps one ParticleSystem and any number of SmoothTrailRenderer trails as a pooled effect object.
 * Init registers proxy-volume renderers, turns trail emission off and deactivates the object.
 * SetTransform places it, and Play activates it, seeds the listed systems with one shared random
 * value, plays everything and raises OnPlay. Stopping goes through OnParticleSystemStopped, which
 * stops trails, raises OnStop and releases the object unless it ignores finishing. Release returns
 * the object to the preload manager when Initialize has run, and otherwise only deactivates it.
 */
using System.Collections.Generic;
using SolvaVo;
using SolvaVo.Collections;
using SolvaVo.FreeBlades;
using Mirror;
using UnityEngine;
using UnityEngine.Events;

namespace FX
{
    [ExecuteInEditMode, DisallowMultipleComponent]
    public class ParticleData : MonoBehaviour,IInitializer
    {
        //------ DATA --------

        [Header("Emitters")]
        public ParticleSystem Part;
        [Tooltip("Particle podpięte tutaj na Play będą miały wylosowany ten sam SEED do losowości")]
        public ParticleSystem[] RandomizeParticleSystems = null;
        /// <summary>
        /// When set, a natural stop leaves the object active and unreleased unless
        /// ForceDisableOnStop is also set. ForceDisableOnStop also makes every Stop call release at
        /// once.
        /// </summary>
        public bool IgnoreDisableOnFinish;
        public bool ForceDisableOnStop;

        [Header("Components")]
        [SerializeField]
        GameObject go;
        /// <summary>
        /// Falls back to this component's own object, caching it, when the field is unset.
        /// </summary>
        public GameObject Go
        {
            get
            {
                if (go)
                    return go;
                else
                    return go = gameObject;
            }
        }
        Transform tr;
        /// <summary>
        /// Set by Init; it makes SetTransform write world (true) or local (false) position and
        /// rotation.
        /// </summary>
        bool HasParent;

        public ParticleData_Callback CallbackEmitter;
        public ParticleConnectoToTransform Connected;
        public ParticleProxyVolume ProxyVolume;
        //---------- INIT -----------

        public void Init(bool HasParent = false)
        {
            // Adds this effect's proxy renderers to the FX manager's light-volume list on each
            // Init.
            if (ProxyVolume)
            {
                SingletonDestroyable<FXManager>.Instance.PartsForLightVolume.AddRange(ProxyVolume.Renderers);
            }
            
            this.HasParent = HasParent;
            // Only existing trails are touched; they stay non-emitting until Play.
            if (Trails.Length > 0)
                for (int i = 0; i < Trails.Length; i++)
                    if (!(Trails[i] == null))
                        Trails[i].m_Emitting = false;
            // The object stays inactive until Play activates it.
            Go.SetActive(false);
        }
        
        //---------- SET --------

        /// <summary>
        /// Set particle's transform.
        /// </summary>
        /// <param name="position">new position</param>
        public void SetTransform(Vector3 position)
        {
            SetTransform(position, Quaternion.identity, Vector3.one);
        }
        /// <summary>
        /// Set particle's transform.
        /// </summary>
        /// <param name="position">new position</param>
        /// <param name="rotation">new rotation</param>
        public void SetTransform(Vector3 position, Quaternion rotation)
        {
            SetTransform(position, rotation, Vector3.one);
        }
        /// <summary>
        /// Set particle's transform.
        /// </summary>
        /// <param name="position">new position</param>
        /// <param name="rotation">new rotation</param>
        /// <param name="scale">new size</param>
        public void SetTransform(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            if (tr == null)
            {
                tr = transform;
            }

            if (HasParent)
            {
                tr.position = position;
                tr.rotation = rotation;
            }
            else
            {
                tr.localPosition = position;
                tr.localRotation = rotation;
            }
            // Scale is written as local scale whichever branch ran.
            tr.localScale = scale;
        }

        //---------- PLAY ---------------------

        [Header("Events")]
        [DontSaveField] public UnityEvent OnPlay;
        [DontSaveField] public UnityEvent OnStop;

        /// <summary>
        /// True while Play or SetEmissionCount restarts the systems. During that window
        /// OnParticleSystemStopped and DisableImmediate return early instead of releasing the
        /// object mid-start.
        /// </summary>
        private bool IsStarting = false;
        /// <summary>
        /// Start Emit (and played animation)
        /// </summary>
        public void Play()
        {
            // With no particle system and no trails, Play does nothing, and OnPlay is not raised.
            if (Part || Trails.Length != 0)
            {
                IsStarting = true;

                if (!go.activeSelf)
                    Go.SetActive(true);

                if (Part)
                {
                    if (RandomizeParticleSystems != null && RandomizeParticleSystems.Length > 0)
                    {
                        // One value for all listed systems keeps their randomness in step. The
                        // cast to uint maps negative values into the upper half of the range; for
                        // example, -1 becomes 4294967295.
                        int RandomVal = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
                        for (int i = 0; i < RandomizeParticleSystems.Length; i++)
                        {
                            // Auto seeding must be off for the fixed randomSeed to be used.
                            RandomizeParticleSystems[i].useAutoRandomSeed = false;
                            RandomizeParticleSystems[i].randomSeed = (uint)RandomVal;
                        }   
                    }
                    
                    // Passing true also plays child particle systems.
                    Part.Play(true);
                }

                if (Trails.Length > 0)
                    for (int i = 0; i < Trails.Length; i++)
                        Trails[i].Play();
                OnPlay.Invoke();
                IsStarting = false;

            }
        }

        /// <summary>
        /// Emits count particles with the given overrides on the main system only; trails are not
        /// affected.
        /// </summary>
        public void Emit(ParticleSystem.EmitParams NewParams, int count = 1)
        {
            if (Part)
            {
                Part.Emit(NewParams, count);
            }
        }
        float _Duration;

        /// <summary>
        /// Reached from Unity's stop message, from ParticleData_Callback and from Stop. It stops
        /// trail emission, raises OnStop and then releases the object.
        /// </summary>
        public void OnParticleSystemStopped()
        {
            if (IsStarting)
            {
                return;
            }
            if (Trails.Length > 0)
                for (int i = 0; i < Trails.Length; i++)
                    Trails[i].Stop(ParticleSystemStopBehavior.StopEmitting);
            // GetPersistentEventCount counts only listeners assigned in the inspector, so
            // listeners added only in code are not raised here.
            if (OnStop.GetPersistentEventCount() > 0)
            {
                OnStop.Invoke();
            }

            // Ignoring finish keeps the object alive unless ForceDisableOnStop overrides it.
            if (IgnoreDisableOnFinish && !ForceDisableOnStop)
            {
                return;
            }
            DestroyGameObject(false);
        }

        public void Stop(bool widthChildren = true, ParticleSystemStopBehavior StopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            if (Part)
            {
                Part.Stop(widthChildren, StopBehavior);
            }
            if (Trails.Length > 0)
                for (int i = 0; i < Trails.Length; i++)
                    Trails[i].Stop(StopBehavior);
            // For objects that ignore disable on finish, OnStop is raised here when the stop path
            // below is not run at once, because OnParticleSystemStopped may return before releasing.
            if (IgnoreDisableOnFinish && !(ForceDisableOnStop || StopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) && OnStop.GetPersistentEventCount() > 0)
            {
                OnStop.Invoke();
            }
            // Forced or clearing stops release right away. A plain emitting stop waits for the
            // particle system's own stop message.
            if (ForceDisableOnStop || StopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
            {
                OnParticleSystemStopped();
            }
        }

        /// <summary>
        /// Disable immediate without animation
        /// </summary>
        public void DisableImmediate()
        {
            // Unity's equality makes this true for a destroyed object, so the call is skipped.
            if (gameObject == null)
            {
                return;
            }
            if (IsStarting)
            {
                return;
            }

            if (Part)
            {
                // Clearing removes live particles at once, unlike the default Stop.
                Part.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            }
            if(Trails.Length > 0)
                for (int i = 0; i < Trails.Length; i++)
                    Trails[i].Stop(ParticleSystemStopBehavior.StopEmittingAndClear);

            if (OnStop.GetPersistentEventCount() > 0)
            {
                OnStop.Invoke();
            }

            // Releases regardless of IgnoreDisableOnFinish.
            DestroyGameObject(false);
        }

        /// <summary>
        /// True while the main system or any trail is still playing.
        /// </summary>
        public bool isPlaying {
            get { 
                if (Part && Part.isPlaying)
                    return true;
                if (Trails.Length > 0)
                    for (int i = 0; i < Trails.Length; i++)
                        if (Trails[i].isPlaying)
                            return true;
                return false;
            }
        }
        public float Duration {
            get {
                if (Part)
                {
                    // Cached on first read, so later changes to main.duration are not seen. A zero
                    // or negative duration becomes 0.1, so the time ratios below never divide by
                    // zero.
                    if (_Duration == 0)
                        _Duration = Part.main.duration;

                    if (_Duration <= 0)
                        _Duration = 0.1f;

                    return _Duration;
                }
                return 0.1f;
            }
        }
        public float NormalizedTime {
            get {
                // Example: a duration of 2 and Part.time 0.5 give 0.25 here and 0.75 for
                // NormalizedTimeLeft.
                if (Part)
                    return Part.time / Duration;
                return 0;
            }
        }
        public float NormalizedTimeLeft
        {
            get
            {
                if (Part)
                    return (Duration - Part.time) / Duration;
                return 0;
            }
        }
        //PARAMETER SETTING.
        public SmoothTrailRenderer[] Trails = new SmoothTrailRenderer[0];

        public bool IsLoop
        {
            get
            {
                if (Part != null)
                    return Part.main.loop;
                return false;
            }
        }

        /// <summary>
        /// Shared by all instances. The shape module writes through to the system it was read from,
        /// so setting radius changes Part.
        /// </summary>
        private static ParticleSystem.ShapeModule sm;

        public void SetRadius(float radius)
        {
            sm = Part.shape;
            sm.radius = radius;
        }

        public void SetEmissionCount(int Value)
        {
            // Zero or less stops with clear, which also releases the object through
            // OnParticleSystemStopped.
            if (Value <= 0)
            {
                Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                return;
            }
            // Capped at 10 repeats.
            if (Value > 10)
                Value = 10;
            var em = Part.emission;


            // One burst of a single particle, repeated Value times across the duration. Example:
            // Value 4 and a duration of 2 emit at 0, 0.5, 1 and 1.5 seconds.
            ParticleSystem.Burst[] ar = new ParticleSystem.Burst[1] { new ParticleSystem.Burst() };
            for (int i = 0; i < ar.Length; i++)
            {
                ar[i].time = 0;
                ar[i].count = 1;
                ar[i].cycleCount = Value;
                ar[i].repeatInterval = Part.main.duration / Value;
                ar[i].probability = 1;
            }
            em.SetBursts(ar);

            // With IsStarting set, the clearing stop skips release, so the system restarts with
            // the new bursts instead of going back to the pool.
            IsStarting = true;
            Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            IsStarting = false;
            Play();
        }

        #region PooledObject

        public void Preload()
        {
            
        }

        public virtual void DestroyGameObject(bool immediate)
        {
            SynchronizeDestroyGameObject(immediate);
        }

        public bool IsReleasedOnce { get; set; }

        public virtual void SynchronizeDestroyGameObject(bool immediate)
        {
            // Initialize marks pooled use. Pooled objects are detached and handed back through
            // InitializerUtils; others are only deactivated.
            if (isInitialized)
            {
                if (this == null)
                {
                    return;
                }
                if (gameObject == null)
                {
                    return;
                }
                // Detached first so the released object no longer sits under its former parent.
                gameObject.transform.SetParent(null);
                InitializerUtils.PreloadManagerRelease(this, gameObject, immediate);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        bool isInitialized = false;
        /// <summary>
        /// Entry point for pooled use: marks the object as managed and starts playing.
        /// </summary>
        public void Initialize()
        {
            isInitialized = true;
            Play();
        }
        
        private void OnDestroy()
        {
            // Only objects that went through Initialize drop their PreloadManager reference.
            if (isInitialized)
            {
                PreloadManager.DestroyReference(gameObject);
            }
        }
        
        /// <summary>
        /// These defaults give an empty id and category and LOD 0.
        /// </summary>
        public virtual string Id()
        {
            return "";
        }

        public virtual int Lod()
        {
            return 0;
        }

        public virtual string DisplayCategory()
        {
            return "";
        }
        #endregion
    }
}
