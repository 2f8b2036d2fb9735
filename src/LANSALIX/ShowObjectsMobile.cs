/*
 * Stores an array of GameObjects on an OverrideMobile component; nothing here reads it.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace LANSALIX
{
    public class ShowObjectsMobile : OverrideMobile
    {
        public GameObject[] ShowObjects;
    }
}
