/*
 * Drives a short shield-hit fade. The material's _Lerp property rises from 0 to 1 over half a
 * second, and then the object is handed back to the preload manager for reuse instead of being
 * destroyed. Initialize resets the timer for the next use, and OnDisable forces the end value.
 */
using UnityEngine;
using SolvaVo.FreeBlades;

public class ShieldHitLansalix : MonoBehaviour, IInitializer
{
    private float Lerp;
    public MeshRenderer Rend;
    const string MaterialLerp = "_Lerp";
    const float TimeLength = 0.5f;
    // Update is called once per frame
    void Update()
    {
        Lerp += Time.deltaTime;
        // For example, after 0.25 s the property is 0.5.
        Rend.material.SetFloat(MaterialLerp, Mathf.Clamp01(Lerp / TimeLength));
        if (Lerp > TimeLength)
            DestroyGameObject(false);
    }

    void OnDisable()
    {
        Lerp = TimeLength;
        Rend.material.SetFloat(MaterialLerp, Mathf.Clamp01(Lerp / TimeLength));
    }

    #region IDRAKEN
    public void Preload()
    {
    }

    public virtual void DestroyGameObject(bool immediate)
    {
        SynchronizeDestroyGameObject(immediate);
    }

    public bool IsReleasedOnce { get; set; } = false;

    public virtual void SynchronizeDestroyGameObject(bool immediate)
    {
        // Unity's == treats a destroyed object as null, so this returns early if the component has
        // already been destroyed.
        if (this == null) return;
        if (gameObject == null) return;
        gameObject.transform.SetParent(null);
        InitializerUtils.PreloadManagerRelease(this, gameObject, immediate);
    }


    public void Initialize()
    {
        Lerp = 0;
    }

    void OnDestroy()
    {
        PreloadManager.DestroyReference(gameObject);
    }

    #endregion
    #region MissingInterfaceImplementations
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
