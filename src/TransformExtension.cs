/*
 * Sets the layer of a transform's GameObject and of every descendant, depth first, by layer name
 * or by layer index.
 */
using UnityEngine;

public static class TransformExtension
{
  public static void ChangeLayersRecursively(this Transform trans, string _layerName)
  {
    // The name is looked up again at every level of the recursion.
    trans.gameObject.layer = LayerMask.NameToLayer(_layerName);

    foreach (Transform c in trans)
    {
      ChangeLayersRecursively(c, _layerName);
    }
  }

  public static void ChangeLayersRecursively(this Transform trans, int _layerId)
  {
    trans.gameObject.layer = _layerId;

    foreach (Transform c in trans)
    {
      ChangeLayersRecursively(c, _layerId);
    }
  }
}
