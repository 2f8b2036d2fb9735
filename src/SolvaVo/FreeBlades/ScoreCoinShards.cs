using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// The shards of a mastery coin on the score screen; collecting one shows it and plays its
    /// cutscene.
    /// </summary>
    public class ScoreCoinShards : MonoBehaviour
    {
        public GameObject[] Shards;
        public CutsceneBase collectCutscene;

        /// <summary>
        /// An id outside the shard list (-1 by default on score bars) collects nothing.
        /// </summary>
        public void CollectShard(int shardId)
        {
            if (shardId < 0 || shardId >= Shards.Length)
            {
                return;
            }
            MassUtils.SetActive(Shards[shardId], true);
            CutsceneBase.StopCutscene(collectCutscene);
            CutsceneBase.StartCutscene(collectCutscene, Shards[shardId]);
        }
    }
}
