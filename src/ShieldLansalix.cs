/*
 * Animates a shield mesh: StartShield moves, rotates and scales it from CreateAnimPivot to
 * ActiveAnimPivot along curves and enables the hit collider at the end. KillShield starts a timed
 * shutdown that hides the renderer when it finishes. Damage and HP drive the shader's _Destroy
 * value.
 */
using UnityEngine;

public class ShieldLansalix : MonoBehaviour
{
    public MeshRenderer Rend;
    public Transform RendTr;
    public PlaySFXNow crackSfx;

    public Transform CreateAnimPivot;
    public Transform ActiveAnimPivot;
    public AnimationCurve CreateAnimPosition;
    public AnimationCurve CreateAnimSize;
    public AnimationCurve CreateAnimRotation;

    public ParticleSystem CreateFx;

    public Collider HitCollider;

    private bool Active;
    private float Destroyed;

    /// <summary>
    /// Each repeat adds 0.02 × speed, so showing takes 100 steps of 0.01 (about 2 s), and killing
    /// takes 50 steps (about 1 s).
    /// </summary>
    private const float InvokeDeltaTime = 0.02f;
    private const float ActivateSpeed = 0.5f;
    private const float DestroySpeed = 1f;
    private float InvokeLerp;

    /// <summary>
    /// Jumps straight to the end state without animation: fully shown when on, hidden and inactive
    /// when off.
    /// </summary>
    public void Reset(bool on)
    {
        if (on)
        {
            Destroyed = 0f;
            Active = true;
            InvokeLerp = 1f;
            UpdateShow(InvokeLerp);
            Rend.enabled = true;
            UpdateShow(1f);
            Rend.material.SetFloat("_Destroy", Destroyed);
        }
        else
        {
            Rend.enabled = false;
            Destroyed = 1f;
            Active = false;
            InvokeLerp = 0f;
        }
    }

    public void StartShield()
    {
        // Calls while the shield is active are ignored, so a running show animation is not
        // restarted.
        if (Active) return;
        Destroyed = 0f;
        Active = true;
        InvokeLerp = 0;
        // The collider stays off until StartUpdate reaches 1.
        HitCollider.enabled = false;
        Rend.enabled = true;
        UpdateShow(0);
        Rend.material.SetFloat("_Destroy", Destroyed);
        if (CreateFx)
        {
            CreateFx.gameObject.SetActive(true);
            CreateFx.Play();
        }
        CancelInvoke();
        InvokeRepeating("StartUpdate", 0f, InvokeDeltaTime);
    }

    public void SetDemage(float NewState, ShieldLansalix.ShieldDemageType DemageType)
    {
        Destroyed = NewState;
        Rend.material.SetFloat("_Destroy", Destroyed);
    }

    public void KillShield()
    {
        if (!Active) return;
        CancelInvoke();
        Destroyed = 1f;
        Active = false;
        InvokeLerp = 0;
        CancelInvoke();
        InvokeRepeating("KillUpdate", 0f, InvokeDeltaTime);
    }

    public bool IsActive()
    {
        return Active;
    }

    public enum ShieldDemageType
    {
        None = 0,
        Left = 1,
        Right = 2
    }

    float HP = 1f;

    /// <summary>
    /// Plays the crack sound only when HP drops; _Destroy then becomes 1 - HP, e.g. 0.25 HP gives
    /// 0.75.
    /// </summary>
    public void UpdateHP(float _hpPercent)
    {

        if (HP > _hpPercent)
        {
            crackSfx.OnEnable();
        }

        HP = _hpPercent;

        Rend.material.SetFloat("_Destroy", 1-_hpPercent);
    }

    private void StartUpdate()
    {
        InvokeLerp += InvokeDeltaTime * ActivateSpeed;
        UpdateShow(InvokeLerp);
        if (InvokeLerp >= 1f)
        {
            HitCollider.enabled = true;
            CancelInvoke();
        }
    }

    private void KillUpdate()
    {
        InvokeLerp += InvokeDeltaTime * DestroySpeed;
        UpdateKill(InvokeLerp);
        if (InvokeLerp >= 1f)
        {
            CancelInvoke();
            Rend.enabled = false;
        }
    }

    private void UpdateShow(float lerp)
    {
        RendTr.position = Vector3.Lerp(CreateAnimPivot.position, ActiveAnimPivot.position, CreateAnimPosition.Evaluate(lerp));
        RendTr.localRotation = Quaternion.Euler(Vector3.right * CreateAnimRotation.Evaluate(lerp));
        RendTr.localScale = Vector3.one * CreateAnimSize.Evaluate(lerp);
    }

    private void UpdateKill(float lerp)
    {

    }
}
