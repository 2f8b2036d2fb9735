/*
 * Serializable inspector data for one bark: a talk key, a priority and a 0 to 100 probability that
 * defaults to 100.
 */
using System;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [Serializable]
    public class StandardBarkConfig
    {
        [SceneTalkKey]
        public string id;

        public TalkPriority priority;

        [Range(0, 100)]
        public float probability = 100;

    }
}
