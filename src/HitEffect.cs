/*
 * Holds a table of hit settings defined in an asset, looked up by a string key. Each setting names
 * effect and sound entries for slash, hit, guard and parry. Init builds a key-to-index dictionary
 * once per loaded instance. GetSetting calls Init before each lookup and returns a shared empty
 * setting for unknown keys. The static GetHitEffect_* helpers read one ID from the setting for a
 * key and report this asset's Priority through ref parameters. They leave both values untouched
 * when the config reference is missing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[CreateAssetMenu(menuName = "Gameplay/Config/Hit effect")]
public class HitEffect : ScriptableObject
{
    public HitSetting[] Effects;

    [Serializable]
    public class HitSetting
    {
        public string Key;
        public string RenameKey;
        public EffectID SlashFx;
        public EffectID HitFx;
        public EffectID GuardFx;
        public EffectID ParryFx;
        public EffectID SlashSfx;
        public EffectID HitSfx;
        public EffectID GuardSfx;
        public EffectID ParrySfx;

        public HitSetting()
        {
        }

        /// <summary>
        /// Copies Key and the eight effect fields. EffectID is a struct, so each field is copied by
        /// value.
        /// </summary>
        public HitSetting(HitSetting From)
        {
            Key = From.Key;
            SlashFx = From.SlashFx;
            HitFx = From.HitFx;
            GuardFx = From.GuardFx;
            ParryFx = From.ParryFx;

            SlashSfx = From.SlashSfx;
            HitSfx = From.HitSfx;
            GuardSfx = From.GuardSfx;
            ParrySfx = From.ParrySfx;
        }
    }

    /// <summary>
    /// Defaults to 128. Every GetHitEffect_* helper returns it to the caller alongside the ID.
    /// </summary>
    public int Priority = 128;
    public Dictionary<string, int> EffectsDictionary = new Dictionary<string, int>();

    /// <summary>
    /// NonSerialized keeps the flag out of the asset, so each loaded instance rebuilds its
    /// dictionary on first use.
    /// </summary>
    [NonSerialized]
    private bool Initialised = false;

    /// <summary>
    /// Shared fallback for unknown keys. Its EffectIDs are default values, so every ID read from it
    /// is 0.
    /// </summary>
    private static HitSetting Empty = new HitSetting();

    public void Init()
    {
        if(Initialised)
        {
            return;
        }

        EffectsDictionary.Clear();
        // Dictionary.Add throws on a duplicate or null Key, so keys in Effects must be unique and
        // set. If Add throws, Initialised stays false and the next call retries the build.
        for(int i = 0; i < Effects.Length; i++)
        {
            EffectsDictionary.Add(Effects[i].Key, i);
        }

        Initialised = true;
    }

    public HitSetting GetSetting(string key)
    {
        Init();

        // Example: with Effects holding keys A and B, GetSetting("B") returns Effects[1] and any
        // other key returns Empty.
        if(EffectsDictionary.ContainsKey(key))
        {
            return Effects[EffectsDictionary[key]];
        }

        return Empty;
    }

    [Serializable]
    public struct EffectID
    {
        public int ID;
        public string Name;
        /// <summary>
        /// Staging value that ApplyTemp copies into ID.
        /// </summary>
        public int TempValue;
        public bool Override;

        public EffectID(int ID, string Name)
        {
            this.ID = ID;
            this.Name = Name;
            this.TempValue = 0;
            this.Override = false;
        }

        public void ApplyTemp()
        {
            ID = TempValue;
        }
    }

    /// <summary>
    /// Uses Unity's object null check, so a missing or destroyed config leaves the caller's
    /// Priority and Value as they were. An unknown key still writes Priority and sets Value to 0
    /// from the empty setting.
    /// </summary>
    public static void GetHitEffect_SlashFX(HitEffect HitEffectConfig, string key, ref int Priority, ref int Value)
    {
        if(HitEffectConfig)
        {
            Value = HitEffectConfig.GetSetting(key).SlashFx.ID;
            Priority = HitEffectConfig.Priority;
        }
    }

    public static void GetHitEffect_HitFX(HitEffect HitEffectConfig, string key, ref int Priority, ref int Value)
    {
        if(HitEffectConfig)
        {
            Value = HitEffectConfig.GetSetting(key).HitFx.ID;
            Priority = HitEffectConfig.Priority;
        }
    }

    public static void GetHitEffect_GuardFX(HitEffect HitEffectConfig, string key, ref int Priority, ref int Value)
    {
        if(HitEffectConfig)
        {
            Value = HitEffectConfig.GetSetting(key).GuardFx.ID;
            Priority = HitEffectConfig.Priority;
        }
    }

    public static void GetHitEffect_ParryFX(HitEffect HitEffectConfig, string key, ref int Priority, ref int Value)
    {
        if(HitEffectConfig)
        {
            Value = HitEffectConfig.GetSetting(key).ParryFx.ID;
            Priority = HitEffectConfig.Priority;
        }
    }

    public static void GetHitEffect_SlashSFX(HitEffect HitEffectConfig, string key, ref int Priority, ref int Value)
    {
        if(HitEffectConfig)
        {
            Value = HitEffectConfig.GetSetting(key).SlashSfx.ID;
            Priority = HitEffectConfig.Priority;
        }
    }

    public static void GetHitEffect_HitSFX(HitEffect HitEffectConfig, string key, ref int Priority, ref int Value)
    {
        if(HitEffectConfig)
        {
            Value = HitEffectConfig.GetSetting(key).HitSfx.ID;
            Priority = HitEffectConfig.Priority;
        }
    }

    public static void GetHitEffect_GuardSFX(HitEffect HitEffectConfig, string key, ref int Priority, ref int Value)
    {
        if(HitEffectConfig)
        {
            Value = HitEffectConfig.GetSetting(key).GuardSfx.ID;
            Priority = HitEffectConfig.Priority;
        }
    }

    /// <summary>
    /// Same pattern as the other helpers, reading the ParrySfx entry.
    /// </summary>
    public static void GetHitEffect_ParrySFX(HitEffect HitEffectConfig, string key, ref int Priority, ref int Value)
    {
        if(HitEffectConfig)
        {
            Value = HitEffectConfig.GetSetting(key).ParrySfx.ID;
            Priority = HitEffectConfig.Priority;
        }
    }
}
