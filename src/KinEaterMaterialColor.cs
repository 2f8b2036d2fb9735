/*
 * Drives four blend properties of one material (color, monochromatic, multiply and add) through
 * cached shader property IDs. Every SetMaterial overload reduces its input to one color and three
 * floats and ends in the four-argument version. That version writes each property through SetColor
 * or SetFloat, which read the current value first and write only when it differs. The overloads
 * taking parameter sets combine start and end values with the Blend extension, by progress and
 * blend type.
 */
using BrinoVel.Utils;
using System;
using UnityEngine;


/// <summary>
/// Class serving as a shortcut of KinEater material
/// </summary>
public class KinEaterMaterialColor : MonoBehaviour
{
    public Material material;

    [Serializable]
    public class KinEaterShaderParameters
    {
        public Color blendColor;
        public float blendMonochromatic;
        public float blendMultiply;
        public float blendAddition;
    }

    /// <summary>
    /// Compares channel by channel with exact float equality, so any difference, however small,
    /// causes a write.
    /// </summary>
    public void SetColor(int nameID, Color color)
    {
        Color matColor = material.GetColor(nameID);
        if ((matColor.r != color.r) ||
            (matColor.g != color.g) ||
            (matColor.b != color.b) ||
            (matColor.a != color.a)
            )
        {
            material.SetColor(nameID, color);
        }
    }

    public void SetFloat(int nameID, float value)
    {
        if (material.GetFloat(nameID) != value)
        {
            material.SetFloat(nameID, value);
        }
    }

    /// <summary>
    /// Property IDs are looked up once, when the class is initialised, so the setters avoid string
    /// lookups.
    /// </summary>
    public static readonly int _BlendColor = Shader.PropertyToID("_BlendColor");
    public static readonly int _BlendMonochromatic = Shader.PropertyToID("_BlendMonochromatic");
    public static readonly int _BlendMultiply = Shader.PropertyToID("_BlendMultiply");
    public static readonly int _BlendAdd = Shader.PropertyToID("_BlendAdd");

    public void SetMaterial(KinEaterShaderParameters parametersStart, KinEaterShaderParameters parametersEnd, float progress, MassBlendType blend)
    {
        SetMaterial(
            parametersStart.blendColor.Blend(parametersEnd.blendColor, progress, blend),
            parametersStart.blendMonochromatic.Blend(parametersEnd.blendMonochromatic, progress, blend),
            parametersStart.blendMultiply.Blend(parametersEnd.blendMultiply, progress, blend),
            parametersStart.blendAddition.Blend(parametersEnd.blendAddition, progress, blend)
            );
    }

    public void SetMaterial(KinEaterShaderParameters parametersStart, KinEaterShaderParameters parametersEnd1, float progress1, KinEaterShaderParameters parametersEnd2, float progress2, MassBlendType blend)
    {
        // Each end is blended from the start by its own progress, and the two results are averaged
        // with weights proportional to those progresses. For example, progress1 0.3 and progress2
        // 0.1 give s 0.4, m1 0.75 and m2 0.25. When both are 0, the weights fall back to 0.5 each
        // instead of dividing by zero.
        float s = progress1 + progress2;
        float m1 = s != 0f ? progress1 / s : 0.5f;
        float m2 = s != 0f ? progress2 / s : 0.5f;

        SetMaterial(
            parametersStart.blendColor.Blend(parametersEnd1.blendColor, progress1, blend) * m1 + parametersStart.blendColor.Blend(parametersEnd2.blendColor, progress2, blend) * m2,
            parametersStart.blendMonochromatic.Blend(parametersEnd1.blendMonochromatic, progress1, blend) * m1 + parametersStart.blendMonochromatic.Blend(parametersEnd2.blendMonochromatic, progress2, blend) * m2,

            parametersStart.blendMultiply.Blend(parametersEnd1.blendMultiply, progress1, blend) * m1 + parametersStart.blendMultiply.Blend(parametersEnd2.blendMultiply, progress2, blend) * m2,
            parametersStart.blendAddition.Blend(parametersEnd1.blendAddition, progress1, blend) * m1 + parametersStart.blendAddition.Blend(parametersEnd2.blendAddition, progress2, blend) * m2
            );
    }

    public void SetMaterial(KinEaterShaderParameters parameters)
    {
        SetMaterial(parameters.blendColor, parameters.blendMonochromatic, parameters.blendMultiply, parameters.blendAddition);
    }

    public void SetMaterial(Color blendColor, float blendMonochromatic, float blendMultiply, float blendAddition)
    {
        SetColor(_BlendColor, blendColor);
        SetFloat(_BlendMonochromatic, blendMonochromatic);
        SetFloat(_BlendMultiply, blendMultiply);
        SetFloat(_BlendAdd, blendAddition);
    }
}
