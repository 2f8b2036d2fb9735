/*
 * Declares a field attribute, based on Unity's PropertyAttribute, that holds no data and may be
 * applied several times to one field.
 */
using System;

using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using UnityEngine.Assertions;
using Debug = UnityEngine.Debug;

namespace SolvaVo.AssetsManager
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class AssetAddressAttribute : PropertyAttribute
    {
        public AssetAddressAttribute()
        {
        }
    }
}
