using UnityEngine;

public class ReplaceImageJapan : MonoBehaviour
{
    public GameObject Normal;
    public GameObject Japan;

    /// <summary>
    /// Neither object is toggled here; both keep their state from the scene.
    /// </summary>
    private void Awake()
    {
    }
}
