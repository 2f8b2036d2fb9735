/*
 * Each LateUpdate, after animation has run, copies blend shape weights 0 to Count-1 by index from
 * Source to Target.
 */
using UnityEngine;

public class TransferBlendshapes : MonoBehaviour
{
    public SkinnedMeshRenderer Source;
    public SkinnedMeshRenderer Target;
    public int Count;

    void LateUpdate()
    {
        for (int i = 0; i < Count; i++) {
            Target.SetBlendShapeWeight(i, Source.GetBlendShapeWeight(i));
        }
    }
}
