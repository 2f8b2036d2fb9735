/*
 * On Start, statically combines the listed objects under this object as the batching root.
 */
using UnityEngine;

[AddComponentMenu("Level/Forced Batching")]
public class ForcedBatching : MonoBehaviour
{
    public GameObject[] Objts;

    void Start()
    {
        StaticBatchingUtility.Combine(Objts, this.gameObject);
    }
}
