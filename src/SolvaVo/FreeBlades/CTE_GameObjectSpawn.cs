/*
 * Spawns an instance of a prefab through PreloadManager and places it at the position and rotation
 * of a placement object. It activates the instance and registers it as the timeline's game object.
 * All of this happens in Init, which runs from StartEvent, or from SkipEvent when the event is
 * skipped before it starts.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameObjectSpawn : CutsceneTimelineEvent
    {
        /// <summary>
        /// Cached from positionGameObject in Init; ResetEvent clears it.
        /// </summary>
        private Transform positionTransform;
        private GameObject positionGameObject;

        private GameObject prefabGameObject;

        public CTE_GameObjectSpawn(GameObject prefabGameObject, GameObject positionGameObject)
        {
            this.prefabGameObject = prefabGameObject;
            this.positionGameObject = positionGameObject;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            positionTransform = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline))
                return true;

            // A positive length returns false; the spawned object stays in place while the
            // timeline carries the event on.
            return length <= 0.0f;
        }

        public override string Info()
        {
            return "CTE_GameObjectSpawn";
        }

        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            if (positionGameObject == null) return true;

            if (prefabGameObject == null) return true;

            positionTransform = positionGameObject.transform;

            GameObject newGameObject = PreloadManager.Spawn(prefabGameObject);
            // Only world position and rotation are copied from the placement object; scale stays
            // as spawned.
            newGameObject.transform.position = positionTransform.position;
            newGameObject.transform.rotation = positionTransform.rotation;

            if (newGameObject != null)
            {
                MassUtils.SetActive(newGameObject, true);

                // Hands the new instance to this timeline through SetTimelineGameObject.
                timeline.SetTimelineGameObject(cutsceneTimeline, newGameObject);
            }
            else
                return true;

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            // Skipping before the start still spawns the object; a running event spawned it in
            // StartEvent, so it is not spawned twice.
            if (!IsRunning)
                Init(cutsceneTimeline, timeline);

            return true;
        }
    }
}
