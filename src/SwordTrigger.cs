/*
 * Supplies a sword glow color plus its fade-in and fade-out seconds.
 */
using UnityEngine;

public class SwordTrigger : MonoBehaviour
{
    [ColorUsage(false, true)]
    public Color SwordColorGlow;
    public float BeginGlowTime = 1f;
    public float EndGlowTime = 1f;
}
