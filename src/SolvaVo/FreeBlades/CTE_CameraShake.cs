/*
 * Adds a camera shake effect tied to a target object's transform for the length of the event, and
 * removes it if the event is skipped while running. The target is resolved from a stored object
 * and object type rather than from the timeline itself. The factory takes those two, plus the
 * shake type and loop count, from the event values. The VirtualCameraShake that is created is
 * registered with MassVirtualCameraTarget and kept so it can be removed later.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_CameraShake : CutsceneTimelineEvent
    {
        private CutsceneTimeline.TimelineGameObjectType targetGameObjectType;
        private GameObject targetGameObject;
        /// <summary>
        /// Set by Init when a shake is registered and cleared by ResetEvent; SkipEvent uses it to
        /// unregister the shake.
        /// </summary>
        private VirtualCameraShake virtualCameraShake;
        private int type;
        private int loops;

        public CTE_CameraShake(CutsceneTimeline.TimelineGameObjectType targetGameObjectType, GameObject targetGameObject, int type, int loops)
        {
            this.targetGameObjectType = targetGameObjectType;
            this.targetGameObject = targetGameObject;
            this.type = type;
            this.loops = loops;
        }



        public override void ResetEvent(GameObject ownerGameObject) {
            virtualCameraShake = null;
        }

 

        public override string Info() {

            return "CTE_CameraShake type: "+type+" loops: "+loops;
        }

        /// <summary>
        /// Reads the inherited length field rather than StartEvent's parameter; StartEvent calls
        /// ResetTimer with that length just before this. A length of zero or less adds no shake and
        /// returns true.
        /// </summary>
        bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            if (length <= 0)
            {
                return true;
            }

            var targetGameObject = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget(this.targetGameObject, targetGameObjectType, cutsceneTimeline);

            if (targetGameObject == null)
            {
                return true;
            }
            virtualCameraShake = new VirtualCameraShake(targetGameObject.transform,type,loops,length);
            SolvaVo.VirtualCamera.MassVirtualCameraTarget.AddVirtualCameraEffect(virtualCameraShake);

            return false;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length) {

            ResetTimer(start, length);
            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }
            return length <= 0;
        }


        /// <summary>
        /// Only a running event with a registered shake unregisters it. A skip before the start
        /// adds nothing, and the field keeps its reference after removal.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {

            if(IsRunning && virtualCameraShake != null)
            {
                SolvaVo.VirtualCamera.MassVirtualCameraTarget.RemoveVirtualCameraEffect(virtualCameraShake);
            }



            return true;
        }



    }

    public class CTE_CameraShake_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 760;



        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_CameraShake((CutsceneTimeline.TimelineGameObjectType)timelineEvent.intValues[2], timelineEvent.gameObjectValues[0],timelineEvent.intValues[0], timelineEvent.intValues[1] );

        }
    }
}
