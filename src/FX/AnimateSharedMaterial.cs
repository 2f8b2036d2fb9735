/*
 * Blends colour and float properties of shared materials by the Blend slider, between the values
 * they held when the component was enabled and the target values set per entry. OnEnable captures
 * those defaults and property IDs. LateUpdate pushes lerped values while blending. OnDisable drops
 * Blend to zero and runs one last pass to write the defaults back. Because the materials are
 * shared, every renderer using them sees the change.
 */
using System;
using UnityEngine;

namespace FX
{
  public class AnimateSharedMaterial : MonoBehaviour
  {
    [Range(0, 1f)] public float Blend = 0;
    private float lastBlend = 0;
    public AnimValues[] MaterialAnimations;
    public Material[] SharedMaterials;

    private const float Pi = 3.14f;
    private bool Initialized;

    private bool AnyActive;

    private void Init()
    {
      for (int I = 0; I < MaterialAnimations.Length; I++)
      {
        for (int J = 0; J < MaterialAnimations[I].ColorValues.Length; J++)
          MaterialAnimations[I].ColorValues[J].Init(SharedMaterials[MaterialAnimations[I].MaterialId]
            .GetColor(MaterialAnimations[I].ColorValues[J].Key));
        for (int J = 0; J < MaterialAnimations[I].FloatValues.Length; J++)
          MaterialAnimations[I].FloatValues[J]
            .Init(SharedMaterials[MaterialAnimations[I].MaterialId].GetFloat(MaterialAnimations[I].FloatValues[J]
              .Key));
      }

      Initialized = true;
    }

    private void Clean()
    {
    }

    private void OnEnable()
    {
      Init();
    }

    private void OnDisable()
    {
      Blend = 0;
      LateUpdate();
    }

    private void LateUpdate()
    {
      if (!Initialized) return;
      // Runs while Blend is above zero, and once more on the frame it returns to zero because
      // lastBlend still holds the old value. That pass writes the defaults back, and then updates
      // stop.
      if (Blend > 0 || lastBlend > 0)
      {
        for (var I = 0; I < MaterialAnimations.Length; I++)
          MaterialAnimations[I].Evaluate(SharedMaterials[MaterialAnimations[I].MaterialId], Blend);
        lastBlend = Blend;
      }
    }

    [Serializable]
    public class AnimValues
    {
      public int MaterialId;
      public ColorValue[] ColorValues;

      public FloatValue[] FloatValues;

      public void Evaluate(Material Mat, float Blend)
      {
        for (var I = 0; I < ColorValues.Length; I++) ColorValues[I].Set(Mat, Blend);
        for (var I = 0; I < FloatValues.Length; I++) FloatValues[I].Set(Mat, Blend);
      }
    }

    [Serializable]
    public class ColorValue
    {
      [HideInInspector] public Color Default;
      public string Key;
      private int Propertive;

      [ColorUsage(true, true)] public Color Value;

      public void Init(Color Default)
      {
        this.Default = Default;
        Propertive = Shader.PropertyToID(Key);
      }

      public void Set(Material mat, float Blend)
      {
        mat.SetColor(Propertive, Color.Lerp(Default, Value, Blend));
      }
    }

    [Serializable]
    public class FloatValue
    {
      [HideInInspector] public float Default;
      public string Key;
      private int Propertive;
      public float Value;

      public void Init(float Default)
      {
        this.Default = Default;
        Propertive = Shader.PropertyToID(Key);
      }

      public void Set(Material mat, float Blend)
      {
        // Blend 0 gives Default and 1 gives Value; with Default 0, Value 2 and Blend 0.25, the
        // float is 0.5.
        mat.SetFloat(Propertive, Mathf.Lerp(Default, Value, Blend));
      }
    }
  }
}
