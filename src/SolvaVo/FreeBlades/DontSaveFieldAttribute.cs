using System;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Marks a field that the save system skips.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class DontSaveFieldAttribute : Attribute
    {
    }
}
