/*
 * Serializable settings for one dynamic HUD element. Show and Hide route them through Hud's
 * create, look-up and destroy calls, using layer and priority to decide who owns a target's layer.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [System.Serializable]
    public class DynamicHudElementConfig
    {
        [Tooltip("Prefab Dynamic Huda")]
        public GameObject prefab;

        [Tooltip("Layer - warstwa dynamicznego huda, może być podłączonych kilka hudów z różnymi warstwami do jednego targetu")]
        public int layer;

        [Tooltip("Priority - priorytet dla danej warstwy, jak większy lub równy istnieje na danej warstwie to nic nie robi")]
        public int priority;

        [Tooltip("Offset Id - offset pobierany z obiektu targetu, np. dla postaci pobiera z listy np. nad głową")]
        public int offsetId;

        [Tooltip("Dodatkowy offset dla huda na scenie")]
        public Vector3 offset;

        /// <summary>
        /// Does nothing when the target is null.
        /// </summary>
        public void Show(Transform target)
        {
            if (target == null)
            {
                return;
            }
            DynamicHudElement element = Hud.GetDynamicHudElement(target, layer);
            // An element is created only if the layer is empty or holds a lower priority. An
            // existing element of equal or higher priority stays in place.
            if (element == null || element.priority < priority)
            {
                Hud.CreateDynamicHudElement(target, prefab, offset, layer, priority, offsetId, null /* owner */);
            }
        }

        public void Hide(Transform target)
        {
            if (target == null)
            {
                return;
            }
            DynamicHudElement element = Hud.GetDynamicHudElement(target, layer);
            // The element is destroyed only if its priority equals this config's, so one config
            // never hides an element that another config placed on the same layer.
            if (element != null && element.priority == priority)
            {
                Hud.DestroyDynamicHudElement(target, layer, priority, false);
            }
        }
    }
}
