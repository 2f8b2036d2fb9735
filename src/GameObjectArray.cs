/*
 * Holds an inspector-assigned array of GameObjects for other components.
 */
using UnityEngine;

public class GameObjectArray : MonoBehaviour {
    public GameObject[] gameObjects;
}
