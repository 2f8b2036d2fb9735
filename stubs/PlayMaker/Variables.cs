// Stand-in for PlayMaker's variables and events (not the library): named values that actions read and write, and the FSM's variable table.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class NamedVariable
    {
        protected NamedVariable() { }
        protected NamedVariable(string name) { Name = name; UseVariable = true; }
        public string Name { get; set; }
        public bool UseVariable { get; set; }
        public bool IsNone { get { return UseVariable && string.IsNullOrEmpty(Name); } }
    }

    public abstract class NamedVariable<T> : NamedVariable
    {
        protected NamedVariable() { }
        protected NamedVariable(string name) : base(name) { }
        public T Value { get; set; }
    }

    public sealed class FsmFloat : NamedVariable<float>
    {
        public FsmFloat() { }
        public FsmFloat(string name) : base(name) { }
        public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
    }

    public sealed class FsmInt : NamedVariable<int>
    {
        public FsmInt() { }
        public FsmInt(string name) : base(name) { }
        public static implicit operator FsmInt(int value) { return new FsmInt { Value = value }; }
    }

    public sealed class FsmBool : NamedVariable<bool>
    {
        public FsmBool() { }
        public FsmBool(string name) : base(name) { }
        public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
    }

    public sealed class FsmString : NamedVariable<string>
    {
        public FsmString() { Value = ""; }
        public FsmString(string name) : base(name) { Value = ""; }
        public static implicit operator FsmString(string value) { return new FsmString { Value = value }; }
    }

    public sealed class FsmGameObject : NamedVariable<GameObject>
    {
        public FsmGameObject() { }
        public FsmGameObject(string name) : base(name) { }
        public static implicit operator FsmGameObject(GameObject value) { return new FsmGameObject { Value = value }; }
    }

    public sealed class FsmVector2 : NamedVariable<Vector2>
    {
        public FsmVector2() { }
        public FsmVector2(string name) : base(name) { }
        public static implicit operator FsmVector2(Vector2 value) { return new FsmVector2 { Value = value }; }
    }

    public sealed class FsmVector3 : NamedVariable<Vector3>
    {
        public FsmVector3() { }
        public FsmVector3(string name) : base(name) { }
        public static implicit operator FsmVector3(Vector3 value) { return new FsmVector3 { Value = value }; }
    }

    public sealed class FsmColor : NamedVariable<Color>
    {
        public FsmColor() { }
        public FsmColor(string name) : base(name) { }
        public static implicit operator FsmColor(Color value) { return new FsmColor { Value = value }; }
    }

    public sealed class FsmObject : NamedVariable<UnityEngine.Object>
    {
        public FsmObject() { }
        public FsmObject(string name) : base(name) { }
    }

    public sealed class FsmEnum : NamedVariable<Enum>
    {
        public FsmEnum() { }
        public FsmEnum(string name) : base(name) { }
        public object RawValue { get { return Value; } }
        public static implicit operator FsmEnum(Enum value) { return new FsmEnum { Value = value }; }
    }

    public sealed class FsmAnimationCurve
    {
        public AnimationCurve curve = new AnimationCurve();
    }

    public enum OwnerDefaultOption { UseOwner, SpecifyGameObject }

    public sealed class FsmOwnerDefault
    {
        public OwnerDefaultOption OwnerOption { get; set; }
        public FsmGameObject GameObject { get; set; } = new FsmGameObject();
    }

    public sealed class FsmEvent
    {
        static readonly Dictionary<string, FsmEvent> events = new Dictionary<string, FsmEvent>();

        FsmEvent(string name) { Name = name; }
        public string Name { get; }
        public static FsmEvent Finished { get; } = GetFsmEvent("FINISHED");

        public static FsmEvent GetFsmEvent(string name)
        {
            FsmEvent fsmEvent;
            if (!events.TryGetValue(name, out fsmEvent))
            {
                events[name] = fsmEvent = new FsmEvent(name);
            }
            return fsmEvent;
        }

        public static bool IsNullOrEmpty(FsmEvent fsmEvent) { return fsmEvent == null || string.IsNullOrEmpty(fsmEvent.Name); }
    }

    /// <summary>
    /// Has no fields in this stub, unlike PlayMaker's, which says which FSMs or game objects a sent
    /// event goes to.
    /// </summary>
    public sealed class FsmEventTarget { }

    public class FsmVariables
    {
        readonly List<NamedVariable> variables = new List<NamedVariable>();

        /// <summary>
        /// Here this is one empty table made in this process, unlike PlayMaker, which reads the
        /// global variables from its globals asset.
        /// </summary>
        public static FsmVariables GlobalVariables { get; } = new FsmVariables();

        public T AddVariable<T>(T variable) where T : NamedVariable
        {
            variables.Add(variable);
            return variable;
        }

        internal void CopyTo(FsmVariables copy, Func<NamedVariable, NamedVariable> copyVariable)
        {
            copy.variables.AddRange(variables.ConvertAll(v => copyVariable(v)));
        }

        public NamedVariable FindVariable(string name) { return variables.Find(v => v.Name == name); }
        public FsmInt GetFsmInt(string name) { return FindVariable(name) as FsmInt; }
        public FsmBool GetFsmBool(string name) { return FindVariable(name) as FsmBool; }
        public FsmString GetFsmString(string name) { return FindVariable(name) as FsmString; }
    }
}
