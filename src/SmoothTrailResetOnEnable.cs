/*
 * Empties the referenced trail every time this component is enabled.
 */
using UnityEngine;

public class SmoothTrailResetOnEnable : MonoBehaviour
{
    public SmoothTrailRenderer Tr;
    private void OnEnable()
    {
        Tr.Clear();
    }
}
