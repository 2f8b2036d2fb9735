/*
 * Defines cutscene timeline events that move, rotate or reparent a game object, or that choose
 * which game object the timeline works on. Each event has a factory that builds it from a
 * TimelineEvent's stored vector, int, bool, float and game object values. Every event follows the
 * same cycle: StartEvent calls ResetTimer and a private Init that resolves the objects involved,
 * RunEvent updates the object from the timer until its length is reached, and SkipEvent jumps
 * straight to the end state. A true result from these methods means the event has nothing left to
 * do, which includes the case where Init found no object. The movement events read their object
 * from timeline.GetTimelineGameObject, while the target events write one with
 * timeline.SetTimelineGameObject.
 */
using BrinoVel.Utils;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Moves the timeline's game object to a fixed world position, blending from wherever it stood
    /// at StartEvent over the event's length.
    /// </summary>
    public class CTE_GameObjectMoveTo : CutsceneTimelineEvent
    {
        /// <summary>
        /// Resolved by Init; null before that and after ResetEvent, which makes IsValid false.
        /// </summary>
        private GameObject gameObject;
        private Vector3 moveToPosition;
        /// <summary>
        /// Captured once at StartEvent, so every RunEvent blends from the same origin rather than
        /// from the current position.
        /// </summary>
        private Vector3 startPosition;
        private MassBlendType blend;

        public CTE_GameObjectMoveTo(Vector3 moveToPosition, MassBlendType blend)
        {
            this.moveToPosition = moveToPosition;
            this.blend = blend;
        }

        /// <summary>
        /// Clears only the cached object; the destination and blend set by the constructor stay, so
        /// the same instance can be started again.
        /// </summary>
        public override void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
        }

        /// <summary>
        /// Returns true when nothing is left to run: either no object was found, or length is zero
        /// or negative and the destination was applied at once.
        /// </summary>
        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }

            if (length <= 0)
            {
                gameObject.transform.position = moveToPosition;
                return true;
            }

            startPosition = gameObject.transform.position;
            // Length is positive here, so this returns false and the move stays open.
            return length <= 0;
        }

        public override bool IsValid()
        {
            return gameObject != null;
        }

        public override bool RunEvent(float _timer, float time)
        {
            // Subtracting start gives the time since this event began; for example start 2, length
            // 4 and _timer 3 give timer 1 and a blend fraction of 0.25.
            timer = _timer - start;
            // The fraction timer / length runs from 0 at the start to 1 at the end, and the blend
            // type sets the curve between the two positions.
            gameObject.transform.position = MassBlendTypeUtils.Blend(startPosition, moveToPosition, timer / length, blend);
            // True once the elapsed time reaches the length; the last call may pass a fraction at
            // or above 1, and how that is handled is left to MassBlendTypeUtils.Blend.
            return timer >= length;
        }

        public override string Info()
        {
            return $"CTE_GameObjectMoveTo moveToPosition: {moveToPosition} blend: {blend}";
        }

        /// <summary>
        /// Returns true when the timeline yields no object, so true here signals failure rather
        /// than success.
        /// </summary>
        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// When the event never started, Init has not run and gameObject is unset, so it is
        /// resolved first; a running event reuses the object from StartEvent. Either way the object
        /// lands exactly on the destination.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
            {
                if (Init(cutsceneTimeline, timeline))
                {
                    return true;
                }
            }

            gameObject.transform.position = moveToPosition;
            return true;
        }
    }

    public class CTE_GameObjectMoveTo_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        /// <summary>
        /// Event type number for this factory; each factory in this file uses a different one.
        /// </summary>
        public const int ID = 110;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            // The first vector value is the destination and the first int value is cast to
            // MassBlendType.
            return new CTE_GameObjectMoveTo(timelineEvent.vectorValues[0], (MassBlendType)timelineEvent.intValues[0]);
        }
    }

    /// <summary>
    /// Works like CTE_GameObjectMoveTo but on localPosition, so start and destination are relative
    /// to the parent, and the object moves with its parent if the parent moves during the event.
    /// </summary>
    public class CTE_GameObjectLocalMoveTo : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        private Vector3 moveToPosition;
        private Vector3 startPosition;
        private MassBlendType blend;

        public CTE_GameObjectLocalMoveTo(Vector3 moveToPosition, MassBlendType blend)
        {
            this.moveToPosition = moveToPosition;
            this.blend = blend;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }

            if (length <= 0)
            {
                gameObject.transform.localPosition = moveToPosition;
                return true;
            }

            // Local start position, measured in the parent's space at StartEvent.
            startPosition = gameObject.transform.localPosition;
            return length <= 0;
        }

        public override bool IsValid()
        {
            return gameObject != null;
        }

        public override bool RunEvent(float _timer, float time)
        {
            timer = _timer - start;
            gameObject.transform.localPosition = MassBlendTypeUtils.Blend(startPosition, moveToPosition, timer / length, blend);
            return timer >= length;
        }


        public override string Info()
        {
            return $"CTE_GameObjectLocalMoveTo moveToPosition: {moveToPosition} blend: {blend}";
        }

        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null)
            {
                return true;
            }

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
            {
                if (Init(cutsceneTimeline, timeline))
                {
                    return true;
                }

            }

            // Sets the local destination, which places the object at that offset from whatever
            // parent it has when skipped.
            gameObject.transform.localPosition = moveToPosition;
            return true;
        }
    }

    public class CTE_GameObjectLocalMoveTo_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 610;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_GameObjectLocalMoveTo(timelineEvent.vectorValues[0], (MassBlendType)timelineEvent.intValues[0]);
        }
    }

    /// <summary>
    /// Moves the object by a relative offset rather than to a point: each RunEvent adds only the
    /// change in blended offset since the previous call, so other changes made to the position
    /// during the event are kept.
    /// </summary>
    public class CTE_GameObjectMove : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        private Vector3 movePosition;
        /// <summary>
        /// Part of movePosition already applied; reset to zero at StartEvent and used by SkipEvent
        /// to add only what remains.
        /// </summary>
        private Vector3 previousMoveVector;
        private MassBlendType blend;

        public CTE_GameObjectMove(Vector3 movePosition, MassBlendType blend)
        {
            this.movePosition = movePosition;
            this.blend = blend;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }

            if (length <= 0)
            {
                // With zero or negative length the whole offset is added in one step.
                gameObject.transform.position += movePosition;
                return true;
            }

            previousMoveVector = Vector3.zero;
            return length <= 0;
        }

        public override bool IsValid()
        {
            return gameObject != null;
        }

        public override bool RunEvent(float _timer, float time)
        {
            timer = _timer - start;
            // Blending from zero gives how much of the offset should be done by now.
            Vector3 offset = MassBlendTypeUtils.Blend(Vector3.zero, movePosition, timer / length, blend);
            // Only the difference is added; if the offset was (0,0,4) at the last update and is
            // (0,0,7) now, the object moves by (0,0,3).
            gameObject.transform.position += (offset - previousMoveVector);
            previousMoveVector = offset;
            return timer >= length;
        }

        public override string Info()
        {
            return $"CTE_GameObjectMove movePosition: {movePosition} blend: {blend}";
        }

        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null)
            {
                return true;
            }

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
            {
                if (Init(cutsceneTimeline, timeline))
                {
                    return true;
                }

                // Not started yet, so nothing has been applied and the whole offset is added.
                gameObject.transform.position += movePosition;
            }
            else
            {
                // Already running, so only the remainder is added; movePosition (0,0,10) with
                // (0,0,7) already applied adds (0,0,3).
                gameObject.transform.position += (movePosition - previousMoveVector);
            }
            return true;
        }
    }

    public class CTE_GameObjectMove_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 140;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_GameObjectMove(timelineEvent.vectorValues[0], (MassBlendType)timelineEvent.intValues[0]);
        }
    }

    /// <summary>
    /// Reparents the timeline's game object under a given object, or to the scene root when that
    /// object is null, keeping its world position; the work happens entirely in Init.
    /// </summary>
    public class CTE_GameObjectSetParent : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        /// <summary>
        /// Cached transform of parentGameObject, or null to move the object to the root.
        /// </summary>
        private Transform parentTransform;
        private GameObject parentGameObject;

        public CTE_GameObjectSetParent(GameObject parentGameObject)
        {
            this.parentGameObject = parentGameObject;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
            parentTransform = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }

            // Reparenting is already done inside Init; a positive length only keeps the event
            // open, with nothing changed afterwards.
            return length <= 0;
        }

        public override string Info()
        {
            return $"CTE_GameObjectSetParent";
        }

        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null)
            {
                return true;
            }

            if (parentGameObject == null)
            {
                parentTransform = null;
            }
            else
            {
                parentTransform = parentGameObject.transform;
            }

            // The world position is read before SetParent and written back after, so the object
            // stays in place while its local coordinates change to fit the new parent.
            Vector3 globalPosition = gameObject.transform.position;
            gameObject.transform.SetParent(parentTransform);
            gameObject.transform.position = globalPosition;
            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            // Reparents only when StartEvent did not already do it; a running event has finished
            // its work.
            if (!IsRunning)
            {
                Init(cutsceneTimeline, timeline);
                return true;
            }

            return true;
        }
    }

    public class CTE_GameObjectSetParent_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 580;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_GameObjectSetParent(timelineEvent.gameObjectValues[0]);
        }
    }

    /// <summary>
    /// Moves the timeline's game object onto another object's transform, optionally matching
    /// rotation and local scale too, blending from the starting pose over the event's length.
    /// </summary>
    public class CTE_GameObjectMoveToTransform : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        /// <summary>
        /// Together with targetGameObject, passed to GetTimelineGameObjectTarget in Init to pick
        /// the object that becomes the target.
        /// </summary>
        private CutsceneTimeline.TimelineGameObjectType targetGameObjectType;
        private Transform targetTransform;
        private GameObject targetGameObject;
        private GameObject activeTargetGameObject;
        private bool rotate;
        private Vector3 startPosition;
        /// <summary>
        /// Captured only when rotate is true and read only in that case.
        /// </summary>
        private Quaternion startRotation;
        private MassBlendType blend;
        private bool scale;
        /// <summary>
        /// Captured only when scale is true and read only in that case.
        /// </summary>
        private Vector3 startScale;

        public CTE_GameObjectMoveToTransform(CutsceneTimeline.TimelineGameObjectType targetGameObjectType, GameObject targetGameObject, bool rotate, bool scale, MassBlendType blend)
        {
            this.targetGameObject = targetGameObject;
            this.targetGameObjectType = targetGameObjectType;
            this.rotate = rotate;
            this.scale = scale;
            this.blend = blend;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
            targetTransform = null;
            activeTargetGameObject = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }

            if (length <= 0)
            {
                // Zero or negative length snaps straight to the target pose and then syncs the
                // Rigidbody.
                gameObject.transform.position = targetTransform.position;

                if (rotate)
                {
                    gameObject.transform.rotation = targetTransform.rotation;
                }
                if (scale)
                {
                    // Local scale is copied on both sides, so under parents with different scales
                    // the visible sizes still differ.
                    gameObject.transform.localScale = targetTransform.localScale;
                }

                SetRigidbody();
                return true;
            }

            startPosition = gameObject.transform.position;
            if (rotate)
            {
                startRotation = gameObject.transform.rotation;
            }
            if (scale)
            {
                startScale = gameObject.transform.localScale;
            }

            return length <= 0;
        }

        public override bool IsValid()
        {
            // All three references must be set, which happens only after Init resolved both
            // objects.
            return gameObject != null && targetTransform != null && activeTargetGameObject != null;
        }

        public override bool RunEvent(float _timer, float time)
        {
            timer = _timer - start;
            // The target's position is read on every call, so a target that moves during the event
            // is followed.
            gameObject.transform.position = MassBlendTypeUtils.Blend(startPosition, targetTransform.position, timer / length, blend);

            if (rotate)
            {
                // Rotation uses the Quaternion form of Blend with the same fraction as the
                // position.
                gameObject.transform.rotation = MassBlendTypeUtils.Blend(startRotation, targetTransform.rotation, timer / length, blend);
            }
            if (scale)
            {
                gameObject.transform.localScale = MassBlendTypeUtils.Blend(startScale, targetTransform.localScale, timer / length, blend);
            }
            SetRigidbody();
            return timer >= length;
        }

        /// <summary>
        /// Copies the transform position to an attached Rigidbody so the physics body agrees with
        /// it; GetComponent runs on each call, and without a Rigidbody nothing happens.
        /// </summary>
        private void SetRigidbody()
        {
            Rigidbody rigidbody = gameObject.GetComponent<Rigidbody>();
            if (rigidbody)
            {
                rigidbody.position = gameObject.transform.position;
            }
        }

        public override string Info()
        {
            return $"CTE_GameObjectMoveToTransform rotate: {rotate.ToString()} blend: {blend}";
        }

        /// <summary>
        /// Resolves the moved object first, then the target; if either is missing it returns true
        /// and targetTransform stays unset.
        /// </summary>
        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null)
            {
                return true;
            }

            activeTargetGameObject = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget(targetGameObject, targetGameObjectType, cutsceneTimeline);

            if (activeTargetGameObject == null)
            {
                return true;
            }

            targetTransform = activeTargetGameObject.transform;

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
            {
                if (Init(cutsceneTimeline, timeline))
                {
                    return true;
                }
            }

            // Snaps to the target's current pose; the Rigidbody is synced last so it receives the
            // final position.
            gameObject.transform.position = targetTransform.position;

            if (rotate)
            {
                gameObject.transform.rotation = targetTransform.rotation;
            }
            if (scale)
            {
                gameObject.transform.localScale = targetTransform.localScale;
            }
            SetRigidbody();

            return true;
        }
    }

    public class CTE_GameObjectMoveToTransform_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 160;
        /// <summary>
        /// Indices are per value array: the target object is gameObjectValues[0], rotate and scale
        /// are boolValues[0] and [1], and blend and target type are intValues[0] and [1].
        /// </summary>
        public const int TargetGameObjectParameter = 0;
        public const int RotateBoolParameter = 0;
        public const int ScaleBoolParameter = 1;
        public const int BlendIntParameter = 0;
        public const int TargetTypeIntParameter = 1;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_GameObjectMoveToTransform((CutsceneTimeline.TimelineGameObjectType)timelineEvent.intValues[TargetTypeIntParameter],
                                                     timelineEvent.gameObjectValues[TargetGameObjectParameter]
                                                     , timelineEvent.boolValues[RotateBoolParameter]
                                                     , timelineEvent.boolValues[ScaleBoolParameter]
                                                     , (MassBlendType)timelineEvent.intValues[BlendIntParameter]);
        }
    }

    /// <summary>
    /// Moves the timeline's game object toward a target transform at a fixed speed instead of by a
    /// blend; it ends once a single step covers no more than distanceMin, or when the length runs
    /// out.
    /// </summary>
    public class CTE_GameObjectMoveToTransformWithSpeed : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        private CutsceneTimeline.TimelineGameObjectType targetGameObjectType;
        private Transform targetTransform;
        private GameObject targetGameObject;
        private GameObject activeTargetGameObject;
        /// <summary>
        /// Looked up once in Init and may be null; SetPosition writes to it when present.
        /// </summary>
        private Rigidbody gameObjectRigidbody;
        private float speed;
        /// <summary>
        /// Compared with the distance moved in one update, not with the distance left to the
        /// target.
        /// </summary>
        private float distanceMin;

        public CTE_GameObjectMoveToTransformWithSpeed(CutsceneTimeline.TimelineGameObjectType targetGameObjectType
            , GameObject targetGameObject
            , float speed, float distanceMin)
        {
            this.targetGameObject = targetGameObject;
            this.targetGameObjectType = targetGameObjectType;
            this.speed = speed;
            this.distanceMin = distanceMin;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
            targetTransform = null;
            activeTargetGameObject = null;
            gameObjectRigidbody = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }

            if (length <= 0)
            {
                SetPosition(targetTransform.position);
                return true;
            }

            // No start pose is stored, because each RunEvent moves on from the current position.
            return length <= 0;
        }

        public override bool IsValid()
        {
            return gameObject != null && targetTransform != null && activeTargetGameObject != null;
        }

        public override bool RunEvent(float _timer, float time)
        {
            timer = _timer - start;
            Vector3 targetPosition = targetTransform.position;
            Vector3 gameObjectPosition = gameObject.transform.position;

            // MoveTowards never moves farther than speed * time and never past the target; speed 5
            // and time 0.02 allow at most 0.1 per update.
            Vector3 newPosition = Vector3.MoveTowards(gameObjectPosition, targetPosition, speed * time);
            SetPosition(newPosition);

            // Length of the step just taken; near the target the step shrinks to the remaining
            // gap, so 0.05 left with distanceMin 0.1 ends the event. A speed of zero gives a zero
            // step, which ends it on the first update whenever distanceMin is zero or more.
            float distanceMagnitude = (newPosition - gameObjectPosition).magnitude;
            if (distanceMagnitude <= distanceMin)
            {
                return true;
            }

            return timer >= length;
        }

        /// <summary>
        /// Writes the transform and, when present, the cached Rigidbody so the two agree.
        /// </summary>
        private void SetPosition(Vector3 position)
        {
            gameObject.transform.position = position;

            if (gameObjectRigidbody)
            {
                gameObjectRigidbody.position = position;
            }
        }

        public override string Info()
        {
            return $"CTE_GameObjectMoveToTransform targetGameObjectType: {targetGameObjectType}";
        }

        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null)
            {
                return true;
            }

            activeTargetGameObject = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget(targetGameObject, targetGameObjectType, cutsceneTimeline);

            if (activeTargetGameObject == null)
            {
                return true;
            }

            gameObjectRigidbody = gameObject.GetComponent<Rigidbody>();
            targetTransform = activeTargetGameObject.transform;

            return false;
        }


        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
            {
                if (Init(cutsceneTimeline, timeline))
                {
                    return true;
                }
            }

            // Skipping places the object on the target's current position.
            SetPosition(targetTransform.position);
            return true;
        }
    }

    public class CTE_GameObjectMoveToTransformWithSpeed_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 970;
        public const int TargetGameObjectParameter = 0;
        /// <summary>
        /// Float index 0 holds distanceMin and index 1 holds speed, while the constructor takes
        /// speed first, so the two are read in swapped order below.
        /// </summary>
        public const int DistanceMinFloatParameter = 0;
        public const int SpeedFloatParameter = 1;
        public const int TargetTypeIntParameter = 0;
        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_GameObjectMoveToTransformWithSpeed((CutsceneTimeline.TimelineGameObjectType)timelineEvent.intValues[TargetTypeIntParameter]
                                                     , timelineEvent.gameObjectValues[TargetGameObjectParameter]
                                                     , timelineEvent.floatValues[SpeedFloatParameter], timelineEvent.floatValues[DistanceMinFloatParameter]);
        }
    }
    /// <summary>
    /// Rotates the object by the Euler angles in moveRotation, in world or local space, spreading
    /// the turn over the event's length by applying the change in blended angles on each update.
    /// </summary>
    public class CTE_GameObjectRotate : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        private Vector3 moveRotation;
        /// <summary>
        /// Angles already applied; reset at StartEvent and used by SkipEvent to apply only the
        /// remainder.
        /// </summary>
        private Vector3 previousRotateVector;
        private MassBlendType blend;
        private Space rotationRelation;

        public CTE_GameObjectRotate(Vector3 moveRotation, bool worldSpace, MassBlendType blend)
        {
            // True selects Space.World and false selects Space.Self.
            rotationRelation = worldSpace ? Space.World : Space.Self;
            this.moveRotation = moveRotation;
            this.blend = blend;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }

            if (length <= 0)
            {
                gameObject.transform.Rotate(moveRotation, rotationRelation);
                return true;
            }

            previousRotateVector = Vector3.zero;
            return length <= 0;
        }

        public override bool IsValid()
        {
            return gameObject != null;
        }

        public override bool RunEvent(float _timer, float time)
        {
            timer = _timer - start;
            Vector3 rotationOffset = MassBlendTypeUtils.Blend(Vector3.zero, moveRotation, timer / length, blend);
            // Only the change since the last update is applied, so (0,30,0) last time and (0,45,0)
            // now turns the object by (0,15,0), and rotation from other sources during the event
            // is kept.
            gameObject.transform.Rotate((rotationOffset - previousRotateVector), rotationRelation);
            previousRotateVector = rotationOffset;
            return timer >= length;
        }

        public override string Info()
        {
            return $"CTE_GameObjectRotate moveRotation: {moveRotation} blend: {blend} rotationRelation: {rotationRelation}";
        }

        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null)
            {
                return true;
            }

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
            {
                if (Init(cutsceneTimeline, timeline))
                {
                    return true;
                }

                // Not started yet, so the full rotation is applied in one call.
                gameObject.transform.Rotate(moveRotation, rotationRelation);
            }
            else
            {
                // Already running, so only moveRotation minus what was applied is added.
                gameObject.transform.Rotate((moveRotation - previousRotateVector), rotationRelation);
            }

            return true;
        }
    }

    public class CTE_GameObjectRotate_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 2540;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_GameObjectRotate(timelineEvent.vectorValues[0], timelineEvent.boolValues[0], (MassBlendType)timelineEvent.intValues[0]);
        }
    }

    /// <summary>
    /// Resolves an object from a target type and object and stores it as the timeline's game object
    /// through SetTimelineGameObject; all of its work is in Init.
    /// </summary>
    public class CTE_GameObjectSetAsCutsceneTarget : CutsceneTimelineEvent
    {
        private CutsceneTimeline.TimelineGameObjectType targetGameObjectType;
        private GameObject targetGameObject;
        private GameObject activeTargetGameObject;
        public CTE_GameObjectSetAsCutsceneTarget(CutsceneTimeline.TimelineGameObjectType targetGameObjectType
            , GameObject targetGameObject)
        {
            this.targetGameObjectType = targetGameObjectType;
            this.targetGameObject = targetGameObject;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            activeTargetGameObject = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }

            return length <= 0;
        }

        public override string Info()
        {
            return $"CTE_GameObjectSetAsCutsceneTarget targetGameObjectType: {targetGameObjectType}";
        }

        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            activeTargetGameObject = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget(targetGameObject, targetGameObjectType, cutsceneTimeline);

            if (activeTargetGameObject == null)
            {
                // If nothing resolves, the timeline's object is left as it was.
                return true;
            }

            timeline.SetTimelineGameObject(cutsceneTimeline, activeTargetGameObject);

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
            {
                // Runs only when the event never started; the Init result is ignored because
                // skipping always finishes the event.
                Init(cutsceneTimeline, timeline);
            }

            return true;
        }
    }

    public class CTE_GameObjectSetAsCutsceneTarget_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 960;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_GameObjectSetAsCutsceneTarget((CutsceneTimeline.TimelineGameObjectType)timelineEvent.intValues[0]
                                                         , timelineEvent.gameObjectValues[0]);
        }
    }
    /// <summary>
    /// Sets the timeline's game object to null inside Init and makes no further changes for the
    /// rest of its length.
    /// </summary>
    public class CTE_GameObjectClearCutsceneTarget : CutsceneTimelineEvent
    {
        public CTE_GameObjectClearCutsceneTarget()
        {
        }


        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }

            return length <= 0;
        }

        public override string Info()
        {
            return $"CTE_GameObjectClearCutsceneTarget";
        }

        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            timeline.SetTimelineGameObject(cutsceneTimeline, null);

            // Nothing here can fail, so Init always returns false.
            return false;
        }
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
            {
                Init(cutsceneTimeline, timeline);
            }

            return true;
        }
    }

    public class CTE_GameObjectClearCutsceneTarget_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 2480;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_GameObjectClearCutsceneTarget();
        }
    }
    /// <summary>
    /// Sets the timeline's game object to the first target, but only when both target descriptions
    /// resolve to the same object.
    /// </summary>
    public class CTE_GameObjectSetAsCutsceneTargetIfEqual : CutsceneTimelineEvent
    {
        private CutsceneTimeline.TimelineGameObjectType targetGameObjectType;
        private GameObject targetGameObject;
        private GameObject activeTargetGameObject;
        private CutsceneTimeline.TimelineGameObjectType targetGameObjectType2;
        private GameObject targetGameObject2;
        private GameObject activeTargetGameObject2;

        public CTE_GameObjectSetAsCutsceneTargetIfEqual(CutsceneTimeline.TimelineGameObjectType targetGameObjectType
            , GameObject targetGameObject, CutsceneTimeline.TimelineGameObjectType targetGameObjectType2, GameObject targetGameObject2)
        {
            this.targetGameObjectType = targetGameObjectType;
            this.targetGameObject = targetGameObject;
            this.targetGameObjectType2 = targetGameObjectType2;
            this.targetGameObject2 = targetGameObject2;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            activeTargetGameObject = null;
            activeTargetGameObject2 = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            if(Init(cutsceneTimeline, timeline))
            {
                return true;
            }

            return length <= 0;
        }

        public override string Info()
        {
            return $"CTE_GameObjectSetAsCutsceneTarget targetGameObjectType: {targetGameObjectType} targetGameObjectType2: {targetGameObjectType2}";
        }

        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            activeTargetGameObject = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget(targetGameObject, targetGameObjectType, cutsceneTimeline);

            if (activeTargetGameObject == null)
            {
                return true;
            }

            activeTargetGameObject2 = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget(targetGameObject2, targetGameObjectType2, cutsceneTimeline);

            if (activeTargetGameObject2 == null)
            {
                return true;
            }

            // When the two differ, the timeline's object is left unchanged, and Init still returns
            // false because both targets were found.
            if(activeTargetGameObject == activeTargetGameObject2)
            {
                timeline.SetTimelineGameObject(cutsceneTimeline, activeTargetGameObject);
            }

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
            {
                Init(cutsceneTimeline, timeline);
            }

            return true;
        }
    }

    public class CTE_GameObjectSetAsCutsceneTargetIfEqual_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 980;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            // intValues[0] and gameObjectValues[0] describe the first target, and index 1 of each
            // describes the second.
            return new CTE_GameObjectSetAsCutsceneTargetIfEqual((CutsceneTimeline.TimelineGameObjectType)timelineEvent.intValues[0]
                                                         , timelineEvent.gameObjectValues[0], (CutsceneTimeline.TimelineGameObjectType)timelineEvent.intValues[1], timelineEvent.gameObjectValues[1]);
        }
    }

    /// <summary>
    /// Resolves a character object and stores one of its effect pivots, chosen by index, as the
    /// timeline's game object.
    /// </summary>
    public class CTE_GameObjectSetPivotAsCutsceneTarget : CutsceneTimelineEvent
    {
        private CutsceneTimeline.TimelineGameObjectType targetGameObjectType;
        private GameObject targetGameObject;
        private GameObject activeTargetGameObject;
        /// <summary>
        /// Index into CharacterFxManager.Pivots, checked against the array bounds in Init.
        /// </summary>
        private int pivot;
        public CTE_GameObjectSetPivotAsCutsceneTarget(CutsceneTimeline.TimelineGameObjectType targetGameObjectType, GameObject targetGameObject, int pivot)
        {
            this.targetGameObjectType = targetGameObjectType;
            this.targetGameObject = targetGameObject;
            this.pivot = pivot;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            activeTargetGameObject = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);

            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }

            return length <= 0;
        }

        public override string Info()
        {
            return $"CTE_GameObjectSetPivotAsCutsceneTarget targetGameObjectType: {targetGameObjectType}";
        }

        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            activeTargetGameObject = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget(targetGameObject, targetGameObjectType, cutsceneTimeline);

            if (activeTargetGameObject == null)
            {
                return true;
            }

            // Each link of the chain is checked: a target without GameCharacter, a null SkinCuter
            // or a SkinCuter without CharacterFxManager makes Init return true and set nothing.
            GameCharacter character = activeTargetGameObject.GetComponent<GameCharacter>();
            if (character == null)
            {
                return true;
            }

            if (character.SkinCuter == null)
            {
                return true;
            }

            FX.CharacterFxManager characterFxManager = character.SkinCuter.GetComponent<FX.CharacterFxManager>();
            if (characterFxManager == null)
            {
                return true;
            }

            // Valid indices run from 0 to Pivots.Length - 1, so with three pivots an index of 3 or
            // -1 is rejected.
            if (pivot < 0 || pivot >= characterFxManager.Pivots.Length)
            {
                return true;
            }
            // The pivot's own GameObject is stored, not the character.
            timeline.SetTimelineGameObject(cutsceneTimeline, characterFxManager.Pivots[pivot].gameObject);

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
            {
                Init(cutsceneTimeline, timeline);
            }

            return true;
        }
    }

    public class CTE_GameObjectSetPivotAsCutsceneTarget_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 966;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            // Int index 0 is the target type and int index 1 is the pivot index.
            return new CTE_GameObjectSetPivotAsCutsceneTarget((CutsceneTimeline.TimelineGameObjectType)timelineEvent.intValues[0]
                                                         , timelineEvent.gameObjectValues[0], timelineEvent.intValues[1]);
        }
    }
}
