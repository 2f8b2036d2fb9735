/*
 * Swaps a MeshFilter's mesh by reading one local axis of a Data transform, scaling it by -10 (or
 * 10 with Inverse), rounding to the nearest index and clamping it into the Meshesh array.
 */
using UnityEngine;

public class WeaponMeshAnimation : MonoBehaviour
{
	public enum Directions
	{
		X,
		Y,
		Z
	}

	public Transform Data;

	public Directions Direction;

	public bool Inverse;

	public int CurrentMesh;

	public MeshFilter SelectedMesh;

	public Mesh[] Meshesh;

	private int Ceiled;

	private void LateUpdate()
	{
		if (Data)
		{
			UpdateMesh();
		}
	}

	private void UpdateMesh()
	{
		switch (Direction)
		{
		case Directions.X:
			// Subtracting 0.4999 before ceiling rounds to the nearest index: x -0.23 gives 1.8001,
			// ceiled to 2.
			Ceiled = Mathf.CeilToInt(Data.localPosition.x * -10f * (Inverse ? -1 : 1) - 0.4999f);
			break;
		case Directions.Y:
			Ceiled = Mathf.CeilToInt(Data.localPosition.y * -10f * (Inverse ? -1 : 1) - 0.4999f);
			break;
		case Directions.Z:
			Ceiled = Mathf.CeilToInt(Data.localPosition.z * -10f * (Inverse ? -1 : 1) - 0.4999f);
			break;
		}
		if (CurrentMesh != Ceiled)
		{
			CurrentMesh = Ceiled;
			if (CurrentMesh < 0)
			{
				CurrentMesh = 0;
			}
			else if (CurrentMesh >= Meshesh.Length)
			{
				CurrentMesh = Meshesh.Length - 1;
			}
			SelectedMesh.sharedMesh = Meshesh[CurrentMesh];
		}
	}

	/// <summary>
	/// Shows the first mesh and disables the component so LateUpdate stops swapping.
	/// </summary>
	public void Disable()
	{
		CurrentMesh = 0;
		SelectedMesh.sharedMesh = Meshesh[CurrentMesh];
		base.enabled = false;
	}
}
