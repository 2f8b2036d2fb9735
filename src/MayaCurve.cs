/*
 * Create-menu asset storing curve data: lengths per curve, loop and mesh-rotation flags, a data
 * texture, and an animation count that defaults to 32.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Gameplay/LANSALIX/Maya curve")]
public class MayaCurve : ScriptableObject
{
	public float[] CurveLengths;
	public bool Loop;
	public bool MeshRotation;
	public Texture2D CurveData;
	public int AnimationsCount = 32;
}
