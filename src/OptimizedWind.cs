using UnityEngine;

/// <summary>
/// The scene's wind, blowing along this object's forward axis with a slowly pulsing strength.
/// The current direction and strength (Wind.w) are kept statically for hair and cloth; with no
/// wind object in the scene there is no wind.
/// </summary>
public class OptimizedWind : MonoBehaviour
{
    public static Vector3 WindDirection = Vector3.forward;
    public static Vector4 Wind;

    public float Strength = 1f;
    public float PulseMagnitude = 0.5f;
    public float PulseFrequency = 0.25f;

    private void Update()
    {
        WindDirection = transform.forward;
        float strength = Strength * (1f + PulseMagnitude * Mathf.Sin(Time.time * PulseFrequency * 2f * Mathf.PI));
        Wind = new Vector4(WindDirection.x, WindDirection.y, WindDirection.z, strength);
    }

    private void OnDisable()
    {
        Wind = Vector4.zero;
    }
}
