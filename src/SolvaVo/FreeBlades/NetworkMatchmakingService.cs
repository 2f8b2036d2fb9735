/*
 * Derives from the project's Singleton base for this type and adds no members of its own.
 */
using UnityEngine;
using SolvaVo.Collections;

namespace SolvaVo.FreeBlades 
{
    public class NetworkMatchmakingService : Singleton<NetworkMatchmakingService>
    {

    }
}
