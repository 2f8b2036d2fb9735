using UnityEngine;

/// <summary>
/// Empty component marked to run in edit mode as well as play mode.
/// </summary>
[ExecuteInEditMode]
public class OptimizedSpeedTree : MonoBehaviour
{
}
