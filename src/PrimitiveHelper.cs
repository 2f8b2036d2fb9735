/*
 * Gets Unity's built-in mesh for a primitive shape through a throwaway GameObject.
 */
using UnityEngine;

public class PrimitiveHelper : MonoBehaviour
{
    public static Mesh GetPrimitive(PrimitiveType type)
    {
        GameObject gameObject = GameObject.CreatePrimitive(type);
        Mesh result = gameObject.GetComponent<MeshFilter>().sharedMesh;
        // Only the temporary object is destroyed, so the shared mesh asset it referenced stays
        // usable.
        DestroyImmediate(gameObject);
        return result;
    }
}
