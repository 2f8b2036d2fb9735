/*
 * Reapplies per-platform visibility each time this component is enabled. Every entry in objects
 * sets its gameObject active or inactive from its pc flag through MassUtils.SetActive, in array
 * order.
 */
using System;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class PortingConfig : MonoBehaviour
    {
        [Serializable]
        public class ObjectConfig
        {
            public GameObject gameObject;
            [TooltipAttribute("Enable/Disable on PC")]
            public bool pc = true;
            public void ResetObjects()
            {
                MassUtils.SetActive(gameObject, pc);
            }
        }
        public ObjectConfig[] objects = new ObjectConfig[0] { };
        private void OnEnable()
        {
            ResetObjects();
        }
        private void ResetObjects()
        {
            for (int i = 0; i < objects.Length; i++)
            {
                objects[i].ResetObjects();
            }
        }
    }
}
