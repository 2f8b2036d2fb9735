/*
 * One tile of a scrolling layer: Key is matched against layer configs and forced keys, Width
 * spaces the next tile, and child objects are static-batched under this tile on Awake.
 */
using UnityEngine;

public class TilledRiverPiece : MonoBehaviour
{
    public string Key;
    public float Width;
    public GameObject[] Childs;

    private void Awake()
    {
        if (Childs != null && Childs.Length > 0)
        {
            StaticBatchingUtility.Combine(Childs, gameObject);
        }
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    /// <summary>
    /// Draws two translucent 36 by 4 panels, one at the tile's start and one at Width along its
    /// local z, marking the span it covers.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        Gizmos.DrawCube(Vector3.left * 15, new Vector3(36, 4, 0.01f));
        Gizmos.DrawCube(Vector3.left * 15 + Vector3.forward * Width, new Vector3(36, 4, 0.01f));
    }
}
