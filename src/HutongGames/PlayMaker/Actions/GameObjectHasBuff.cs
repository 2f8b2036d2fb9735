/*
 * Tests whether a GameObject's BuffComponent reports a buff, either by buff type or by tag, and
 * sends SuccessEvent or FailEvent. The abstract base does all event handling and leaves the test
 * to HasBuff, which each subclass implements against the cached BuffComponent. With everyFrame set
 * and no buff at entry, the state stays active and is checked again every frame until the buff
 * appears.
 */
using UnityEngine;
using SolvaVo.FreeBlades;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("AI")]
    [Tooltip("Zwraca czy gameObject ma danego buffa")]
    public class GameObjectHasBuff : BaseGameObjectHasBuff
    {
        [Tooltip("typ buffa do wyszukania")]
        public int buffType;

        public override bool HasBuff()
        {
            // A buff counts as present when the cached lookup for buffType returns a non-null
            // entry.
            return BuffComponent.GetBuffCached(buffType) != null;
        }
    }
    
    [ActionCategory("AI")]
    [Tooltip("Zwraca czy gameObject ma danego taga.\nCzyli jak jakaś inna postać tam jest to zwraca false")]
    public class GameObjectHasBuffTag : BaseGameObjectHasBuff
    {
        [Tooltip("tag buffa do wyszukania")]
        public int tag;
        
        public override bool HasBuff()
        {
            // The answer comes entirely from WithTag on the component.
            return BuffComponent.WithTag(tag);
        }
    }

    /// <summary>
    /// Bazowa klasa do wyszukania danego typu buffa
    /// </summary>
    public abstract class BaseGameObjectHasBuff : FsmStateAction
    {
        [Tooltip("Target z buffem")]
        public FsmOwnerDefault gameObject;
        
        [Tooltip("Event: buff jest dostępny")]
        public FsmEvent SuccessEvent;

        [Tooltip("Event: buff nie jest dostępny")]
        public FsmEvent FailEvent;
        
        [Tooltip("Repeat every frame while the state is active.")]
        public bool everyFrame;
        
        /// <summary>
        /// Set in OnEnter and read by HasBuff in the subclasses, so it must be assigned before
        /// HasBuff runs.
        /// </summary>
        protected BuffComponent BuffComponent;

        public abstract bool HasBuff();
        
        public override void Reset()
        {
            this.BuffComponent = null;
        }

        void StartFsm(FsmEvent _event)
        {
            if (_event != null)
            {
                Fsm.Event(_event);
            }
        }

        public override void OnEnter()
        {
            GameObject ownerTargetInstance = base.Fsm.GetOwnerDefaultTarget(this.gameObject);
            if (ownerTargetInstance != null) {
                this.BuffComponent = ownerTargetInstance.GetComponent<BuffComponent>();
            }
            // A missing owner or a missing BuffComponent sends FailEvent at once, even with
            // everyFrame set.
            if (this.BuffComponent != null) {
                if (HasBuff()) {
                    StartFsm(this.SuccessEvent);
                    Finish();
                } else if (!this.everyFrame) {
                    StartFsm(FailEvent);
                    Finish();
                }
            } else {
                StartFsm(FailEvent);
                Finish();
            }
        }
        
        public override void OnUpdate()
        {
            // OnUpdate never sends FailEvent, so a buff that never appears keeps this action
            // waiting until the state is left some other way.
            if (HasBuff()) {
                StartFsm(this.SuccessEvent);
                Finish();
            }
        }
    }
}
