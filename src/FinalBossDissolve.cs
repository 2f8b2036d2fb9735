/*
 * Plays a one-shot dissolve on a set of renderers by writing a dissolve amount and an edge glow
 * color into one shared property block each frame. Once the elapsed time passes Duration, it can
 * hide the renderers' objects, then fires OnDissolveEnd and deactivates itself. Enabling it again
 * restarts from zero.
 */
using UnityEngine;
using UnityEngine.Events;

public class FinalBossDissolve : MonoBehaviour
{
    public AnimationCurve DissolveCurve;
    public Gradient DissolveGradient;
    public float Duration;
    public bool DisableRenderersOnEnd;

    public Renderer[] Renderers;
    float timer;

    MaterialPropertyBlock mpb;

    public UnityEvent OnDissolveEnd;

    static readonly int SHADER_DISSOLVE_LERP = Shader.PropertyToID("_DissolveLerp");
    static readonly int SHADER_DISSOLVE_COLOR = Shader.PropertyToID("_DissolveEdgeGlow");

    private void OnEnable()
    {
        timer = 0;
        if (mpb == null)
        {
            mpb = new MaterialPropertyBlock();
        }
    }

    void Update()
    {
        timer += Time.deltaTime;
        // The curve is read at elapsed seconds, but the gradient gets a 0..1 fraction; for
        // example, Duration 2 at 1 s reads the curve at 1 and the gradient at 0.5.
        mpb.SetFloat(SHADER_DISSOLVE_LERP, DissolveCurve.Evaluate(timer));
        mpb.SetColor(SHADER_DISSOLVE_COLOR, DissolveGradient.Evaluate(timer / Duration));

        for (int i = 0; i < Renderers.Length; i++)
        {
            Renderers[i].SetPropertyBlock(mpb);
        }

        if (timer > Duration)
        {
            if (DisableRenderersOnEnd)
            {
                for (int i = 0; i < Renderers.Length; i++)
                {
                    Renderers[i].gameObject.SetActive(false);
                }
            }
            OnDissolveEnd?.Invoke();
            gameObject.SetActive(false);
        }
    }
}
