/*
 * An empty component with no fields or methods, so it runs nothing.
 */
using UnityEngine;

public class CameraBorderGenerator : MonoBehaviour
{    
}
