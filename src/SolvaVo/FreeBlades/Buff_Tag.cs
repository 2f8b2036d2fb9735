/*
 * Marks its holder with one tag. TagManager turns the tag id in int slot 0 into a bool parameter
 * type, and the buff registers itself for that type. ModifyBoolParameter then forces that
 * parameter to true and leaves every other parameter as it was.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class Buff_Tag : BuffRun
    {
        public const int ID = 162;

        public const int tagIntParameter = 0;

        public override int intArrayLength { get { return 1; } }

        /// <summary>
        /// Returning -1 skips the fixed registration; SetBoolCache picks the type from the stored
        /// tag instead.
        /// </summary>
        internal override int BoolParameterType()
        {
            return -1;
        }

        public override void SetBoolCache(BuffElementArray buffArray, BuffElement buff, int element)
        {
            buffArray.AddBoolParameterCache(TagManager.GetBuffParameterTypeFromTagId(buff.i[tagIntParameter]), element);
        }

        public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue)
        {
            if (parameterType == TagManager.GetBuffParameterTypeFromTagId(buff.i[tagIntParameter]))
            {
                return true;
            }
            else
            {
                return startValue;
            }
        }
    }
}
