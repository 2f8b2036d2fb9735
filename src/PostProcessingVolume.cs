using UnityEngine;

/// <summary>
/// Scene marker of the start menu's post-processing volume; it holds no settings of its own.
/// </summary>
public class PostProcessingVolume : MonoBehaviour
{
}
