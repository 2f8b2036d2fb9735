/*
 * PlayMaker state actions that drive AI characters by reading components from the GameObject that
 * owns the running FSM. Except for the blend base class, each action does its work inside OnEnter
 * and calls Finish in the same frame, so a state holding one moves on at once. The two area
 * searches and the point search first clear the enemy commitment. They then ask the AiController
 * to pick targets and send the first event whose slot is set and whose target exists, in the order
 * attack, wait, see, else fail. AiSetParameterBlend instead keeps running through OnUpdate until
 * its timer reaches blendTime, and leaves the parameter reads and writes to subclasses.
 */
using System;

namespace HutongGames.PlayMaker.Actions
{
    using System;
    using UnityEngine.Events;
    using UnityEngine;
    using System.Collections.Generic;
    using mass = global::SolvaVo.FreeBlades;

    /// <summary>
    /// Subscribes or unsubscribes this action's ActionHitDamage handler on either the AI's player
    /// or an IActionHitDamageTarget component. Later hits with positive damage then increment
    /// damageCounter. Because Finish runs right away, the counting happens only through that
    /// callback, not while this action is active.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("Register/Unregister damageCount for AI")]
    public class AiRegisterActionHitDamage : FsmStateAction
    {
        /// <summary>
        /// True subscribes the counter on enter and false removes it; Reset defaults it to true.
        /// </summary>
        [Tooltip("register or unregister hits")]
        public FsmBool register;
        /// <summary>
        /// Must be an FSM variable. It is incremented once per reported hit whose damage is above
        /// zero and is never reset here, so the FSM has to zero it if a fresh count is wanted.
        /// </summary>
        [Tooltip("counter variable for number of hits")]
        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmInt damageCounter;

        public override void Reset()
        {
            register = true;
            damageCounter = null;
        }

        public override void OnEnter()
        {
            // The AiController branch takes precedence. When the controller exists, the
            // IActionHitDamageTarget lookup is skipped, even if GetPlayer gives null.
            mass.AiController aiController = Fsm.GameObject.GetComponent<mass.AiController>();

            if (aiController != null)
            {
                if (register.Value)
                {
                    // The null-conditional call turns a missing player into a silent no-op.
                    aiController.GetPlayer()?.RegisterActionHitDamage(ActionHitDamage);
                }
                else
                {
                    aiController.GetPlayer()?.UnregisterActionHitDamage(ActionHitDamage);
                }
            }
            else
            {
                // Fallback used only when the object has no AiController; if neither component
                // exists, nothing is registered.
                mass.IActionHitDamageTarget mob = Fsm.GameObject.GetComponent<mass.IActionHitDamageTarget>();

                if (mob != null)
                {
                    if (register.Value)
                    {
                        mob.RegisterActionHitDamage(ActionHitDamage);
                    }
                    else
                    {
                        mob.UnregisterActionHitDamage(ActionHitDamage);
                    }
                }
            }

            // Finish runs whether or not a target was found, so the state never waits here.
            Finish();
        }

        /// <summary>
        /// Overload chosen when the method group is converted to the player's callback delegate
        /// type. A hit reported with damage 0 or -5 leaves the counter unchanged, while 0.1 adds
        /// one.
        /// </summary>
        private void ActionHitDamage(mass.GameCharacter gameCharacter, mass.IWeaponHitboxOwner Target, float damage)
        {
            if (damage > 0)
            {
                damageCounter.Value++;
            }
        }

        /// <summary>
        /// Overload for the IActionHitDamageTarget callback signature; the language picks it from
        /// the delegate type that mob.RegisterActionHitDamage expects, and it counts exactly like
        /// the other one.
        /// </summary>
        private void ActionHitDamage(mass.IActionHitDamageTarget gameCharacter, mass.IWeaponHitboxOwner Target, float damage)
        {
            if (damage > 0)
            {
                damageCounter.Value++;
            }
        }
    }

    /// <summary>
    /// Template for buff-removing actions. OnEnter caches the BuffComponent in a protected field
    /// and calls RemoveBuff only when that component exists, so subclasses can use BuffComponent
    /// without a null check.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("AI ")]
    public abstract class AiRemoveBuff : FsmStateAction
    {
        /// <summary>
        /// Assigned in OnEnter right before RemoveBuff; outside that call it may be null or left
        /// from an earlier entry.
        /// </summary>
        protected mass.BuffComponent BuffComponent;

        public override void Reset()
        {
            BuffComponent = null;
        }

        public override void OnEnter()
        {
            BuffComponent = Fsm.GameObject.GetComponent<mass.BuffComponent>();

            if (BuffComponent != null)
            {
                RemoveBuff();
            }

            Finish();
        }

        /// <summary>
        /// Called only while BuffComponent is non-null.
        /// </summary>
        public abstract void RemoveBuff();
    }

    /// <summary>
    /// Removes the Provocation buff locally, then issues the network removal with FromServerOnly
    /// synchronization, using the same numeric buff id for both.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("AI: usuwa buff provocation z postaci")]
    public class AiRemoveProvocation : AiRemoveBuff
    {
        public override void RemoveBuff()
        {
            // The enum is cast to int because both cached buff calls take the numeric id.
            BuffComponent.RemoveBuffCached((int)mass.GameBuff.Provocation);
            mass.FreeBladesNetworkPlayer.NetworkRemoveBuffCached(mass.SynchronizationType.FromServerOnly, BuffComponent, (int)mass.GameBuff.Provocation);
        }
    }

    /// <summary>
    /// Area search for a melee target. It asks the controller to fill attack, wait and see targets
    /// for the enabled slots, then sends exactly one event and finishes in the same frame.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("Wyszukuje wroga dla ataku melee w danym obszarze.\n" +
        "Bierze pod uwagę nie tylko czy można zaatakować na podstawie obszaru ataku, ale też czy można dojść do tego obszaru.\n" +
        "Czyli np jak według parametrów przeciwnika może zaatakować, ale się nie zmieści w obszarze to próbuje kolejną akcję\n" +
        "Tylko jedna akcja jest odpalana i skrypt kończy się natychmiast po odpaleniu.\n" +
        "NOTE: aby nie wyszukiwał np ataku tylko od razu wait to trzeba ustawić AttackEvent na None")]
    public class AiSearchEnemy : FsmStateAction
    {
        /// <summary>
        /// Sent when the character can't be controlled, or when no enabled slot has a target.
        /// </summary>
        [Tooltip("Nie znaleziono żadnego przeciwnika.")]
        [RequiredField]
        public FsmEvent FailEvent = null;
        /// <summary>
        /// Leaving an event at None both skips its branch and passes false for it to the search, so
        /// the controller is not asked for that kind of target.
        /// </summary>
        [Tooltip("Znaleziono przeciwnika do ataku i można dojść.\n" +
            "Jak jest ustawiony na None, to od razu wyszukaj wait.")]
        public FsmEvent AttackEvent = null;
        [Tooltip("Znaleziono przeciwnika do waita i można tam dojść.\n" +
            "Jak jest ustawiony na None, to od razu wyszukaj see.")]
        public FsmEvent WaitEvent = null;
        [Tooltip("Zauważono przeciwnika.\n" +
            "Jak jest ustawiony na None, to od razu przejdz do fail.")]
        public FsmEvent SeeEvent = null;

        private float timer;

        [Tooltip("Obszar w którym szuka się przeciwnika.")]
        public FsmVector3 SeeArea;

        [Tooltip("W jakiej odległości od innej postaci ma stanąć.\n" + "Odległość ta ma być większa niż: (CharacterColliderRadius postaci) + (CharacterColliderRadius innej postaci) + DistanceFromCharacters")]
        public FsmFloat DistanceFromCharacters;

        [Tooltip("Nawet jak postać jest w docelowym obszarze to ponownie znajduje nową pozycję.\n" + 
            "Przydatne np. jak punkt docelowy jest zajęty podczas chodzenia do punktu")]
        public FsmBool ForceNewPosition;

        [Tooltip("Czy docelowy punkt wait ma być randomowy, czy optymalny")]       
        public FsmBool RandomTargetWaitPosition;

        [Tooltip("Czy docelowy punkt ma być jak najbliższy czy jak najdalszy")]
        public FsmBool PreferFarPosition;

        /// <summary>
        /// Passed unchanged to FindEnemyTargetInArea; Reset restores an empty array, not null.
        /// </summary>
        [Tooltip("Lista tagów priorytetów; jak je użyto to te mają większy priorytet niż inne postacie")]
        public int[] priorityTags = new int[] { };

        /// <summary>
        /// Only the events and priorityTags are reset; the Fsm search settings keep whatever they
        /// hold.
        /// </summary>
        public override void Reset()
        {
            FailEvent = null;
            AttackEvent = null;
            WaitEvent = null;
            SeeEvent = null;
            priorityTags = new int[] { };
        }

        public override void OnEnter()
        {
            mass.AiController aiController = Fsm.GameObject.GetComponent<mass.AiController>();

            // Runs before the control check, so the previous commitment is dropped even when the
            // action goes straight to FailEvent.
            aiController.CleanEnemyCommitment();

            if (!aiController.CanBeControlled())
            {
                Fsm.Event(FailEvent);
                Finish();
                return;
            }

            // Runs before the search. The search result is not returned but read back through
            // HasTargetAttack, HasTargetWait and HasTargetSee.
            aiController.SetCurrentTargetPosition();

            // The three booleans mirror which events are set. For example, AttackEvent None,
            // WaitEvent set and SeeEvent None gives false, true, false.
            aiController.FindEnemyTargetInArea(SeeArea.Value, DistanceFromCharacters.Value, ForceNewPosition.Value, RandomTargetWaitPosition.Value, PreferFarPosition.Value, AttackEvent != null, WaitEvent != null, SeeEvent != null, priorityTags);


            // Priority is attack, then wait, then see, and only one event is sent. With
            // AttackEvent set but no attack target, and WaitEvent set with a wait target,
            // WaitEvent is sent.
            if (AttackEvent != null && aiController.HasTargetAttack())
            {
                Fsm.Event(AttackEvent);
            }          
            else if (WaitEvent != null && aiController.HasTargetWait())
            {
                Fsm.Event(WaitEvent);
            }
            else if (SeeEvent != null && aiController.HasTargetSee())
            {
                Fsm.Event(SeeEvent);
            }
            else
            {
                Fsm.Event(FailEvent);
            }

            Finish();
        }
    }

    /// <summary>
    /// Same flow as AiSearchEnemy, but the search goes through FindEnemyTargetProvocatorInArea,
    /// which takes no priority tags.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("Wyszukuje wroga dla ataku melee w danym obszarze (tylko jak go sprowokował).\n" +
        "Bierze pod uwagę nie tylko czy można zaatakować na podstawie obszaru ataku, ale też czy można dojść do tego obszaru.\n" +
        "Czyli np jak według parametrów przeciwnika może zaatakować, ale się nie zmieści w obszarze to próbuje kolejną akcję\n" +
        "Tylko jedna akcja jest odpalana i skrypt kończy się natychmiast po odpaleniu.\n" +
        "NOTE: aby nie wyszukiwał np ataku tylko od razu wait to trzeba ustawić AttackEvent na None")]
    public class AiSearchEnemyProvocator : FsmStateAction
    {
        [Tooltip("Nie znaleziono żadnego przeciwnika.")]
        [RequiredField]
        public FsmEvent FailEvent = null;
        [Tooltip("Znaleziono przeciwnika do ataku i można dojść.\n" +
            "Jak jest ustawiony na None, to od razu wyszukaj wait.")]
        public FsmEvent AttackEvent = null;
        [Tooltip("Znaleziono przeciwnika do waita i można tam dojść.\n" +
            "Jak jest ustawiony na None, to od razu wyszukaj see.")]
        public FsmEvent WaitEvent = null;
        [Tooltip("Zauważono przeciwnika.\n" +
            "Jak jest ustawiony na None, to od razu przejdz do fail.")]
        public FsmEvent SeeEvent = null;

        private float timer;

        [Tooltip("Obszar w którym szuka się przeciwnika.")]
        public FsmVector3 SeeArea;

        [Tooltip("W jakiej odległości od innej postaci ma stanąć.\n" + "Odległość ta ma być większa niż: (CharacterColliderRadius postaci) + (CharacterColliderRadius innej postaci) + DistanceFromCharacters")]
        public FsmFloat DistanceFromCharacters;

        [Tooltip("Nawet jak postać jest w docelowym obszarze to ponownie znajduje nową pozycję.\n" +
            "Przydatne np. jak punkt docelowy jest zajęty podczas chodzenia do punktu")]
        public FsmBool ForceNewPosition;

        [Tooltip("Czy docelowy punkt wait ma być randomowy, czy optymalny")]
        public FsmBool RandomTargetWaitPosition;

        [Tooltip("Czy docelowy punkt ma być jak najbliższy czy jak najdalszy")]
        public FsmBool PreferFarPosition;


        /// <summary>
        /// Only the four events are reset; the search settings keep their serialized values.
        /// </summary>
        public override void Reset()
        {
            FailEvent = null;
            AttackEvent = null;
            WaitEvent = null;
            SeeEvent = null;
        }

        public override void OnEnter()
        {
            mass.AiController aiController = Fsm.GameObject.GetComponent<mass.AiController>();

            aiController.CleanEnemyCommitment();

            if (!aiController.CanBeControlled())
            {
                Fsm.Event(FailEvent);
                Finish();
                return;
            }

            aiController.SetCurrentTargetPosition();

            // The event-to-flag mapping is the same as in the plain area search: a None event
            // disables that part of the search.
            aiController.FindEnemyTargetProvocatorInArea(SeeArea.Value, DistanceFromCharacters.Value, ForceNewPosition.Value, RandomTargetWaitPosition.Value, PreferFarPosition.Value, AttackEvent != null, WaitEvent != null, SeeEvent != null);


            if (AttackEvent != null && aiController.HasTargetAttack())
            {
                Fsm.Event(AttackEvent);
            }
            else if (WaitEvent != null && aiController.HasTargetWait())
            {
                Fsm.Event(WaitEvent);
            }
            else if (SeeEvent != null && aiController.HasTargetSee())
            {
                Fsm.Event(SeeEvent);
            }
            else
            {
                Fsm.Event(FailEvent);
            }

            Finish();
        }
    }

    /// <summary>
    /// Point-based variant. It copies the configured attack and wait points into lists and passes
    /// them, with PointRadius, to FindEnemyTargetInAreaInPoints. Unlike the two area searches, it
    /// does not consult CanBeControlled before searching.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("Wyszukuje wroga dla ataku dowolnego w danym obszarze.\n" +
        "Bierze pod uwagę nie tylko czy można zaatakować na podstawie punktów ataku, ale też czy można dojść do tego punktu.\n" +
        "Czyli np jak według parametrów przeciwnika może zaatakować, ale się nie zmieści w punktach to próbuje kolejną akcję\n" +
        "Tylko jedna akcja jest odpalana i skrypt kończy się natychmiast po odpaleniu.\n" +
        "NOTE: aby nie wyszukiwał np ataku tylko od razu wait to trzeba ustawić AttackEvent na None")]
    public class AiSearchEnemyWithPoints : FsmStateAction
    {
        [Tooltip("Nie znaleziono żadnego przeciwnika.")]
        [RequiredField]
        public FsmEvent FailEvent = null;
        [Tooltip("Znaleziono przeciwnika do ataku i można dojść.\n" +
            "Jak jest ustawiony na None, to od razu wyszukaj wait.")]
        public FsmEvent AttackEvent = null;
        /// <summary>
        /// Read only when AttackEvent is set; the current Value of each entry is copied at enter
        /// time.
        /// </summary>
        [Tooltip("Miejsca ataku które przeszukuje.")]
        public FsmVector3[] AttackPoints = null;
        [Tooltip("Znaleziono przeciwnika do waita i można tam dojść.\n" +
            "Jak jest ustawiony na None, to od razu wyszukaj see.")]
        public FsmEvent WaitEvent = null;
        /// <summary>
        /// Read only when WaitEvent is set, in the same way as AttackPoints.
        /// </summary>
        [Tooltip("Miejsca waita które przeszukuje.")]
        public FsmVector3[] WaitPoints = null;
        [Tooltip("Zauważono przeciwnika.\n" +
            "Jak jest ustawiony na None, to od razu przejdz do fail.")]
        public FsmEvent SeeEvent = null;

        private float timer;

        [Tooltip("Obszar w którym szuka się przeciwnika.")]
        public FsmVector3 SeeArea;

        [Tooltip("W jakiej odległości od innej postaci ma stanąć.\n" + "Odległość ta ma być większa niż: (CharacterColliderRadius postaci) + (CharacterColliderRadius innej postaci) + DistanceFromCharacters")]
        public FsmFloat DistanceFromCharacters;

        [Tooltip("Nawet jak postać jest w docelowym obszarze to ponownie znajduje nową pozycję.\n" +
            "Przydatne np. jak punkt docelowy jest zajęty podczas chodzenia do punktu")]
        public FsmBool ForceNewPosition;

        [Tooltip("Czy docelowy punkt wait ma być randomowy, czy optymalny")]
        public FsmBool RandomTargetWaitPosition;

        [Tooltip("Czy docelowy punkt ma być jak najbliższy czy jak najdalszy")]
        public FsmBool PreferFarPosition;

        /// <summary>
        /// Passed straight to the controller as the distance within which a character counts as
        /// standing on a point.
        /// </summary>
        [Tooltip("Promień punktu. W jakiej odległości od punktu docelowego jest uznawane, że jest w punkcie.\n" +
            "Odległość ta ma być mniejsza niż: (CharacterColliderRadius postaci) + DistanceFromTarget")]
        public FsmFloat PointRadius;

        public override void Reset()
        {
            FailEvent = null;
            AttackEvent = null;
            WaitEvent = null;
            SeeEvent = null;
        }

        public override void OnEnter()
        {
            mass.AiController aiController = Fsm.GameObject.GetComponent<mass.AiController>();

            aiController.CleanEnemyCommitment();

            aiController.SetCurrentTargetPosition();

            // A disabled slot gets an empty list rather than null, so the controller receives two
            // list objects in every case.
            List<Vector3> listAttackPoints = new List<Vector3>();
            if (AttackEvent != null)
            {
                for (int i = 0; i < AttackPoints.Length; ++i)
                {
                    listAttackPoints.Add(AttackPoints[i].Value);
                }
            }

            List<Vector3> listWaitPoints = new List<Vector3>();
            if (WaitEvent != null)
            {
                for (int i = 0; i < WaitPoints.Length; ++i)
                {
                    listWaitPoints.Add(WaitPoints[i].Value);
                }
            }

            // The attack and wait flags sit beside their point lists, in the same order as the
            // events they come from.
            aiController.FindEnemyTargetInAreaInPoints(SeeArea.Value, DistanceFromCharacters.Value, ForceNewPosition.Value, 
                RandomTargetWaitPosition.Value, PreferFarPosition.Value, PointRadius.Value, AttackEvent != null, listAttackPoints, WaitEvent != null, listWaitPoints, SeeEvent != null);


            // Same single-event priority as the area searches: attack, wait, see, then fail.
            if (AttackEvent != null && aiController.HasTargetAttack())
            {
                Fsm.Event(AttackEvent);
            }
            else if (WaitEvent != null && aiController.HasTargetWait())
            {
                Fsm.Event(WaitEvent);
            }
            else if (SeeEvent != null && aiController.HasTargetSee())
            {
                Fsm.Event(SeeEvent);
            }
            else
            {
                Fsm.Event(FailEvent);
            }

            Finish();
        }
    }

    /// <summary>
    /// Looks for a melee enemy near the current commitment and replaces the target only on success.
    /// CleanEnemyCommitment runs only in the attack branch, so a failed search keeps the previous
    /// commitment.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("Wyszukuje wroga dla ataku melee w obszarze ataku commitment targeta.\n" +
        "Jak nie znajdzie nikogo to nie traci porzedniego targetu. tylko jak jest odpalany attackevent")]
    public class AiSearchNearEnemy : FsmStateAction
    {
        [Tooltip("Nie znaleziono żadnego przeciwnika.")]
        [RequiredField]
        public FsmEvent FailEvent = null;
        [Tooltip("Znaleziono przeciwnika do ataku.")]
        [RequiredField]
        public FsmEvent AttackEvent = null;

        private float timer;

        public override void Reset()
        {
            FailEvent = null;
            AttackEvent = null;
        }

        public override void OnEnter()
        {
            mass.AiController aiController = Fsm.GameObject.GetComponent<mass.AiController>();

            // Unlike the area searches, this returns before touching the commitment, so an
            // uncontrollable AI keeps its target.
            if (!aiController.CanBeControlled())
            {
                Fsm.Event(FailEvent);
                Finish();
                return;
            }

            // The search result is returned directly here, instead of being read back through
            // HasTarget queries.
            mass.ITargetable playerTarget = aiController.FindEnemyTargetNear();

            if (AttackEvent != null && playerTarget != null)
            {
                // The old commitment is cleared and the new target is forced in before
                // SetCurrentTargetPosition runs. The area searches call it before searching
                // instead.
                aiController.CleanEnemyCommitment();
                aiController.ForceSetPlayerTargetAttack(playerTarget);
                aiController.SetCurrentTargetPosition();

                Fsm.Event(AttackEvent);
            }
            else
            {
                Fsm.Event(FailEvent);
            }

            Finish();
        }
    }

    /// <summary>
    /// Writes the minimum and maximum attack distance and the maximum attack angle into the
    /// AiController once, then finishes.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("Ustawia dla gracza pozycje ataku minimalną i maksymalną.\n" +
        "Dla AiControllera ustawia jego parametry MinAttackDistance i MaxAttackDistance")]
    public class AiSetAttackDistance : FsmStateAction
    {
        [Tooltip("Minimalna pozycja ataku")]
        public FsmFloat MinAttackDistance = null;
        [Tooltip("Maksymalna pozycja ataku")]
        public FsmFloat MaxAttackDistance = null;

        [Tooltip("Maksymalny kąt ataku")]
        public FsmFloat MaxAttackAngle = null;

        private mass.AiController AiController;


        /// <summary>
        /// MaxAttackAngle defaults to 90, while the two distances are not reset and keep their
        /// serialized values.
        /// </summary>
        public override void Reset()
        {
            AiController = null;

            MaxAttackAngle = 90;
        }

        /// <summary>
        /// Sends the event only when one is set, so a null event does nothing.
        /// </summary>
        private void StartFsm(FsmEvent _event)
        {
            if (_event != null)
            {
                base.Fsm.Event(_event);
            }
        }

        public override void OnEnter()
        {
            AiController = base.Fsm.GameObject.GetComponent<mass.AiController>();

            // Without an AiController nothing is written and the action just finishes.
            if (AiController != null)
            {
                AiController.SetMinAttackDistance(MinAttackDistance.Value);
                AiController.SetMaxAttackDistance(MaxAttackDistance.Value);

                AiController.SetMaxAttackAngle(MaxAttackAngle.Value);
            }

            Finish();
        }
    }

    /// <summary>
    /// Writes one attribute value into the object's AttributeMatrix. The FsmEnum keeps its value as
    /// an Enum, so it is cast back to AttributeType before the call.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("Ustawia dla AI Attribute value w Attribute Matrix")]
    public class AiSetAttribute : FsmStateAction
    {
        [RequiredField]
        [ObjectType(typeof(mass.AttributeMatrix.AttributeType))]
        public FsmEnum attribute;

        [RequiredField]
        public FsmInt value;

        private mass.AttributeMatrix attributeMatrix = null;

        /// <summary>
        /// Only value is reset, to 1; the chosen attribute keeps its selection.
        /// </summary>
        public override void Reset()
        {
            value = 1;
        }

        public override void OnEnter()
        {
            DoAttributeSet();

            Finish();
        }

        private void DoAttributeSet()
        {
            // The component is looked up again on each entry. If none is present, the action
            // finishes without writing anything.
            attributeMatrix = Fsm.GameObject.GetComponent<mass.AttributeMatrix>();

            if (attributeMatrix == null)
            {
                return;
            }

            attributeMatrix.SetAttribute((mass.AttributeMatrix.AttributeType)attribute.Value, value.Value);
        }
    }

    /// <summary>
    /// Passes the camera focus flag to the controller's synchronized setter with FromServerOnly; an
    /// object without an AiController just finishes.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("Ustawia czy na AI mabyć focusowana kamera jakaś")]
    public class AiSetCameraFocus : FsmStateAction
    {
        [Tooltip("czy kamera ma być sfocusowana")]
        public FsmBool cameraFocus;


        private mass.AiController AiController;


        public override void Reset()
        {
            AiController = null;
            // Focus defaults to on.
            cameraFocus = true;
        }

        public override void OnEnter()
        {
            AiController = base.Fsm.GameObject.GetComponent<mass.AiController>();

            if (AiController != null)
            {
                AiController.SynchronizeSetCameraFocused(mass.SynchronizationType.FromServerOnly, cameraFocus.Value);
            }

            Finish();
        }
    }

    /// <summary>
    /// Copies four cutscene GameObject references from GameEnemyKinEater into FSM variables so that
    /// later states can use them. Without that component, the variables are left untouched.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("Ustawianie zmiennych przez Kin Eatera, cutscenki etc")]
    public class AiSetKinEaterVariables : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("Store the result in a GameObject variable.")]
        public FsmGameObject CutsceneEatMidgetNormal;
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("Store the result in a GameObject variable.")]
        public FsmGameObject CutsceneDoNotEatMidgetPoisoned;
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("Store the result in a GameObject variable.")]
        public FsmGameObject CutsceneBlindedEatMidgetNormal;
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("Store the result in a GameObject variable.")]
        public FsmGameObject CutsceneBlindedEatMidgetPoisoned;

        public override void Reset()
        {
            CutsceneEatMidgetNormal = null;
            CutsceneDoNotEatMidgetPoisoned = null;
            CutsceneBlindedEatMidgetNormal = null;
            CutsceneBlindedEatMidgetPoisoned = null;
        }

        public override void OnEnter()
        {
            mass.GameEnemyKinEater kinEater = base.Fsm.GameObject.GetComponent<mass.GameEnemyKinEater>();

            if (kinEater == null)
            {
                Finish();
                return;
            }

            // Each reference is assigned as is, so a null field on the component clears the
            // matching FSM variable.
            CutsceneEatMidgetNormal.Value = kinEater.CutsceneEatMidgetNormal;
            CutsceneDoNotEatMidgetPoisoned.Value = kinEater.CutsceneDoNotEatMidgetPoisoned;
            CutsceneBlindedEatMidgetNormal.Value = kinEater.CutsceneBlindedEatMidgetNormal;
            CutsceneBlindedEatMidgetPoisoned.Value = kinEater.CutsceneBlindedEatMidgetPoisoned;

            Finish();
        }
    }

    /// <summary>
    /// Sets the controller's move speed, sends FinishedEvent and finishes, all in the same frame.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("Ustawia aktualną maksymalną prędkość poruszania postaci. Przydatne aby np. zaczęła biec czy skradać się\n" +
        "NOTE: natychmiastowa akcja")]
    public class AiSetMoveSpeed : FsmStateAction
    {
        [Tooltip("Event: od razu wychodzi")]
        public FsmEvent FinishedEvent = null;

        [Tooltip("prędkość postaci jaką ma się teraz poruszać")]
        public FsmFloat Speed = null;

        private mass.AiController AiController;


        public override void Reset()
        {
            AiController = null;
        }

        private void StartFsm(FsmEvent _event)
        {
            if (_event != null)
            {
                base.Fsm.Event(_event);
            }
        }

        public override void OnEnter()
        {
            AiController = base.Fsm.GameObject.GetComponent<mass.AiController>();

            // FinishedEvent is sent whether or not an AiController exists; only the SetMoveSpeed
            // call depends on the controller.
            if (AiController != null)
            {
                AiController.SetMoveSpeed(Speed.Value);

                StartFsm(FinishedEvent);
            }
            else
            {
                StartFsm(FinishedEvent);
            }

            Finish();
        }
    }

    /// <summary>
    /// Base for actions that move one parameter toward an end value over blendTime seconds.
    /// Subclasses supply Init, IsValid and the three parameter hooks, while this base owns the
    /// timer, the progress value and the finishing.
    /// </summary>
    [Tooltip("Abstrakcyjna klasa do blendowania parametru")]
    public abstract class AiSetParameterBlend : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Czas blendowania, może być 0")]
        public FsmFloat blendTime;

        [RequiredField]
        [Tooltip("Typ Blendowania parametru")]
        [ObjectType(typeof(global::BrinoVel.Utils.MassBlendType))]
        public FsmEnum blend;

        [Tooltip("odpala się gdy zakończy się animacja blendowania")]
        public FsmEvent FinishEvent;

        /// <summary>
        /// Seconds elapsed since the blend started; OnEnter sets it to 0 before the start value is
        /// read.
        /// </summary>
        protected float timer;

        /// <summary>
        /// Returning true ends the action at once, with no start or end value applied.
        /// </summary>
        protected abstract bool Init();

        public override void Reset()
        {
            // Only blend is reset, to Linear; blendTime and FinishEvent keep their values.
            blend = global::BrinoVel.Utils.MassBlendType.Linear;
        }

        protected void StartFsm(FsmEvent _event)
        {
            if (_event != null)
            {
                base.Fsm.Event(_event);
            }
        }

        /// <summary>
        /// Every exit path of the blend goes through here, so FinishEvent, when set, is sent before
        /// Finish.
        /// </summary>
        protected void StartFinishEvent()
        {
            StartFsm(FinishEvent);

            Finish();
        }

        public override void OnEnter()
        {
            if (Init())
            {
                StartFinishEvent();
            }
            else
            {
                // A blendTime of zero or less jumps straight to the end value and finishes, so
                // OnUpdate never divides by that blendTime.
                if (blendTime.Value <= 0)
                {
                    SetParameterEndValue();
                    StartFinishEvent();
                }
                else
                {
                    timer = 0f;
                    // Captures the value to blend from; OnUpdate then advances the blend each
                    // frame until the timer reaches blendTime.
                    GetParameterStartValue();
                }
            }
        }

        public override void OnUpdate()
        {
            // Checked every frame before blending. If it turns false partway through, the action
            // finishes without writing any further value.
            if (IsValid() == false)
            {
                StartFinishEvent();
            }
            else
            {
                timer += Time.deltaTime;

                // Progress is not clamped. With blendTime 0.5 and a last frame that brings the
                // timer to 0.6, SetParameterBlendValue receives 1.2 as is.
                SetParameterBlendValue(timer / blendTime.Value, (global::BrinoVel.Utils.MassBlendType)blend.Value);

                // On normal completion SetParameterEndValue is not called, so the last blended
                // value stands.
                if (timer >= blendTime.Value)
                {
                    StartFinishEvent();
                }
            }
        }

        public abstract bool IsValid();

        /// <summary>
        /// Receives the raw progress and the blend type chosen in the inspector.
        /// </summary>
        public abstract void SetParameterBlendValue(float progress, global::BrinoVel.Utils.MassBlendType blend);

        /// <summary>
        /// Called once in OnEnter, only when a timed blend starts.
        /// </summary>
        public abstract void GetParameterStartValue();

        /// <summary>
        /// Called only from OnEnter, and only when blendTime is zero or less.
        /// </summary>
        public abstract void SetParameterEndValue();
    }
}
