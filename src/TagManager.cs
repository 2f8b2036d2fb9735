/*
 * Maps tag names to integer ids using a TagManager asset that is lazily loaded from Resources, and
 * converts tag ids to and from a negative buff parameter type range.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public class TagIdAttribute : PropertyAttribute
{

}

public class TagManager : ScriptableObject
{
    public const int INVALID_TAG_ID = 0;
    public const int BUFF_PARAMETER_TYPE_TAG_START = -10000;   

    public static int GetBuffParameterTypeFromTagId(int tagId)
    {
        // Counts down from -10000, so tag id 5 gives -10005, and GetTagIdFromBuffParameterType
        // turns -10005 back into 5.
        return BUFF_PARAMETER_TYPE_TAG_START - tagId;
    }
    public static int GetTagIdFromBuffParameterType(int parameterType)
    {
        return -parameterType + BUFF_PARAMETER_TYPE_TAG_START;
    }

    public static int GetId(string name)
    {
        TagManager manager = tagManager;
        if (manager == null)
        {
            return INVALID_TAG_ID;
        }

        // The first entry with a matching name wins; if nothing matches, or the asset is missing,
        // the result is INVALID_TAG_ID.
        TagConfig tagConfig = Array.Find(manager.tags, element => element.name == name);
        if (tagConfig != null)
        {
            return tagConfig.id;
        }

        return INVALID_TAG_ID;
    }

    [Serializable]
    public class TagConfig
    {
        public string name;
        public int id;
        public int category;
    }
    
    public const string RUNTIME_TAG_MANAGER_ASSET_PATH = "TagManager.asset";

    public static TagManager tagManager
    {
        get
        {
            if (tagManager_ == null)
            {
                // Resources.Load takes the path without its extension, so this loads "TagManager";
                // a failed load leaves the cache null, and the load is retried on the next access.
                tagManager_ = Resources.Load(System.IO.Path.ChangeExtension(RUNTIME_TAG_MANAGER_ASSET_PATH, null), typeof(TagManager)) as TagManager;
            }

            return tagManager_;
        }
    }

    public TagConfig[] tags = new TagConfig[0];

    public static TagManager tagManager_;
}
