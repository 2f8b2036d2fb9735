using System.Collections.Generic;
using GameManagement;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.Scripting;
using Stack = GenericComponents.Collections.Stack;

namespace LANSALIX
{
    /// <summary>
    /// Declares nothing of its own; only the type differs from OverrideMobile.
    /// </summary>
    public class ReplaceMaterialsMobile : OverrideMobile
    {
    }
}
