/*
 * Declares the empty MonoBehaviour base class that the other Mobile components derive from; it
 * adds no fields or behaviour of its own.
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
    public class OverrideMobile : MonoBehaviour
    {
    }
}
