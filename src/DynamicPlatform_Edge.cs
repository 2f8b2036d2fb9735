using UnityEngine;

/// <summary>
/// Edge for DynamicPlatform
/// </summary>
public class DynamicPlatform_Edge : MonoBehaviour
{
}
