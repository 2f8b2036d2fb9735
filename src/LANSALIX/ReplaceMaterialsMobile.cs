/*
 * Declares an OverrideMobile subclass with no members; it is only a distinct component type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.Scripting;

namespace LANSALIX
{
    public class ReplaceMaterialsMobile : OverrideMobile
    {
    }
}
