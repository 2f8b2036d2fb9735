/*
 * Keeps the attached GameObject alive across scene loads.
 */
using UnityEngine;

public class MoveToDontDestroy : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }
}
