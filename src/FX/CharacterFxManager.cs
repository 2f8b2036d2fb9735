/*
 * Drives the visible and audible effects of one character skin from pooled resources. Particle
 * copies are made once per particle asset, in a static pool that every skin shares, and sounds run
 * on at most AvaiableAudioSources child audio sources created on demand. Callers start effects by
 * index or key, and the manager keeps lists of what it started, so it can later stop them by
 * index, by key, or all looping ones at once. LateUpdate times the buffs: it starts delayed
 * particles, ends expired buffs and folds every running buff into one material property block,
 * then aims head and eyes. Enabled instances sit in the static AllCharacterFx list, which the
 * water reflection renderer reads to draw its hero spheres.
 */
using System;
using System.Collections.Generic;
using LANSALIX;
using SFX;
using SolvaVo.FreeBlades;
using UnityEngine;

namespace FX
{
    /// <summary>
    /// The effects of one character skin: particles played at its pivots, its own pooled sounds,
    /// scene effects started for it, buff effects (particles, sounds, rim, fill and tint on its
    /// renderers), hit-effect lookup, head and eye look-at, the dash material and the data that
    /// the reflection and lighting code read.
    /// </summary>
    public class CharacterFxManager : MonoBehaviour
    {
        /// <summary>
        /// One sphere in the water reflection. RenderHeroes places it at From's position and
        /// rotation, scales it evenly by Size and tints it with Color, which may be HDR. A missing
        /// From draws it with a zero matrix.
        /// </summary>
        [Serializable]
        public class Reflection
        {
            public Transform From;
            public float Size = 0.3f;
            [ColorUsage(false, true)] public Color Color = Color.white;
        }

        /// <summary>
        /// Pairs a key with a clip. Clip looks keys up in array order, so with duplicate keys the
        /// first entry wins.
        /// </summary>
        [Serializable]
        public struct CharacterSfx
        {
            public string Key;
            public SFXManagerClip Clip;
        }

        /// <summary>
        /// Runtime state of one added buff, created by AddBuffEffect and dropped by EndBuffEffect.
        /// </summary>
        private class BuffEffect
        {
            public int Id;
            public FXManager.BuffEffectConfig Config;
            public SFXManager.BuffSoundConfig Sound;
            /// <summary>
            /// Seconds since the buff was added, grown each LateUpdate and compared with the
            /// config's delays and duration.
            /// </summary>
            public float Time;
            public bool Started;
            /// <summary>
            /// Counter value handed to counter particles. It starts at 1 and is changed by
            /// SetCountBuffFx.
            /// </summary>
            public int Count = 1;
            /// <summary>
            /// Begin particles currently owned by this buff, paired with the config entry that
            /// started each one.
            /// </summary>
            public readonly List<KeyValuePair<FXManager.BuffFxParticles, ParticleData>> Particles = new List<KeyValuePair<FXManager.BuffFxParticles, ParticleData>>();
        }

        /// <summary>
        /// Has the same shape as the HitEffect static getters, so the eight public wrappers can
        /// share one merge routine.
        /// </summary>
        private delegate void HitEffectGetter(HitEffect config, string key, ref int priority, ref int value);

        /// <summary>
        /// Every enabled manager, kept by OnEnable and OnDisable. RenderHeroes walks this list to
        /// draw reflection spheres.
        /// </summary>
        public static readonly List<CharacterFxManager> AllCharacterFx = new List<CharacterFxManager>();

        /// <summary>
        /// Static pool registry keyed by particle asset and shared by all managers, so an asset is
        /// instantiated once per pool rather than once per skin.
        /// </summary>
        private static readonly Dictionary<FXManagerParticle, FXManager.ParticleType> generatedParts = new Dictionary<FXManagerParticle, FXManager.ParticleType>();
        /// <summary>
        /// Property ids are looked up once. UpdateBuffEffects writes these five into its property
        /// block on every frame it does not return early.
        /// </summary>
        private static readonly int SHADER_RimColor = Shader.PropertyToID("_RimColor");
        private static readonly int SHADER_FillColor = Shader.PropertyToID("_FillColor");
        private static readonly int SHADER_FillLerp = Shader.PropertyToID("_FillLerp");
        private static readonly int SHADER_FillRim = Shader.PropertyToID("_FillRim");
        private static readonly int SHADER_BuffColor = Shader.PropertyToID("_BuffColor");

        [Header("Parts")]
        public Transform[] Pivots = new Transform[0];
        public Renderer[] Renderers = new Renderer[0];
        public SkinnedMeshRenderer[] Skins = new SkinnedMeshRenderer[0];
        public SkinnedMeshRenderer HeadSkin;
        public Reflection[] Reflections = new Reflection[0];

        [Header("FX")]
        public FXManager.ParticleType[] Particles = new FXManager.ParticleType[0];
        [Tooltip("Pivot for buff particles whose own pivot id is not valid")]
        public int BuffPivot;
        [Tooltip("Index of this character's heavy attack buff effect")]
        public int HeavyAttackId;
        public HitEffect HitEffectConfig;

        [Header("SFX")]
        public CharacterSfx[] Sounds = new CharacterSfx[0];
        /// <summary>
        /// Upper bound on the child audio sources FreeSource creates. When all of them are busy,
        /// new sounds are dropped rather than cutting one off.
        /// </summary>
        public int AvaiableAudioSources = 4;

        [Header("Look at")]
        public Transform Head;
        public Transform LeftEye;
        public Transform RightEye;
        /// <summary>
        /// Smooth time for both the head and the eye weights; larger values blend in and out more
        /// slowly.
        /// </summary>
        public float LookAtSmoothTime = 0.5f;
        /// <summary>
        /// Degrees of horizontal spread. The left eye's aim is turned by minus this about world up,
        /// and the right eye's by plus it.
        /// </summary>
        public float LookAtEyeOffset;

        /// <summary>
        /// Read by RenderHeroes. With an id of 0 or more, the spheres are scaled by one minus the
        /// value, so a value of 0.25 leaves them at 0.75; an id of -1 leaves them unfaded.
        /// </summary>
        [NonSerialized] public int DissolveReflectionId = -1;
        [NonSerialized] public float DissolveReflectionValue;

        /// <summary>
        /// Particles started through Play, with their fx index, so they can be stopped by index or
        /// as loops. Entries are pruned whenever a new one is added.
        /// </summary>
        private readonly List<KeyValuePair<int, ParticleData>> played = new List<KeyValuePair<int, ParticleData>>();
        private readonly List<SFXManagerSource> sources = new List<SFXManagerSource>();
        /// <summary>
        /// Holds the last scene effect per key; storing a new entry under a key replaces the old
        /// reference.
        /// </summary>
        private readonly Dictionary<string, ParticleData> sceneFx = new Dictionary<string, ParticleData>();
        private readonly Dictionary<string, SFXManagerSource> sceneSfx = new Dictionary<string, SFXManagerSource>();
        private readonly List<BuffEffect> buffEffects = new List<BuffEffect>();
        /// <summary>
        /// Grows by one for each added buff, so ids are unique within this manager and are never
        /// reused.
        /// </summary>
        private int nextBuffEffectId;
        private MaterialPropertyBlock block;
        /// <summary>
        /// True while the renderers hold the buff block. It lets exactly one more pass clear the
        /// block on the frame the last buff effect goes away.
        /// </summary>
        private bool buffMaterialSet;
        /// <summary>
        /// Per-skin material arrays saved while the dash material is applied; null when no dash is
        /// active.
        /// </summary>
        private Material[][] dashOriginals;

        private Transform lookAt;
        private Transform lookAtEye;
        /// <summary>
        /// Last known target points. They are kept after a target is cleared, so the blend-out
        /// still aims at where the target was instead of snapping away.
        /// </summary>
        private Vector3 lookAtPoint;
        private Vector3 lookAtEyePoint;
        /// <summary>
        /// Current blend weights, eased toward 0 or 1, and the velocities that SmoothDamp carries
        /// between frames.
        /// </summary>
        private float lookAtWeight, lookAtVelocity, lookAtEyeWeight, lookAtEyeVelocity;

        /// <summary>
        /// The character this skin belongs to, or null for a loose part.
        /// </summary>
        public GameCharacter Gc
        {
            // Searches up from this object on every access, so each use pays for the walk up the
            // hierarchy.
            get { return GetComponentInParent<GameCharacter>(); }
        }

        private void Awake()
        {
            // Pool copies go under the FXManager object when one exists, and otherwise to the
            // scene root.
            Transform parent = FXManager.InstanceOnDisable != null ? FXManager.InstanceOnDisable.transform : null;
            for (int i = 0; i < Particles.Length; i++)
            {
                // Passed by ref because the array entry may be replaced by the shared pool for its
                // asset.
                GenerateAvaiableParts(ref Particles[i], parent);
            }
        }

        private void OnEnable()
        {
            AllCharacterFx.Add(this);
            if (SceneLightingManager.Current != null)
            {
                // The character is handed over only when a lighting manager already exists at the
                // moment of enabling.
                SceneLightingManager.Current.AssignCharacter(this);
            }
        }

        private void OnDisable()
        {
            AllCharacterFx.Remove(this);
        }

        /// <summary>
        /// Makes the pooled copies of a particle type under parent. Types of the same particle asset
        /// share one pool, so the reference is pointed at the pool made first.
        /// </summary>
        public static void GenerateAvaiableParts(ref FXManager.ParticleType PartInstance, Transform parent)
        {
            // Nothing is made for a null type or for one without an asset.
            if (PartInstance == null || PartInstance.ParticleData == null)
            {
                return;
            }
            FXManagerParticle data = PartInstance.ParticleData;
            // Unity's equality treats a destroyed copy as null. A pool whose first copy has gone
            // is therefore built anew instead of reused.
            if (generatedParts.TryGetValue(data, out FXManager.ParticleType shared) && shared.AvaiableParts[0] != null)
            {
                PartInstance = shared;
                return;
            }
            // At least one copy is made, even when the asset asks for zero or fewer.
            int count = Mathf.Max(1, data.GenerateCount);
            PartInstance = new FXManager.ParticleType(data);
            PartInstance.AvaiableParts = new ParticleData[count];
            PartInstance.AvaiablePartsTimes = data.IsWorld ? new int[count] : null;
            for (int i = 0; i < count; i++)
            {
                ParticleData part = Instantiate(data.GetPrefab(), parent).GetComponent<ParticleData>();
                // Copies wait 100 units below the origin, out of view, until the pool plays them.
                part.transform.position = Vector3.down * 100;
                part.Init(false);
                PartInstance.AvaiableParts[i] = part;
            }
            // Registering after building means a rebuilt pool replaces the stale entry for its
            // asset.
            generatedParts[data] = PartInstance;
        }

        #region Particles

        public void PlayAtPivot(int pivotId, int fxId)
        {
            // Out-of-range indices and empty pivot slots are ignored without playing anything.
            if (pivotId < 0 || pivotId >= Pivots.Length || Pivots[pivotId] == null)
            {
                return;
            }
            Transform pivot = Pivots[pivotId];
            Play(fxId, pivot, pivot.position, pivot.rotation);
        }

        public ParticleData Play(int fxId, Transform pivot, Vector3 position, Quaternion rotation)
        {
            // An index outside Particles, or a type with no pool, returns null without playing.
            if (fxId < 0 || fxId >= Particles.Length || Particles[fxId] == null || Particles[fxId].AvaiableParts == null)
            {
                return null;
            }
            FXManager.ParticleType type = Particles[fxId];
            ParticleData part = FXManager.PlayAvaiableParticle(type, pivot, position, rotation, Vector3.one);
            if (part != null)
            {
                // Pooled copies are reused, so an entry that already points at this copy is
                // dropped before the new index is recorded. Destroyed and finished entries are
                // pruned in the same pass, which keeps the list from growing.
                played.RemoveAll(p => p.Value == part || p.Value == null || !p.Value.isPlaying);
                played.Add(new KeyValuePair<int, ParticleData>(fxId, part));
            }
            return part;
        }

        public void StopPlayedParticle(int fxId, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (KeyValuePair<int, ParticleData> p in played)
            {
                if (p.Key == fxId && p.Value != null)
                {
                    p.Value.Stop(true, stopBehavior);
                }
            }
            // Every entry with this index is removed, including ones whose particle was already
            // destroyed.
            played.RemoveAll(p => p.Key == fxId);
        }

        public void KillAllLoops()
        {
            foreach (KeyValuePair<int, ParticleData> p in played)
            {
                if (p.Value != null && p.Value.IsLoop)
                {
                    p.Value.Stop(true, ParticleSystemStopBehavior.StopEmitting);
                }
            }
            // Destroyed entries are pruned as well, while non-looping particles stay listed and
            // run out on their own.
            played.RemoveAll(p => p.Value == null || p.Value.IsLoop);
        }

        #endregion

        #region Sounds

        /// <summary>
        /// Prefers an idle source. Only when none is idle does it create a new one, and only while
        /// fewer than AvaiableAudioSources exist.
        /// </summary>
        private SFXManagerSource FreeSource()
        {
            foreach (SFXManagerSource source in sources)
            {
                if (source != null && !source.isPlaying)
                {
                    return source;
                }
            }
            if (sources.Count >= AvaiableAudioSources)
            {
                return null;
            }
            GameObject go = new GameObject("AudioSource");
            // The source is made a child of the character, so the sound follows it.
            go.transform.SetParent(transform, false);
            SFXManagerSource created = go.AddComponent<SFXManagerSource>();
            created.RegisterSource(go.AddComponent<AudioSource>(), SFXManager.AudioTypes.SFX);
            sources.Add(created);
            return created;
        }

        private SFXManagerClip Clip(string key)
        {
            for (int i = 0; i < Sounds.Length; i++)
            {
                if (Sounds[i].Key == key)
                {
                    return Sounds[i].Clip;
                }
            }
            return null;
        }

        private SFXManagerSource PlayClip(SFXManagerClip clip)
        {
            // A null clip never takes a source, so an unknown key creates no audio object.
            SFXManagerSource source = clip != null ? FreeSource() : null;
            if (source != null)
            {
                // Each play starts at the character's origin, whatever offset the reused source
                // had.
                source.transform.localPosition = Vector3.zero;
                clip.PlayRandomClip(source, 0f);
            }
            return source;
        }

        /// <summary>
        /// Plays the sound of the key on a free source of this character; null when the key is
        /// unknown or every source is busy.
        /// </summary>
        public SFXManagerSource PlaySfx(string key)
        {
            return string.IsNullOrEmpty(key) ? null : PlayClip(Clip(key));
        }

        public void StopSfx(string key)
        {
            SFXManagerClip clip = Clip(key);
            foreach (SFXManagerSource source in sources)
            {
                // Matches each source by the clip it last played. An unknown key stops nothing,
                // and every source playing that clip is stopped.
                if (clip != null && source != null && source.isPlaying && source.LastPlayedClip == clip)
                {
                    source.Stop(true);
                }
            }
        }

        public void KillAllLoopsSfx()
        {
            foreach (SFXManagerSource source in sources)
            {
                // Stops only sources whose AudioSource loops; one-shot sounds are left to finish.
                if (source != null && source.isPlaying && source.AS.loop)
                {
                    source.Stop(true);
                }
            }
        }

        #endregion

        #region Scene memory

        /// <summary>
        /// Remembers a scene effect started for this character under its key; a looping effect
        /// still running under the same key is stopped first.
        /// </summary>
        public void AddToSceneFxMemory(string key, ParticleData particle)
        {
            if (particle == null)
            {
                return;
            }
            // A non-looping previous effect runs to its end; only a loop that is still playing is
            // stopped. Storing the same particle again leaves it untouched.
            if (sceneFx.TryGetValue(key, out ParticleData previous) && previous != null && previous != particle && previous.isPlaying && previous.IsLoop)
            {
                previous.Stop(true, ParticleSystemStopBehavior.StopEmitting);
            }
            sceneFx[key] = particle;
        }

        public void StopSceneFX(string key)
        {
            if (sceneFx.TryGetValue(key, out ParticleData particle))
            {
                if (particle != null)
                {
                    particle.Stop(true, ParticleSystemStopBehavior.StopEmitting);
                }
                // The key is forgotten even when its effect was already destroyed.
                sceneFx.Remove(key);
            }
        }

        public void AddToSceneSfxMemory(string key, SFXManagerSource source)
        {
            if (source == null)
            {
                return;
            }
            // Same rule as for scene effects: only a looping previous sound that is still playing
            // is stopped.
            if (sceneSfx.TryGetValue(key, out SFXManagerSource previous) && previous != null && previous != source && previous.isPlaying && previous.AS.loop)
            {
                previous.Stop(true);
            }
            sceneSfx[key] = source;
        }

        public void StopSceneSFX(string key)
        {
            if (sceneSfx.TryGetValue(key, out SFXManagerSource source))
            {
                if (source != null)
                {
                    source.Stop(true);
                }
                // The key is forgotten even when its source was already destroyed.
                sceneSfx.Remove(key);
            }
        }

        #endregion

        #region Buff effects

        /// <summary>
        /// Starts a buff's effect and returns its id for RemoveBuffEffect and SetCountBuffFx; the
        /// begin particles wait for the config's delay.
        /// </summary>
        public int AddBuffEffect(FXManager.BuffEffectConfig effectData, SFXManager.BuffSoundConfig soundData)
        {
            // A null config returns the invalid id, and no buff is recorded.
            if (effectData == null)
            {
                return FXManager.BuffFxInvalidId;
            }
            BuffEffect effect = new BuffEffect { Id = nextBuffEffectId++, Config = effectData, Sound = soundData };
            buffEffects.Add(effect);
            if (soundData != null)
            {
                // The begin sound plays at once, even when the particles are delayed.
                PlayClips(soundData.BeginSfx);
            }
            // With no delay the particles start now; otherwise UpdateBuffEffects starts them once
            // Time reaches DelayFx.
            if (effectData.DelayFx <= 0f)
            {
                StartBuffParticles(effect);
            }
            return effect.Id;
        }

        public void RemoveBuffEffect(int id, bool isFinish)
        {
            BuffEffect effect = buffEffects.Find(e => e.Id == id);
            if (effect != null)
            {
                EndBuffEffect(effect, isFinish);
            }
        }

        public void RemoveBuffEffectsOfType(FXManager.BuffEffectConfig effectData, bool isFinish)
        {
            // FindAll returns a new list, so EndBuffEffect can remove entries from buffEffects
            // while this loop runs.
            foreach (BuffEffect effect in buffEffects.FindAll(e => e.Config == effectData))
            {
                EndBuffEffect(effect, isFinish);
            }
        }

        public void SetCountBuffFx(int id, int value)
        {
            BuffEffect effect = buffEffects.Find(e => e.Id == id);
            if (effect == null)
            {
                return;
            }
            // The value is stored so that counter particles started later, after a delay or a
            // restart, also get it.
            effect.Count = value;
            foreach (KeyValuePair<FXManager.BuffFxParticles, ParticleData> p in effect.Particles)
            {
                if (p.Key.IsCounter && p.Value != null)
                {
                    p.Value.SetEmissionCount(value);
                }
            }
        }

        public void PlayAllBuffParticles()
        {
            foreach (BuffEffect effect in buffEffects)
            {
                // Restarts only buffs that have already started and whose particles have all
                // stopped or been destroyed, so running particles are not doubled.
                if (effect.Started && !effect.Particles.Exists(p => p.Value != null && p.Value.isPlaying))
                {
                    StartBuffParticles(effect);
                }
            }
        }

        public void StopAllBuffParticles()
        {
            foreach (BuffEffect effect in buffEffects)
            {
                StopBuffParticles(effect);
            }
        }

        private void PlayClips(SFXManagerClip[] clips)
        {
            if (clips != null && clips.Length > 0)
            {
                // One clip is picked at random from the array.
                PlayClip(clips[UnityEngine.Random.Range(0, clips.Length)]);
            }
        }

        private Transform BuffParticlePivot(int pivotId)
        {
            if (pivotId >= 0 && pivotId < Pivots.Length && Pivots[pivotId] != null)
            {
                return Pivots[pivotId];
            }
            // Falls back to the BuffPivot slot and then to this object's own transform, so a buff
            // particle always has a pivot.
            return BuffPivot >= 0 && BuffPivot < Pivots.Length && Pivots[BuffPivot] != null ? Pivots[BuffPivot] : transform;
        }

        private ParticleData PlayBuffParticle(FXManager.BuffFxParticles fx, int count)
        {
            if (fx == null || fx.ParticleType == null || fx.ParticleType.AvaiableParts == null)
            {
                return null;
            }
            Transform pivot = BuffParticlePivot(fx.PivotId);
            ParticleData part = FXManager.PlayAvaiableParticle(fx.ParticleType, pivot, pivot.position, pivot.rotation, Vector3.one);
            // Ring particles are sized to the character's collider radius, and only when the skin
            // belongs to a character.
            if (part != null && fx.IsRing && Gc != null)
            {
                part.SetRadius(Gc.GetCharacterColliderRadius());
            }
            if (part != null && fx.IsCounter)
            {
                part.SetEmissionCount(count);
            }
            return part;
        }

        private void StartBuffParticles(BuffEffect effect)
        {
            // Marked before playing, so a buff with no begin particles still counts as started and
            // is not retried every frame.
            effect.Started = true;
            // Clears particles from an earlier start, so a restart does not leave duplicates.
            StopBuffParticles(effect);
            if (effect.Config.BeginFx == null)
            {
                return;
            }
            foreach (FXManager.BuffFxParticles fx in effect.Config.BeginFx)
            {
                ParticleData part = PlayBuffParticle(fx, effect.Count);
                if (part != null)
                {
                    effect.Particles.Add(new KeyValuePair<FXManager.BuffFxParticles, ParticleData>(fx, part));
                }
            }
        }

        private void StopBuffParticles(BuffEffect effect)
        {
            foreach (KeyValuePair<FXManager.BuffFxParticles, ParticleData> p in effect.Particles)
            {
                if (p.Value != null)
                {
                    p.Value.Stop(true, ParticleSystemStopBehavior.StopEmitting);
                }
            }
            effect.Particles.Clear();
        }

        /// <summary>
        /// A finished buff plays its end particles and sounds; a cancelled one just stops.
        /// </summary>
        private void EndBuffEffect(BuffEffect effect, bool isFinish)
        {
            // The buff is removed before its end particles play. Those end particles are not
            // tracked, so they finish by themselves.
            StopBuffParticles(effect);
            buffEffects.Remove(effect);
            if (!isFinish)
            {
                return;
            }
            if (effect.Config.EndFx != null)
            {
                foreach (FXManager.BuffFxParticles fx in effect.Config.EndFx)
                {
                    PlayBuffParticle(fx, effect.Count);
                }
            }
            if (effect.Sound != null)
            {
                PlayClips(effect.Sound.EndSfx);
            }
        }

        /// <summary>
        /// Blends all running buffs into one set of shader values. The last rim and fill colours
        /// win, the fill amount and fill rim take the largest value, and tints multiply.
        /// </summary>
        private void UpdateBuffEffects(float deltaTime)
        {
            Color rim = Color.clear, fill = Color.clear, tint = Color.white;
            float fillLerp = 0f, fillRim = 0f;
            bool any = false;
            for (int i = 0; i < buffEffects.Count; i++)
            {
                BuffEffect effect = buffEffects[i];
                FXManager.BuffEffectConfig config = effect.Config;
                effect.Time += deltaTime;
                // Delayed begin particles start on the first frame whose accumulated time reaches
                // DelayFx.
                if (!effect.Started && effect.Time >= config.DelayFx)
                {
                    StartBuffParticles(effect);
                }
                // A Duration of zero or less never expires, so the buff lasts until it is removed.
                if (config.Duration > 0f && effect.Time >= config.Duration)
                {
                    EndBuffEffect(effect, true);
                    // EndBuffEffect removed this entry, so the index steps back to visit the entry
                    // that moved into its place.
                    i--;
                    continue;
                }
                if (config.RimEffect)
                {
                    rim = config.RimColor;
                    any = true;
                }
                if (config.FillEffect && effect.Time >= config.DelayFill)
                {
                    float fillTime = effect.Time - config.DelayFill;
                    // Example: with DelayFill 0.5, FillSpeed 2 and Time 0.75, fillTime is 0.25 and
                    // the fill lerp is 0.5; it reaches 1 at Time 1.0.
                    fillLerp = Mathf.Max(fillLerp, Mathf.Clamp01(fillTime * config.FillSpeed));
                    fill = config.FillColor;
                    // When FillRimTime is above zero, this buff's fill rim drops to zero once
                    // fillTime passes it; otherwise FillRim holds throughout.
                    fillRim = Mathf.Max(fillRim, config.FillRimTime > 0f && fillTime > config.FillRimTime ? 0f : config.FillRim);
                    any = true;
                }
                if (config.SetColorEffect)
                {
                    // The multiply works component by component, so tints of (1, 0.5, 0.5) and
                    // (0.5, 1, 1) give (0.5, 0.5, 0.5).
                    tint *= config.SetColor;
                    any = true;
                }
            }
            // With nothing to show and nothing to clear, the renderers are left untouched.
            if (!any && !buffMaterialSet)
            {
                return;
            }
            if (block == null)
            {
                block = new MaterialPropertyBlock();
            }
            block.SetColor(SHADER_RimColor, rim);
            block.SetColor(SHADER_FillColor, fill);
            block.SetFloat(SHADER_FillLerp, fillLerp);
            block.SetFloat(SHADER_FillRim, fillRim);
            block.SetColor(SHADER_BuffColor, tint);
            // With no active buff this passes null and clears the block; buffMaterialSet makes
            // that happen only once.
            SetPropertyBlock(Renderers, any);
            SetPropertyBlock(Skins, any);
            buffMaterialSet = any;
        }

        private void SetPropertyBlock(Renderer[] renderers, bool active)
        {
            foreach (Renderer r in renderers)
            {
                if (r != null)
                {
                    r.SetPropertyBlock(active ? block : null);
                }
            }
        }

        #endregion

        #region Hit effects

        /// <summary>
        /// The character's hit-effect config, if it has one, gives the value (none keeps the caller's);
        /// a running buff whose config overrides hit effects replaces it when its priority is at least
        /// as high.
        /// </summary>
        private void GetHitEffect(string key, ref int priority, ref int value, HitEffectGetter getter)
        {
            getter(HitEffectConfig, key, ref priority, ref value);
            foreach (BuffEffect effect in buffEffects)
            {
                // Only started buffs take part, so a delayed buff overrides nothing until its
                // delay passes.
                if (effect.Started && effect.Config.OverideHitEffect != null)
                {
                    // Each override starts from the current priority and a value of zero, so a
                    // buff config that yields no value is ignored.
                    int overridePriority = priority, overrideValue = 0;
                    getter(effect.Config.OverideHitEffect, key, ref overridePriority, ref overrideValue);
                    // Ties go to the override, so among equally ranked buffs the last one in the
                    // list wins. Example: a priority of 2 with value 5, and a buff giving priority
                    // 3 with value 7, yields 3 and 7; a buff giving priority 1 leaves 2 and 5.
                    if (overrideValue != 0 && overridePriority >= priority)
                    {
                        priority = overridePriority;
                        value = overrideValue;
                    }
                }
            }
        }

        /// <summary>
        /// Each wrapper picks one HitEffect getter and merges through GetHitEffect. Priority and
        /// Value come in holding the caller's current best.
        /// </summary>
        public void GetHitEffect_SlashFX(string key, ref int Priority, ref int Value) { GetHitEffect(key, ref Priority, ref Value, HitEffect.GetHitEffect_SlashFX); }
        public void GetHitEffect_HitFX(string key, ref int Priority, ref int Value) { GetHitEffect(key, ref Priority, ref Value, HitEffect.GetHitEffect_HitFX); }
        public void GetHitEffect_GuardFX(string key, ref int Priority, ref int Value) { GetHitEffect(key, ref Priority, ref Value, HitEffect.GetHitEffect_GuardFX); }
        public void GetHitEffect_ParryFX(string key, ref int Priority, ref int Value) { GetHitEffect(key, ref Priority, ref Value, HitEffect.GetHitEffect_ParryFX); }
        public void GetHitEffect_SlashSFX(string key, ref int Priority, ref int Value) { GetHitEffect(key, ref Priority, ref Value, HitEffect.GetHitEffect_SlashSFX); }
        public void GetHitEffect_HitSFX(string key, ref int Priority, ref int Value) { GetHitEffect(key, ref Priority, ref Value, HitEffect.GetHitEffect_HitSFX); }
        public void GetHitEffect_GuardSFX(string key, ref int Priority, ref int Value) { GetHitEffect(key, ref Priority, ref Value, HitEffect.GetHitEffect_GuardSFX); }
        public void GetHitEffect_ParrySFX(string key, ref int Priority, ref int Value) { GetHitEffect(key, ref Priority, ref Value, HitEffect.GetHitEffect_ParrySFX); }

        #endregion

        #region Look at and dash

        public void SetLookAt(Transform target)
        {
            // Null clears the target, and the weight then eases back to zero in LateUpdate.
            lookAt = target;
        }

        public void SetLookAtEye(Transform target)
        {
            lookAtEye = target;
        }

        /// <summary>
        /// While dashing, the dash material is drawn over every skin as an extra material.
        /// </summary>
        public void SetDash(bool active, Material material)
        {
            // The originals are restored first, so calling again never stacks dash materials, and
            // a call with active false undoes the dash.
            if (dashOriginals != null)
            {
                for (int i = 0; i < Skins.Length; i++)
                {
                    if (Skins[i] != null)
                    {
                        Skins[i].sharedMaterials = dashOriginals[i];
                    }
                }
                dashOriginals = null;
            }
            if (!active || material == null)
            {
                return;
            }
            // Indices match Skins; a null skin leaves a null entry, which the restore skips.
            dashOriginals = new Material[Skins.Length][];
            for (int i = 0; i < Skins.Length; i++)
            {
                if (Skins[i] != null)
                {
                    dashOriginals[i] = Skins[i].sharedMaterials;
                    // Adds one more slot than before. The dash material goes last, so every
                    // original material keeps its slot.
                    Material[] materials = new Material[dashOriginals[i].Length + 1];
                    dashOriginals[i].CopyTo(materials, 0);
                    materials[materials.Length - 1] = material;
                    Skins[i].sharedMaterials = materials;
                }
            }
        }

        private static void Aim(Transform bone, Vector3 point, float weight, float spread)
        {
            if (bone == null || weight <= 0.001f)
            {
                return;
            }
            // Spread turns the aim direction about world up by that many degrees.
            Vector3 direction = Quaternion.AngleAxis(spread, Vector3.up) * (point - bone.position);
            // A point almost on the bone gives no usable direction, so it is skipped.
            if (direction.sqrMagnitude > 1e-6f)
            {
                // A weight of 1 points the bone's forward straight at the point; 0.5 turns it
                // halfway from its animated rotation.
                bone.rotation = Quaternion.Slerp(bone.rotation, Quaternion.FromToRotation(bone.forward, direction) * bone.rotation, weight);
            }
        }

        /// <summary>
        /// After animation: buff timers and materials, then head and eyes turned toward their
        /// targets, blending in and out over LookAtSmoothTime.
        /// </summary>
        private void LateUpdate()
        {
            // Runs after animation, so material values and bone turns are applied over the
            // animated pose each frame.
            UpdateBuffEffects(Time.deltaTime);
            if (lookAt != null)
            {
                lookAtPoint = lookAt.position;
            }
            if (lookAtEye != null)
            {
                lookAtEyePoint = lookAtEye.position;
            }
            // Eases toward 1 while a target exists and toward 0 once it is cleared. Aim skips
            // bones while the weight is at or below 0.001.
            lookAtWeight = Mathf.SmoothDamp(lookAtWeight, lookAt != null ? 1f : 0f, ref lookAtVelocity, LookAtSmoothTime);
            lookAtEyeWeight = Mathf.SmoothDamp(lookAtEyeWeight, lookAtEye != null ? 1f : 0f, ref lookAtEyeVelocity, LookAtSmoothTime);
            Aim(Head, lookAtPoint, lookAtWeight, 0f);
            Aim(LeftEye, lookAtEyePoint, lookAtEyeWeight, -LookAtEyeOffset);
            Aim(RightEye, lookAtEyePoint, lookAtEyeWeight, LookAtEyeOffset);
        }

        #endregion
    }
}
