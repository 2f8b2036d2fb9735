/*
 * Two field attributes that may be applied more than once to a field, one holding an integer
 * category, and AttackTagManager's two category constants.
 */
using System;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class AttackTagIdAttribute : PropertyAttribute
    {
        public int category;

        public AttackTagIdAttribute(int category)
        {
            this.category = category;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class AllGameObjectsIdAttribute : PropertyAttribute { }

    public class AttackTagManager
    {
        public const int ATTACK_TAG_CATEGORY = 1;
        public const int STANDARD_TAG_CATEGORY = 2;
    }
}
