using UnityEngine;

/// <summary>
/// Removes its own object as soon as it starts.
/// </summary>
public class ForcedAssetsPreload : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Destroy(gameObject);
    }
}
