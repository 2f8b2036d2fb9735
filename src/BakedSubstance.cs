/*
 * Declares an asset type, creatable from the Create menu, that holds no data.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Gameplay/LANSALIX/Bake Substance")]
public class BakedSubstance : ScriptableObject
{

}
