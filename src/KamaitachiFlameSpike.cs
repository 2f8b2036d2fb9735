/*
 * Blends a set of trail renderers between two pivot poses and two width multipliers, all driven by
 * one shared factor that Evaluate passes to each entry.
 */
using System;
using UnityEngine;

public class KamaitachiFlameSpike : MonoBehaviour
{
    public TrailBlend[] Trails;
    public void Evaluate(float lerp)
    {
        for (int i = 0; i < Trails.Length; i++)
        {
            Trails[i].Evaluate(lerp);
        }
    }


    [Serializable]
    public struct TrailBlend
    {
        public SmoothTrailRenderer Trail;
        public Transform Pivot0;
        public Transform Pivot1;
        public float Width0;
        public float Width1;

        public void Evaluate(float lerp)
        {
            if (Trail != null)
            {
                // A lerp of 0 gives Pivot0's local pose and Width0, and 1 gives Pivot1's pose and
                // Width1. Values outside 0..1 are clamped by the Lerp calls, and entries without a
                // trail are skipped.
                Trail.transform.localPosition = Vector3.Lerp(Pivot0.localPosition, Pivot1.localPosition, lerp);
                Trail.transform.localRotation = Quaternion.Lerp(Pivot0.localRotation, Pivot1.localRotation, lerp);
                Trail.m_WidthMultiplier = Mathf.Lerp(Width0, Width1, lerp);
            }

        }
    }
}
