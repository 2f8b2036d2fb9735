/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;
using UnityEngine.U2D;
using SolvaVo.AssetsManager;

public class SpriteAtlasManager : MonoBehaviour
{
}
