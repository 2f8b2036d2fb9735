/*
 * Drives a target's position, rotation, or both, from how far the timeline's game object has moved
 * along the line between two marker objects. Each update projects the object onto the start–end
 * segment to get a parameter t. The target's position or rotation is then blended by t between two
 * move markers, or between two Euler angle sets, using the chosen blend type. Init resolves and
 * caches every transform. StartEvent applies the blend only for a zero length, RunEvent applies it
 * on each tick until length, and SkipEvent applies it once more.
 */
using UnityEngine;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameObjectSynchronizeMove : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        private Transform gameObjectTransform;
        
        private GameObject startPositionGameObject;
        private Transform startPositionTransform;

        private GameObject endPositionGameObject;
        private Transform endPositionTransform;

        private GameObject targetGameObject;
        private Transform targetTransform;

        /// <summary>
        /// When set, the target's world position is blended between the positions of moveStart and
        /// moveEnd.
        /// </summary>
        private bool move;

        private GameObject moveStartGameObject;
        private Transform moveStartTransform;

        private GameObject moveEndGameObject;
        private Transform moveEndTransform;

        private bool rotate;

        /// <summary>
        /// When set with rotate, the blended Euler angle pair is written to local Euler angles
        /// instead of blending the world rotations of the move markers.
        /// </summary>
        private bool useEulerAngles;

        private Vector3 eulerAnglesStart;
        private Vector3 eulerAnglesEnd;

        private MassBlendType blend;

        /// <summary>
        /// Fixed by the constructor; tells Init and IsValid whether the move markers are required.
        /// </summary>
        private bool useMoveTransforms;

        public CTE_GameObjectSynchronizeMove(GameObject startPositionGameObject, GameObject endPositionGameObject, GameObject targetGameObject, bool move, GameObject moveStartGameObject, GameObject moveEndGameObject, bool rotate, bool useEulerAngles, Vector3 eulerAnglesStart, Vector3 eulerAnglesEnd, MassBlendType blend)
        {
            this.startPositionGameObject = startPositionGameObject;
            this.endPositionGameObject = endPositionGameObject;
            this.targetGameObject = targetGameObject;
            this.move = move;
            this.moveStartGameObject = moveStartGameObject;
            this.moveEndGameObject = moveEndGameObject;
            this.rotate = rotate;
            this.useEulerAngles = useEulerAngles;
            this.eulerAnglesStart = eulerAnglesStart;
            this.eulerAnglesEnd = eulerAnglesEnd;
            this.blend = blend;
            // For example, move false, rotate true and useEulerAngles true give false, so the two
            // move markers may be left null.
            this.useMoveTransforms = move || (rotate && !useEulerAngles);
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
            gameObjectTransform = null;

            startPositionTransform = null;
            endPositionTransform = null;

            targetTransform = null;

            moveStartTransform = null;
            moveEndTransform = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline))
                return true;

            // A zero length gets a single sync now; a positive length leaves all updates to
            // RunEvent, starting on its first tick.
            if (length <= 0.0f)
            {
                SynchronizeMove();
                return true;
            }

            return length <= 0.0f;
        }

        public override string Info()
        {
            return "CTE_GameObjectSynchronizeMove move: " + move + " rotate: " + rotate + " useEulerAngles: " + useEulerAngles + " blend: " + blend;
        }

        public override bool IsValid()
        {
            // Checks the cached timeline object and the configured marker objects; the move
            // markers count only when the constructor found them needed.
            if (useMoveTransforms)
                return gameObject != null && startPositionGameObject != null && endPositionGameObject != null && targetGameObject != null && moveStartGameObject != null && moveEndGameObject != null;
            else
                return gameObject != null && startPositionGameObject != null && endPositionGameObject != null && targetGameObject != null;
        }

        public override bool RunEvent(float _timer, float time)
        {
            timer = _timer - start;

            SynchronizeMove();

            return timer >= length;
        }

        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            // With neither move nor rotate there is nothing to drive, so the event ends at once.
            if (!move && !rotate) return true;

            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null) return true;
            gameObjectTransform = gameObject.transform;

            if (startPositionGameObject == null) return true;
            startPositionTransform = startPositionGameObject.transform;

            if (endPositionGameObject == null) return true;
            endPositionTransform = endPositionGameObject.transform;

            if (targetGameObject == null) return true;
            targetTransform = targetGameObject.transform;

            if (useMoveTransforms)
            {
                if (moveStartGameObject == null) return true;
                moveStartTransform = moveStartGameObject.transform;

                if (moveEndGameObject == null) return true;
                moveEndTransform = moveEndGameObject.transform;
            }

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
                if (Init(cutsceneTimeline, timeline)) return true;

            SynchronizeMove();

            return true;
        }

        private void SynchronizeMove()
        {
            Vector3 gameObjectPosition = gameObjectTransform.position;
            Vector3 startPosition = startPositionTransform.position;
            Vector3 endPosition = endPositionTransform.position;

            // Zero when the start and end markers coincide; returning before the division leaves
            // the target untouched.
            float sqrDistance = (endPosition - startPosition).sqrMagnitude;
            if (sqrDistance <= 0.0f)
                return;

            float t = -Vector3.Dot(startPosition - gameObjectPosition, endPosition - startPosition) / sqrDistance;

            if (move)
                targetTransform.position = MassBlendTypeUtils.Blend(moveStartTransform.position, moveEndTransform.position, t, blend);

            if (rotate)
            {
                if (useEulerAngles)
                    targetTransform.localEulerAngles = MassBlendTypeUtils.Blend(eulerAnglesStart, eulerAnglesEnd, t, blend);
                else
                    targetTransform.rotation = MassBlendTypeUtils.Blend(moveStartTransform.rotation, moveEndTransform.rotation, t, blend);
            }
        }
    }
}
