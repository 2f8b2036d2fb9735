/*
 * Starts, stops and skips cutscenes on every peer from one call. Each public entry point asks
 * GetSynchronizationAction what to do. OnlineSend writes a message through the shared instance and
 * also runs the cutscene here. OnlineNone does nothing, because the sending peer's message starts
 * it. Offline, or any other value, only runs it here. Messages are built by the Serialize methods
 * and read back by the matching Deserialize methods, which read fields in the same order and drop
 * messages whose first field is this peer's own connection id.
 */
using System;
using Mirror;
using SolvaVo.Networking;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public partial class FreeBladesNetworkPlayer : MassDontDestroyOnLoadNetworkBehaviour
    {
        #region cutscene synchronization
        // Start messages: sender's connection id, the cutscene, the owner and 0 to 3 targets (the
        // message id says how many). The sender starts its own copy; receivers skip their echo.

        public static bool StartCutsceneSynchronized(SynchronizationType synchronization, CutsceneBase cutscene, GameObject owner)
        {
            // With no targets, the message id alone tells receivers to read zero target objects
            // after the owner.
            return StartCutsceneSynchronized(synchronization, MessageId.StartCutsceneSynchronization1Id, cutscene, owner);
        }

        public static bool StartCutsceneSynchronized(SynchronizationType synchronization, CutsceneBase cutscene, GameObject owner, GameObject target)
        {
            return StartCutsceneSynchronized(synchronization, MessageId.StartCutsceneSynchronizationWithTarget1Id, cutscene, owner, target);
        }

        public static bool StartCutsceneSynchronized(SynchronizationType synchronization, CutsceneBase cutscene, GameObject owner, GameObject target1, GameObject target2)
        {
            return StartCutsceneSynchronized(synchronization, MessageId.StartCutsceneSynchronizationWithTarget2Id, cutscene, owner, target1, target2);
        }

        public static bool StartCutsceneSynchronized(SynchronizationType synchronization, CutsceneBase cutscene, GameObject owner, GameObject prefab1, Transform position1)
        {
            // A spawned target travels in the same one-target message as a scene target, so
            // receivers read it the same way.
            return StartSpawnCutsceneSynchronized(synchronization, MessageId.StartCutsceneSynchronizationWithTarget1Id, cutscene, owner, new[] { prefab1 }, new[] { position1 });
        }

        public static bool StartCutsceneSynchronized(SynchronizationType synchronization, CutsceneBase cutscene, GameObject owner, GameObject prefab1, Transform position1, GameObject prefab2, Transform position2)
        {
            return StartSpawnCutsceneSynchronized(synchronization, MessageId.StartCutsceneSynchronizationWithTarget2Id, cutscene, owner, new[] { prefab1, prefab2 }, new[] { position1, position2 });
        }

        public static bool StartCutsceneSynchronized(SynchronizationType synchronization, CutsceneBase cutscene, GameObject owner, GameObject prefab1, Transform position1, GameObject prefab2, Transform position2, GameObject prefab3, Transform position3)
        {
            return StartSpawnCutsceneSynchronized(synchronization, MessageId.StartCutsceneSynchronizationWithTarget3Id, cutscene, owner, new[] { prefab1, prefab2, prefab3 }, new[] { position1, position2, position3 });
        }

        /// <summary>
        /// Spawns the prefab at the node and plays the node's cutscene with the node as owner and
        /// the spawned object as target 0.
        /// </summary>
        public static bool StartCutsceneNodeSynchronized(SynchronizationType synchronization, CutsceneBase cutscene, GameObject prefab, Transform transform)
        {
            // The node's transform is used both as the owner object and as the spawn position, so
            // the spawned object appears at the node itself.
            return StartSpawnCutsceneSynchronized(synchronization, MessageId.StartCutsceneSpawnNodeSynchronizationId, cutscene, transform.gameObject, new[] { prefab }, new[] { transform });
        }

        /// <summary>
        /// Spawns prefabs[i] at positions[i] as target i. Only the machine that runs the cutscene
        /// spawns; the server also spawns the objects on the network before it sends the start.
        /// </summary>
        private static bool StartSpawnCutsceneSynchronized(SynchronizationType synchronization, MessageId messageId, CutsceneBase cutscene, GameObject owner, GameObject[] prefabs, Transform[] positions)
        {
            // A missing cutscene returns false before anything is spawned.
            if (cutscene == null)
            {
                return false;
            }
            // A peer that only receives spawns nothing and reports success; it gets the cutscene
            // from the sender's message, which names the objects the sender spawned.
            if (GetSynchronizationAction(synchronization) == SynchronizationAction.OnlineNone)
            {
                return true;
            }
            // targets keeps the prefab order, so target i always matches prefabs[i] and
            // positions[i]; both arrays must have the same length.
            GameObject[] targets = new GameObject[prefabs.Length];
            for (int i = 0; i < targets.Length; i++)
            {
                targets[i] = PreloadManager.Spawn(prefabs[i]);
                // When the pool returns no object, the slot stays null and is still written into
                // the message, which keeps later targets at their index.
                if (targets[i] != null)
                {
                    targets[i].transform.position = positions[i].position;
                    targets[i].transform.rotation = positions[i].rotation;
                    MassUtils.SetActive(targets[i], true);
                    // Position, rotation and activation are set before SpawnGameObject, so the
                    // object is complete when it is handed over.
                    SpawnGameObject(targets[i]);
                }
            }
            // The message id decides how many targets receivers read, so it must match the length
            // of the array built here.
            return StartCutsceneSynchronized(synchronization, messageId, cutscene, owner, targets);
        }

        private static bool StartCutsceneSynchronized(SynchronizationType synchronization, MessageId messageId, CutsceneBase cutscene, GameObject owner, params GameObject[] targets)
        {
            if (cutscene == null)
            {
                return false;
            }
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                    {
                        // Without an instance nothing is sent, but the cutscene still starts
                        // locally below.
                        instance._ArraySendData(messageId, StartCutsceneSerialize(GetConnectionId(), cutscene, owner, targets));
                    }
                    // The sender plays its own copy right after sending; receivers skip the echo
                    // by comparing the connection id.
                    return StartCutscene(cutscene, owner, targets);
                case SynchronizationAction.OnlineNone:
                    // The cutscene is started here by the sender's message.
                    return true;
                // Any other action value is treated as offline and plays only here.
                default:
                case SynchronizationAction.Offline:
                    return StartCutscene(cutscene, owner, targets);
            }
        }

        private static bool StartCutscene(CutsceneBase cutscene, GameObject owner, GameObject[] targets)
        {
            // Picks the CutsceneBase overload by target count; an array longer than three passes
            // only its first three entries.
            switch (targets.Length)
            {
                case 0:
                    return CutsceneBase.StartCutscene(cutscene, owner);
                case 1:
                    return CutsceneBase.StartCutscene(cutscene, owner, targets[0]);
                case 2:
                    return CutsceneBase.StartCutscene(cutscene, owner, targets[0], targets[1]);
                default:
                    return CutsceneBase.StartCutscene(cutscene, owner, targets[0], targets[1], targets[2]);
            }
        }

        public static ArraySegment<byte> StartCutsceneSerialize(uint connectionId, CutsceneBase cutscene, GameObject owner, GameObject[] targets)
        {
            // The writer is reset to length zero so the message holds only this call's fields.
            NetworkWriter serializeWriter = CachedSerializeWriter();
            serializeWriter.SetLength(0);
            // Layout: sender connection id, cutscene object, owner, then each target in order,
            // with no count written; the reader takes the count from the message id.
            serializeWriter.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(serializeWriter, cutscene.gameObject);
            NetworkChild.NetworkWrite(serializeWriter, owner);
            foreach (GameObject target in targets)
            {
                NetworkChild.NetworkWrite(serializeWriter, target);
            }
            // The segment refers to the writer's buffer, so the caller sends it at once, before
            // the writer is used again.
            return serializeWriter.ToArraySegment();
        }

        private static void StartCutsceneDeserialize(NetworkReader onDeserializeReader, int targetCount)
        {
            // The connection id is read before anything else; a message carrying this peer's own
            // id is the echo of a cutscene already started here.
            if (onDeserializeReader.ReadUInt32() == GetConnectionId())
            {
                return;
            }
            CutsceneBase cutscene = NetworkChild.NetworkReadComponent<CutsceneBase>(onDeserializeReader);
            GameObject owner = NetworkChild.NetworkReadGameObject(onDeserializeReader);
            // Targets are read in the order they were written, one per count.
            GameObject[] targets = new GameObject[targetCount];
            for (int i = 0; i < targetCount; i++)
            {
                targets[i] = NetworkChild.NetworkReadGameObject(onDeserializeReader);
            }
            // Only the cutscene is required; owner and targets are passed on as read.
            if (cutscene != null)
            {
                StartCutscene(cutscene, owner, targets);
            }
        }

        private static void StartCutsceneSynchronization1Deserialize(NetworkReader onDeserializeReader)
        {
            // Each handler fixes the target count that its message id stands for: 0 here, then 1,
            // 2 and 3 below.
            StartCutsceneDeserialize(onDeserializeReader, 0);
        }

        private static void StartCutsceneSynchronizationWithTarget1Deserialize(NetworkReader onDeserializeReader)
        {
            StartCutsceneDeserialize(onDeserializeReader, 1);
        }

        private static void StartCutsceneSynchronizationWithTarget2Deserialize(NetworkReader onDeserializeReader)
        {
            StartCutsceneDeserialize(onDeserializeReader, 2);
        }

        private static void StartCutsceneSynchronizationWithTarget3Deserialize(NetworkReader onDeserializeReader)
        {
            StartCutsceneDeserialize(onDeserializeReader, 3);
        }

        private static void StartCutsceneSpawnNodeSynchronizationDeserialize(NetworkReader onDeserializeReader)
        {
            // The spawn-node message carries exactly one target, the spawned object.
            StartCutsceneDeserialize(onDeserializeReader, 1);
        }

        public static void FinishCutsceneSynchronized(SynchronizationType synchronization, CutsceneBase cutscene)
        {
            // Same three-way choice as starting: send and stop, do nothing, or only stop here.
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                    {
                        instance._ArraySendData(MessageId.FinishCutsceneSynchronization1Id, FinishCutsceneSerialize(GetConnectionId(), cutscene));
                    }
                    CutsceneBase.StopCutscene(cutscene);
                    break;
                case SynchronizationAction.OnlineNone:
                    break;
                default:
                case SynchronizationAction.Offline:
                    CutsceneBase.StopCutscene(cutscene);
                    break;
            }
        }

        public static ArraySegment<byte> FinishCutsceneSerialize(uint connectionId, CutsceneBase cutscene)
        {
            NetworkWriter serializeWriter = CachedSerializeWriter();
            serializeWriter.SetLength(0);
            // Layout: sender connection id, then the cutscene object.
            serializeWriter.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(serializeWriter, cutscene.gameObject);
            return serializeWriter.ToArraySegment();
        }

        private static void FinishCutsceneSynchronization1Deserialize(NetworkReader onDeserializeReader)
        {
            // Echoes of this peer's own stop are dropped.
            if (onDeserializeReader.ReadUInt32() == GetConnectionId())
            {
                return;
            }
            CutsceneBase.StopCutscene(NetworkChild.NetworkReadComponent<CutsceneBase>(onDeserializeReader));
        }

        /// <summary>
        /// Only sends: the caller has already skipped its own copy to the same time.
        /// </summary>
        public static void SkipCutscene(SynchronizationType synchronization, CutsceneTimeline cutsceneTimeline, float time)
        {
            // Sends only when this peer is the OnlineSend side, an instance exists and the
            // timeline is set; in every other case the caller's local skip is the only effect.
            if (GetSynchronizationAction(synchronization) == SynchronizationAction.OnlineSend && instance != null && cutsceneTimeline != null)
            {
                instance._ArraySendData(MessageId.SkipCutsceneId, SkipCutsceneSerialize(GetConnectionId(), cutsceneTimeline, time));
            }
        }

        public static ArraySegment<byte> SkipCutsceneSerialize(uint connectionId, CutsceneTimeline cutsceneTimeline, float time)
        {
            NetworkWriter serializeWriter = CachedSerializeWriter();
            serializeWriter.SetLength(0);
            // Layout: sender connection id, timeline object, then the skip time as a float, read
            // back in that order.
            serializeWriter.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(serializeWriter, cutsceneTimeline.gameObject);
            serializeWriter.WriteSingle(time);
            return serializeWriter.ToArraySegment();
        }

        private static void SkipCutsceneDeserialize(NetworkReader onDeserializeReader)
        {
            if (onDeserializeReader.ReadUInt32() == GetConnectionId())
            {
                return;
            }
            CutsceneTimeline cutsceneTimeline = NetworkChild.NetworkReadComponent<CutsceneTimeline>(onDeserializeReader);
            float time = onDeserializeReader.ReadSingle();
            // A timeline that cannot be resolved here ignores the skip.
            if (cutsceneTimeline != null)
            {
                cutsceneTimeline.SkipCutscene(time);
            }
        }
        #endregion
    }
}
