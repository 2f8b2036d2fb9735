// Stand-in for PlayMaker's state machine (not the library): states with actions and transitions, events, and the action life cycle.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; internal set; }
        public FsmState State { get; internal set; }
        public GameObject Owner { get { return Fsm != null ? Fsm.GameObject : null; } }
        public bool Enabled { get; set; } = true;
        public bool Finished { get; internal set; }

        public virtual void Reset() { }
        public virtual void Awake() { }
        public virtual void OnPreprocess() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnFixedUpdate() { }
        public virtual void OnLateUpdate() { }
        public virtual void OnExit() { }
        public void Finish() { Finished = true; }
    }

    public class FsmState
    {
        internal readonly Dictionary<string, string> Transitions = new Dictionary<string, string>();

        internal FsmState(Fsm fsm, string name, FsmStateAction[] actions)
        {
            Fsm = fsm;
            Name = name;
            Actions = actions;
        }

        public Fsm Fsm { get; }
        public string Name { get; }
        public FsmStateAction[] Actions { get; }

        public FsmState AddTransition(string eventName, string toState)
        {
            Transitions[eventName] = toState;
            return this;
        }
    }

    public class Fsm
    {
        readonly List<FsmState> states = new List<FsmState>();
        FsmState next;
        int entered;
        bool busy, initialized, finishedSent;

        public string Name { get; set; }
        public MonoBehaviour Owner { get; set; }
        public GameObject GameObject { get { return Owner != null ? Owner.gameObject : null; } }
        public FsmVariables Variables { get; } = new FsmVariables();
        public string StartState { get; set; }
        public FsmState ActiveState { get; private set; }
        public string ActiveStateName { get { return ActiveState != null ? ActiveState.Name : ""; } }
        public bool HandleFixedUpdate { get; set; }
        public bool HandleLateUpdate { get; set; }

        public FsmState AddState(string name, params FsmStateAction[] actions)
        {
            var state = new FsmState(this, name, actions);
            foreach (var action in actions)
            {
                action.Fsm = this;
                action.State = state;
            }
            states.Add(state);
            if (StartState == null)
            {
                StartState = name;
            }
            return state;
        }

        public FsmState GetState(string name) { return states.Find(s => s.Name == name); }

        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null)
            {
                return null;
            }
            return ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner ? GameObject : ownerDefault.GameObject.Value;
        }

        public void Start()
        {
            if (ActiveState == null)
            {
                SetState(StartState);
            }
        }

        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent != null)
            {
                Event(fsmEvent.Name);
            }
        }

        public void Event(string eventName)
        {
            string toState;
            if (ActiveState == null || eventName == null)
            {
                return;
            }
            // Only the active state's own transitions are looked up; PlayMaker also checks the
            // FSM's global transitions, which this stub does not have.
            if (ActiveState.Transitions.TryGetValue(eventName, out toState))
            {
                SetState(toState);
            }
        }

        // Inside an action's callback the switch waits until the callback returns.
        public void SetState(string stateName)
        {
            next = GetState(stateName) ?? next;
            if (busy || next == null)
            {
                return;
            }
            Initialize();
            busy = true;
            for (int count = 0; next != null; count++)
            {
                if (count == 1000)
                {
                    Debug.LogError("PlayMaker: loop of more than 1000 transitions in " + Name + ", state " + next.Name);
                    next = null;
                    break;
                }
                var target = next;
                Exit();
                ActiveState = target;
                next = null;
                finishedSent = false;
                foreach (var action in ActiveState.Actions)
                {
                    action.Finished = !action.Enabled;
                }
                for (entered = 0; entered < ActiveState.Actions.Length && next == null; entered++)
                {
                    if (ActiveState.Actions[entered].Enabled)
                    {
                        ActiveState.Actions[entered].OnEnter();
                    }
                }
                if (next == null)
                {
                    CheckFinished();
                }
            }
            busy = false;
        }

        public void Update() { Tick(a => a.OnUpdate()); }

        public void FixedUpdate()
        {
            if (HandleFixedUpdate)
            {
                Tick(a => a.OnFixedUpdate());
            }
        }

        public void LateUpdate()
        {
            if (HandleLateUpdate)
            {
                Tick(a => a.OnLateUpdate());
            }
        }

        void Tick(Action<FsmStateAction> step)
        {
            if (ActiveState == null || busy)
            {
                return;
            }
            busy = true;
            foreach (var action in ActiveState.Actions)
            {
                if (!action.Finished)
                {
                    step(action);
                }
                if (next != null)
                {
                    break;
                }
            }
            busy = false;
            if (next == null)
            {
                CheckFinished();
            }
            if (next != null)
            {
                SetState(next.Name);
            }
        }

        void CheckFinished()
        {
            if (!finishedSent && Array.TrueForAll(ActiveState.Actions, a => a.Finished))
            {
                finishedSent = true;
                Event(FsmEvent.Finished);
            }
        }

        void Exit()
        {
            for (int i = 0; ActiveState != null && i < entered; i++)
            {
                if (ActiveState.Actions[i].Enabled)
                {
                    ActiveState.Actions[i].OnExit();
                }
            }
        }

        // Does what loading a saved graph does: fills the variable fields left empty and links named ones to the FSM's variables.
        void Initialize()
        {
            if (initialized)
            {
                return;
            }
            initialized = true;
            foreach (var state in states)
            {
                foreach (var action in state.Actions)
                {
                    foreach (var field in action.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    {
                        var items = field.GetValue(action) as NamedVariable[];
                        if (items != null)
                        {
                            for (int i = 0; i < items.Length; i++)
                            {
                                items[i] = (NamedVariable)Resolve(items[i], field.FieldType.GetElementType());
                            }
                        }
                        else if (field.FieldType.Namespace == typeof(Fsm).Namespace && field.FieldType != typeof(FsmEvent) && field.FieldType.IsClass && !field.FieldType.IsAbstract)
                        {
                            field.SetValue(action, Resolve(field.GetValue(action), field.FieldType));
                        }
                    }
                    action.OnPreprocess();
                    action.Awake();
                }
            }
        }

        // What Instantiate does to a saved graph: the same states and transitions over copies of the
        // actions and variables, with objects of the copied tree mapped to their copies.
        internal Fsm CopyFor(MonoBehaviour owner, Func<object, object> map)
        {
            var copy = new Fsm { Name = Name, Owner = owner, StartState = StartState, HandleFixedUpdate = HandleFixedUpdate, HandleLateUpdate = HandleLateUpdate };
            Variables.CopyTo(copy.Variables, v => CopyVariable(v, map));
            foreach (var state in states)
            {
                var actions = Array.ConvertAll(state.Actions, a => CopyAction(a, map));
                var added = copy.AddState(state.Name, actions);
                foreach (var pair in state.Transitions)
                {
                    added.Transitions[pair.Key] = pair.Value;
                }
            }
            return copy;
        }

        static readonly MethodInfo s_clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static FsmStateAction CopyAction(FsmStateAction action, Func<object, object> map)
        {
            var copy = (FsmStateAction)s_clone.Invoke(action, null);
            for (var t = action.GetType(); t != typeof(FsmStateAction); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(action);
                    if (value is NamedVariable[] items)
                    {
                        field.SetValue(copy, Array.ConvertAll(items, v => CopyVariable(v, map)));
                    }
                    else if (value is NamedVariable variable)
                    {
                        field.SetValue(copy, CopyVariable(variable, map));
                    }
                    else if (value is FsmOwnerDefault ownerDefault)
                    {
                        field.SetValue(copy, new FsmOwnerDefault { OwnerOption = ownerDefault.OwnerOption, GameObject = (FsmGameObject)CopyVariable(ownerDefault.GameObject, map) });
                    }
                    else if (value is UnityEngine.Object)
                    {
                        field.SetValue(copy, map(value));
                    }
                }
            }
            return copy;
        }

        static NamedVariable CopyVariable(NamedVariable variable, Func<object, object> map)
        {
            if (variable == null)
            {
                return null;
            }
            var copy = (NamedVariable)s_clone.Invoke(variable, null);
            var value = copy.GetType().GetProperty("Value");
            if (value != null && typeof(UnityEngine.Object).IsAssignableFrom(value.PropertyType))
            {
                value.SetValue(copy, map(value.GetValue(copy)));
            }
            return copy;
        }

        object Resolve(object value, Type type)
        {
            var variable = value as NamedVariable;
            if (value == null)
            {
                return Activator.CreateInstance(type);
            }
            if (variable == null || variable.IsNone || !variable.UseVariable)
            {
                return value;
            }
            var named = Variables.FindVariable(variable.Name) ?? FsmVariables.GlobalVariables.FindVariable(variable.Name);
            return type.IsInstanceOfType(named) ? named : value;
        }
    }

    public static class FsmLog
    {
        public static bool EnableDebugFlow { get; set; }
        public static bool MirrorDebugLog { get; set; }
        public static bool LoggingEnabled { get; set; }
    }

    public static class ActionHelpers
    {
        public static int LayerArrayToLayerMask(FsmInt[] layers, bool invert)
        {
            int mask = 0;
            foreach (var layer in layers)
            {
                mask |= 1 << layer.Value;
            }
            return invert ? ~mask : mask;
        }
    }
}
