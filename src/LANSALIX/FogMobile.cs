/*
 * Declares FogMobile as an OverrideMobile subclass with no members of its own, so it serves only
 * as a distinct component type.
 */
using SolvaVo.FreeBlades;
using UnityEngine;
using MonoBehaviour = UnityEngine.MonoBehaviour;
using BoxCollider = UnityEngine.BoxCollider;
using SphereCollider = UnityEngine.SphereCollider;
using CapsuleCollider = UnityEngine.CapsuleCollider;
using Object = UnityEngine.Object;
using Debug = UnityEngine.Debug;

namespace LANSALIX
{
    public class FogMobile : OverrideMobile
    {
    }
}
