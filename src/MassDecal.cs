using UnityEngine;

/// <summary>
/// Sets up decal overlay mesh
/// </summary>
[ExecuteInEditMode]
public class MassDecal : MonoBehaviour
{
	private MeshRenderer mr;
		
	private void Start()
	{
	}

}
