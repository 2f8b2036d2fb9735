/*
 * Keeps a static registry of enabled scene effect managers and serves keyed requests for
 * particles, sounds and decals from them. In play mode, each manager builds its particle pools and
 * a fixed set of audio sources in Awake. It turns its serialized key arrays into dictionaries
 * once, on the first lookup. The static Play, PlaySfx and PlayDecal calls use Current when one
 * manager is registered; otherwise they try managers from the most recently added back to the
 * first until one succeeds. The per-manager methods fail on an empty or unknown key, and sounds
 * and decals also fail when every source or decal is busy.
 */
using FX;
using System.Collections.Generic;
using UnityEngine;

[PreferBinarySerialization]
[ExecuteInEditMode]
public class SceneFxManager : MonoBehaviour
{
    /// <summary>
    /// Holds the most recently enabled manager. On disable it moves to the oldest remaining
    /// manager, and it keeps pointing at the disabled manager when none remain.
    /// </summary>
    public static SceneFxManager Current;
    /// <summary>
    /// Set once BakeDictionary completes; later calls return at once, so edits to the arrays after
    /// that are not seen.
    /// </summary>
    private bool Initialised;
    [Header("FX")] public SceneFx[] Particles = new SceneFx[0];
    public Dictionary<string, FXManager.ParticleType> particlesDictionary;

    [Header("SFX")] public SceneSfx[] AudioClips = new SceneSfx[0];
    public Dictionary<string, SFXManagerClip> audioDictionary;

    [Header("Decals")] public SceneDecal[] Decals;
    public Dictionary<string, GameObject[]> decalsDictionary;

    /// <summary>
    /// Mirrors SceneManagers.Count and is refreshed after every add and remove; the static Play
    /// methods branch on it.
    /// </summary>
    public static int SceneManagersCount = 0;
    public static List<SceneFxManager> SceneManagers = new List<SceneFxManager>();

    /// <summary>
    /// The number of pooled audio sources created in Awake in play mode; PlaySfxLocal scans this
    /// many entries.
    /// </summary>
    public int AvaiableAudioSources;
    SFX.SFXManagerSource[] AudioSources;

    void OnDestroy()
    {
        // Removing an item that is not in the list changes nothing, so this has no effect when
        // OnDisable already removed it.
        SceneManagers.Remove(this);
        SceneManagersCount = SceneManagers.Count;
    }

    public void BakeDictionary()
    {
        if (Initialised)
        {
            return;
        }

        // Dictionary.Add throws on a duplicate or null key, so each Key must be unique within its
        // array. If it throws, Initialised stays false and the next lookup tries the bake again.
        particlesDictionary = new Dictionary<string, FXManager.ParticleType>();
        for (int i = 0; i < Particles.Length; i++)
        {
            particlesDictionary.Add(Particles[i].Key, Particles[i].Particle);
        }

        audioDictionary = new Dictionary<string, SFXManagerClip>();
        for (int i = 0; i < AudioClips.Length; i++)
        {
            audioDictionary.Add(AudioClips[i].Key, AudioClips[i].Clip);
        }

        decalsDictionary = new Dictionary<string, GameObject[]>();
        // Decals may be null, unlike the two arrays above, which start as empty arrays.
        if (Decals != null)
        {
            for (int i = 0; i < Decals.Length; i++)
            {
                decalsDictionary.Add(Decals[i].Key, Decals[i].Decals);
            }
        }

        Initialised = true;
    }

    private void OnEnable()
    {
            // Keeps each manager in the list at most once.
            if (SceneManagers.Contains(this))
            {
                return;
            }


            // The newest enabled manager becomes Current and goes to the end of the list, which
            // the static Play methods search first.
            Current = this;
            SceneManagers.Add(this); 
            SceneManagersCount = SceneManagers.Count;
    }
    private void OnDisable()
    {
        if (SceneManagers.Contains(this))
        {
            SceneManagers.Remove(this);
            SceneManagersCount = SceneManagers.Count;

            // Falls back to the oldest registered manager; if the list is now empty, Current is
            // left as it was.
            if(Current == this && SceneManagersCount > 0)
            {
                Current = SceneManagers[0];
            }
        }
    }

    private void Awake()
    {
        // Pins the manager to the world origin with no rotation whenever it wakes, in edit mode as
        // well.
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;

        //Init particles
        if (Application.isPlaying)
        {
            var parentTr = transform;
            for (int i = 0; i < Particles.Length; i++)
            {
                // The entry is passed by ref so the call can replace what is stored in the array
                // before BakeDictionary copies it into particlesDictionary.
                FX.CharacterFxManager.GenerateAvaiableParts(ref Particles[i].Particle, parentTr);
            }

            if (AvaiableAudioSources > 0)
            {
                // Each source lives on its own child object and is registered as an SFX-type
                // source; together they form the pool that PlaySfxLocal draws from.
                AudioSources = new SFX.SFXManagerSource[AvaiableAudioSources];
                for (int i = 0; i < AvaiableAudioSources; i++)
                {
                    GameObject gm = new GameObject("AudioSource");
                    gm.transform.parent = parentTr;
                    var src = gm.AddComponent<AudioSource>();
                    AudioSources[i] = gm.AddComponent<SFX.SFXManagerSource>();
                    AudioSources[i].RegisterSource(src, SFXManager.AudioTypes.SFX);
                }
            }

            // Baked after the pools are prepared so the dictionaries hold the prepared entries.
            BakeDictionary();
        }
    }

    /// <summary>
    /// Plays a particle from the registered scene managers, newest first.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="pivot"></param>
    /// <returns></returns>
    public static ParticleData Play(string key, Transform pivot)
    {
        // Returns early only when no manager is listed and Current is unset. With zero listed but
        // Current set, the loop below runs zero times and also yields null.
        if ((SceneManagersCount <= 0) && Current == null)
        {
            return null;
        }
        ParticleData res = null;
        // With exactly one manager, Current is used directly, or the listed manager when Current is null.
        if (SceneManagersCount == 1)
        {
            res = (Current == null ? SceneManagers[0] : Current).PlayFx(key, pivot);
        }
        else
        {
            // Searches from the newest manager to the oldest and stops at the first one that
            // returns a particle. The Unity bool test skips destroyed managers.
            for (int i = SceneManagersCount - 1; i >= 0; i--)
            {
                if (SceneManagers[i])
                {
                    res = SceneManagers[i].PlayFx(key, pivot);
                    if (res != null)
                    {
                        break;
                    }
                }
            }
        }
        return res;
    }
    public ParticleData PlayFx(string key, Transform pivot)
    {
        // The lazy bake covers edit mode, where Awake does not bake.
        BakeDictionary();
        if (!string.IsNullOrEmpty(key))
        {
            if (particlesDictionary.ContainsKey(key))
            {
                var partType = particlesDictionary[key];
                // Rotation follows the pivot only when the particle type allows it and is identity
                // otherwise; scale is always one.
                return FXManager.PlayAvaiableParticle(partType, pivot, pivot.position, partType.AllowRotation ? pivot.rotation : Quaternion.identity, Vector3.one, false);
            }
        }
        return null;
    }

    /// <summary>
    /// Plays a sound from the registered scene managers, newest first.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="pivot"></param>
    public static SFX.SFXManagerSource PlaySfx(string key, Transform pivot)
    {
        if ((SceneManagersCount <= 0) && Current == null)
        {
            return null;
        }
        SFX.SFXManagerSource res = null;
        // Uses the same selection as Play: Current or the only listed manager when there is one,
        // otherwise newest to oldest until a source is returned.
        if (SceneManagersCount == 1)
        {
            if (Current == null)
            {
                res = SceneManagers[0].PlaySfxLocal(key, pivot);
            }
            else
            {
                res = Current.PlaySfxLocal(key, pivot);
            }
        }
        else
        {
            for (int i = SceneManagersCount - 1; i >= 0; i--)
            {
                if (SceneManagers[i])
                {
                    res = SceneManagers[i].PlaySfxLocal(key, pivot);
                    if (res != null)
                    {
                        break;
                    }
                }
            }
        }
        return res;
    }

    public SFX.SFXManagerSource PlaySfxLocal(string key, Transform pivot)
    {
        SFX.SFXManagerSource res = null;
        BakeDictionary();
        if (!string.IsNullOrEmpty(key)) {
            if (audioDictionary.ContainsKey(key))
            {
                var Aud = audioDictionary[key];
                // Takes the first pooled source that is not playing, and returns null when all are
                // busy. For example, with 4 sources where 0 and 1 are playing, source 2 is used.
                for (int i = 0; i < AvaiableAudioSources; i++)
                {
                    if (!AudioSources[i].isPlaying)
                    {
                        res = AudioSources[i];
                        // The source is moved to the pivot before the clip starts. Clips flagged
                        // to move with the pivot are also attached to it so they keep following.
                        res.transform.position = pivot.position;
                        Aud.PlayRandomClip(res, 0f);
                        if (Aud.IsMoveWithPivot)
                        {
                            SFX.AudioConnectToTransform.AddToSource(res, pivot);
                        }
                        break;
                    }
                }
            }
        }
        
        return res;
    }

    /// <summary>
    /// Plays a decal from the registered scene managers, newest first.
    /// </summary>
    /// <param name="Key"></param>
    /// <param name="pivot"></param>
    /// <returns></returns>
    public static bool PlayDecal(string Key, Transform pivot)
    {
        if ((SceneManagersCount <= 0) && Current == null)
        {
            return false;
        }

        if (SceneManagersCount == 1)
        {
            return (Current == null ? SceneManagers[0] : Current).PlayDecalLocal(Key, pivot);
        }
        else
        {
            for (int i = SceneManagersCount - 1; i >= 0; i--)
            {
                if (SceneManagers[i])
                {
                    if (SceneManagers[i].PlayDecalLocal(Key, pivot))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
    public bool PlayDecalLocal(string Key, Transform pivot)
    {
        BakeDictionary();
        if (!string.IsNullOrEmpty(Key))
        {
            if (decalsDictionary.ContainsKey(Key))
            {
                var decals = decalsDictionary[Key];
                // Decals are reused from a fixed set: the first inactive one is placed. If all of
                // them are active, nothing is placed and the method returns false.
                foreach (var decal in decals)
                {
                    if (!decal.activeSelf)
                    {
                        decal.transform.position = pivot.position;
                        // Forward is flattened to the horizontal plane so the decal turns only
                        // about the vertical axis; for example, (0, 0.6, 0.8) becomes (0, 0, 0.8),
                        // facing along Z.
                        var ang = pivot.forward;
                        ang.y = 0;
                        decal.transform.rotation = Quaternion.LookRotation(ang);
                        decal.SetActive(true);
                        return true;
                    }
                }
            }
        }

        return false;
    }

    [System.Serializable]
    public struct SceneDecal
    {
        public string Key;
        public GameObject[] Decals;
    }

    [System.Serializable] public struct SceneFx { public string Key; public FXManager.ParticleType Particle; }
    [System.Serializable] public struct SceneSfx { public string Key; public SFXManagerClip Clip; }
}
