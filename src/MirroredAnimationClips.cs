/*
 * Create-menu asset, saved in binary form, holding a list of animation clips shown under an Assets
 * header.
 */
using System.Collections.Generic;
using UnityEngine;

[PreferBinarySerialization]
[CreateAssetMenu(menuName = "Gameplay/LANSALIX/Mirrored Clips")]
public class MirroredAnimationClips : ScriptableObject
{
    [Header("Assets")]
    public List<AnimationClip> Clips;
}
