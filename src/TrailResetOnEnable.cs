/*
 * Clears all trail points whenever the object is enabled, so no streak is drawn from where it was
 * last active.
 */
using UnityEngine;

public class TrailResetOnEnable : MonoBehaviour
{
    public TrailRenderer Tr;

    void OnEnable()
    {
        Tr.Clear();
    }
}
