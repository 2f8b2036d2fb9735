/*
 * Create-menu asset holding the settings for building textures from source textures and a
 * heightmap. The Polish tooltips describe each field. Directions offers four shift directions, and
 * Title and Desc are fixed text strings.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Gameplay/LANSALIX/Heightmapped texture")]
public class CreateHeightmapTextures : ScriptableObject
{
	[Tooltip("Tekstura wysokości")]
	public Texture2D Heightmap;
	[Tooltip("Tekstura źródłowa na podstawie której zostanie wygenerowana nowa")]
	public Texture2D[] Sources;
	public Directions Direction;
	[Tooltip("Siła przesunięcia")][Space(10)]
	public int Strength = 50;
	[Tooltip("Przeliczenie pixeli tekstury na jednostkę gry")]
	public int PixelsPerTexel = 2048;

	const string Title = "Heightmap";
	const string Desc = "Generating texture...";

	public enum Directions{
		Left, Right, Up, Down
	}
}
