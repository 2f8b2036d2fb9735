/*
 * Keeps a reference to a ToHDR_Effect and a static, class-wide delegate of callbacks that take a
 * bool. Any caller can add callbacks to it or remove them.
 */
using System;
using SolvaVo.FreeBlades;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

namespace LANSALIX
{
    [ExecuteInEditMode]
    public class ToHDR : MonoBehaviour
    {
        public ToHDR_Effect PostProcess;
        private static System.Action<bool> OnHdrChangedActions;

        public static void RegisterHdrChangedAction(System.Action<bool> action)
        {
            // A null action returns early, leaving the delegate unchanged.
            if (action == null)
                return;

            OnHdrChangedActions += action;
        }

        public static void UnregisterHdrChangedAction(System.Action<bool> action)
        {
            if (action == null)
                return;

            OnHdrChangedActions -= action;
        }
    }
}
