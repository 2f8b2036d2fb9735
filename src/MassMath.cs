using UnityEngine;

/// <summary>
/// Easing and smoothing helpers shared by the animation and HUD code.
/// </summary>
public static class MassMath
{
    /// <summary>
    /// Cosine ease-in over 0..1: starts slowly and reaches 1 at full speed.
    /// </summary>
    public static float CosLerp_In(float t)
    {
        return 1f - Mathf.Cos(Mathf.Clamp01(t) * Mathf.PI * 0.5f);
    }

    /// <summary>
    /// Cosine ease-out over 0..1: starts at full speed and settles at 1.
    /// </summary>
    public static float CosLerp_Out(float t)
    {
        return Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI * 0.5f);
    }

    /// <summary>
    /// Moves value toward target by at most step, then keeps it within maxDistance of target, so
    /// a value that falls far behind is pulled along.
    /// </summary>
    public static float FixedSmoothValue(float value, float target, float step, float maxDistance = float.PositiveInfinity)
    {
        value = Mathf.MoveTowards(value, target, step);
        return Mathf.Clamp(value, target - maxDistance, target + maxDistance);
    }
}
