/*
 * Holds a serializable array of buff elements for an attack's configuration.
 */
using System;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [Serializable]
    public class BuffAttackConfig
    {
        public BuffElement[] Buffs;
    }
}
