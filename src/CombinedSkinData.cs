/*
 * Asset holding one combined mesh, created from the editor's asset menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Gameplay/LANSALIX/Character Combine Data")]
public class CombinedSkinData : ScriptableObject
{
	[Header("Auto")]
	public Mesh Combine;
}
