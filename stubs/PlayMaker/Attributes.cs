// Stand-in for PlayMaker's action attributes (not the library): plain markers, plus a global Tooltip that settles the Unity/PlayMaker name clash.
using System;

namespace HutongGames.PlayMaker
{
    public enum ActionCategory { Debug, GameObject, Math, Transform, Variable }

    public enum UIHint { Variable, Layer }

    public sealed class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(string category) { }
        public ActionCategoryAttribute(ActionCategory category) { }
    }

    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text) { }
    }

    public sealed class RequiredFieldAttribute : Attribute { }

    public sealed class UIHintAttribute : Attribute
    {
        public UIHintAttribute(UIHint hint) { }
    }

    public sealed class ObjectTypeAttribute : Attribute
    {
        public ObjectTypeAttribute(Type objectType) { }
    }

    public sealed class HasFloatSliderAttribute : Attribute
    {
        public HasFloatSliderAttribute(float minValue, float maxValue) { }
    }

    public sealed class CompoundArrayAttribute : Attribute
    {
        public CompoundArrayAttribute(string name, string firstArrayName, string secondArrayName) { }
    }
}

// Found before the usings of a file, so [Tooltip] in a file importing both UnityEngine and HutongGames.PlayMaker binds here.
[AttributeUsage(AttributeTargets.All)]
public sealed class TooltipAttribute : Attribute
{
    public TooltipAttribute(string tooltip) { }
}
