// Stand-in for Unity's inspector and scripting attributes (not the engine): skeleton, filled in by the core stand-in.
using System;

namespace UnityEngine
{
    public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public sealed class SerializeField : Attribute { }
}
