// najmniejsza JSON library
// http://forum.unity3d.com/threads/141701-Mini-JSON
// JSON.Set() zmienione, ponieważ List<JSON> nie jest List<Obiekt>

using System;
using System.Collections.Generic;
using UnityEngine;

using BrinoVel.Utils;

namespace MassUtilsCollection.MiniJSON
{
    // mogę dołączyć do dowolnego obiektu, korzystanie:
    // 1 - Tworzysz obiekt JSON (nie serializowałeś jeszcze obiektu, nie wiesz jakie ma atrybuty)
    // 2 - jeśli serializedData nie jest puste ustawiasz wejściowe dane JSON.serialized = serializedData;
    // 3 - gdy chcesz serializować swoje wartości ustawiasz atrybuty json.Set(key2, parentTransform.name);
    // 4 - na koniec zapisujesz string = json.serialized;

    // 1 - Tworzysz obiekt JSON (nie serializowałeś jeszcze obiektu, nie wiesz jakie ma atrybuty)
    // 2 - jeśli serializedData nie jest puste ustawiasz wejściowe dane JSON.serialized = serializedData;
    // 3 - gdy chcesz deserialize odbierasz wartości bool result = json.Get<bool>(key1); string = json.Get<string>(key2);
    public class JSON
    {
        /// <summary>
        /// Backing store shared by Set, Get and serialized. Set puts primitives in as they are,
        /// nested JSON objects as their own dictionaries, and lists and Unity structs as
        /// List&lt;object&gt;.
        /// </summary>
        private Dictionary<string, object> dictionary;

        public static void Log(string text)
        {

        }

        // Constructor
        public JSON()
        {
            // Starts empty so Set and Get have a store to use before any text is assigned to
            // serialized.
            dictionary = new Dictionary<string, object>();
        }

        // Obiekt JSON zamienionny na string lub od zera na string
        public string serialized
        {
            get
            {
                // Built from the current dictionary on every read, so the text reflects all Set
                // calls made so far.
                return Json.Serialize(dictionary);
            }

            set
            {
                // Null or empty text leaves the current contents unchanged rather than clearing
                // them.
                if (string.IsNullOrEmpty(value))
                {
                    Log("JSON set ERROR 1");
                    return;
                }

                // Only a top-level JSON object is kept; the cast yields null for any other parse
                // result. Either way, the previous content is replaced.
                dictionary = Json.Deserialize(value) as Dictionary<string, object>;
                if (dictionary == null)
                {
                    Log("JSON set ERROR 2 value: " + value);
                    // Falls back to an empty store so later Set and Get calls still have a
                    // dictionary to work on.
                    dictionary = new Dictionary<string, object>();
                }
            }
        }

        // Setter
        public bool Set<T>(string key, T value)
        {
            // Only a null or empty key makes Set return false; an unsupported type is logged, yet
            // Set still returns true with nothing stored.
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }
            // Dispatch uses the compile-time type argument, not the runtime type of value, so
            // Set<object>(key, 5) reaches the unsupported branch; double is not one of the
            // accepted types.
            Type type = typeof(T);


            // -- Basic types
            if (type == typeof(int))
            {
                dictionary[key] = value;
            }
            else if (type == typeof(long))
            {
                dictionary[key] = value;
            }
            else if (type == typeof(float))
            {
                dictionary[key] = value;
            }
            else if (type == typeof(bool))
            {
                dictionary[key] = value;
            }
            else if (type == typeof(string))
            {
                // A null string is stored as null, which Get later treats the same as a missing
                // key.
                dictionary[key] = value;
            }

            // -- Classes
            else if (type == typeof(JSON))
            {

                // serialized JSON class
                JSON itemJson = value as JSON;
                // Stores the nested object's dictionary itself, not a copy, so later Set calls on
                // that JSON also change what this one serializes. A null value stores nothing.
                if (itemJson != null) dictionary[key] = itemJson.dictionary;
            }
            else if (type == typeof(List<JSON>))
            {
                // serialized JSONs list
                List<JSON> itemArray = value as List<JSON>;
                if (itemArray != null)
                {
                    // Each element must be non-null because its dictionary is read directly; the
                    // dictionaries are added by reference, in list order.
                    List<object> listJsons = new List<object>(itemArray.Count);
                    foreach (JSON item in itemArray)
                    {
                        JSON jsonItem = item as JSON;
                        listJsons.Add(jsonItem.dictionary);

                    }
                    dictionary[key] = listJsons;
                }
            }

            // -- Unity classes 
            else if (type == typeof(Vector3))
            {
                Vector3 val = (Vector3)((object)value);
                // A Vector3 becomes the three-element list [x, y, z]; Get expects exactly this
                // count and order.
                List<object> listObject = new List<object>(3);
                listObject.Add(val.x);
                listObject.Add(val.y);
                listObject.Add(val.z);
                dictionary[key] = listObject;
            }
            else if (type == typeof(Color))
            {
                Color val = (Color)((object)value);
                // Stored as [r, g, b, a], the order Get reads back.
                List<object> listObject = new List<object>(4);
                listObject.Add(val.r);
                listObject.Add(val.g);
                listObject.Add(val.b);
                listObject.Add(val.a);
                dictionary[key] = listObject;
            }
            else if (type == typeof(Quaternion))
            {
                Quaternion val = ((Quaternion)((object)value));
                // Stored as [x, y, z, w], with w last, the order Get reads back.
                List<object> listObject = new List<object>(4);
                listObject.Add(val.x);
                listObject.Add(val.y);
                listObject.Add(val.z);
                listObject.Add(val.w);
                dictionary[key] = listObject;
            }
            else
            {
                Log("JSON Set ERROR. Not supported type " + typeof(T) + " for key " + key);
            }


            return true;
        }

        public T Get<T>(string key)
        {
            object dicObject = null;
            // A null key makes TryGetValue throw ArgumentNullException; a missing key or a stored
            // null both end in default(T) below.
            dictionary.TryGetValue(key, out dicObject);

            if (dicObject == null)
            {
                Log("JSON Get ERROR. Null for key " + key);
                return default(T);
            }

            Type type = typeof(T);

            // -- Basic types
            if (type == typeof(int))
            {
                // Convert rounds to the nearest value instead of truncating, so a stored 2.7 comes
                // back as 3; a string that does not parse throws.
                return (T)((object)Convert.ToInt32(dicObject));
            }
            else if (type == typeof(long))
            {
                return (T)((object)Convert.ToInt64(dicObject));
            }
            else if (type == typeof(float))
            {
                return (T)((object)Convert.ToSingle(dicObject));
            }
            else if (type == typeof(bool))
            {
                // Numbers convert to true when nonzero. Strings must read "true" or "false" in any
                // case, or a FormatException is thrown.
                return (T)((object)Convert.ToBoolean(dicObject));
            }
            else if (type == typeof(string))
            {
                return (T)((object)Convert.ToString(dicObject));
            }

            // -- Classes
            else if (type == typeof(JSON))
            {
                // Wraps the stored dictionary without copying it, so edits through the returned
                // JSON also change this object. Data that is not a dictionary gives an empty JSON
                // rather than null.
                JSON json = new JSON();
                if (dicObject is Dictionary<string, object>)
                {
                    json.dictionary = (Dictionary<string, object>)dicObject;
                }
                else {
                    Log("JSON Get ERROR. Wrong data for type " + typeof(T) + " for key " + key);
                }
                return (T)((object)json);
            }
            else if (type == typeof(List<JSON>))
            {
                if (dicObject is List<object>)
                {
                    List<object> listObjects = (List<object>)dicObject;
                    List<JSON> listJson = new List<JSON>(listObjects.Count);
                    foreach (object item in listObjects)
                    {
                        JSON json = new JSON();
                        // Elements that are not dictionaries become empty JSON objects, so the
                        // result keeps the stored list's length and order.
                        if (item is Dictionary<string, object>)
                        {
                            json.dictionary = (Dictionary<string, object>)item;
                        }
                        listJson.Add(json);
                    }
                    return (T)((object)listJson);

                }
                else {
                    // When the stored value is not a list, execution falls through to the final
                    // return, which gives null.
                    Log("JSON Get ERROR. Wrong data for type " + typeof(T) + " for key " + key);
                }
            }

            // -- Unity classes 
            else if (type == typeof(Vector3))
            {
                // Starts at zero, so data of the wrong shape, such as a two-element list, comes
                // back as Vector3.zero.
                Vector3 vect = new Vector3();
                if (dicObject is List<object>)
                {
                    List<object> listObject = (List<object>)dicObject;
                    if (listObject.Count == 3)
                    {
                        vect.x = Convert.ToSingle(listObject[0]);
                        vect.y = Convert.ToSingle(listObject[1]);
                        vect.z = Convert.ToSingle(listObject[2]);
                    }
                    else
                    {
                        Log("JSON Get ERROR. 2 Wrong data for  type " + typeof(T) + " for key " + key);
                    }
                }
                else {
                    Log("JSON Get ERROR. 3 Wrong data for  type " + typeof(T) + " for key " + key);
                }
                return (T)((object)vect);
            }
            else if (type == typeof(Color))
            {
                // Data of the wrong shape gives a colour with all four channels 0, which is fully
                // transparent black.
                Color color = new Color();
                if (dicObject is List<object>)
                {
                    List<object> listObject = ((List<object>)dicObject);
                    if (listObject.Count == 4)
                    {
                        color.r = Convert.ToSingle(listObject[0]);
                        color.g = Convert.ToSingle(listObject[1]);
                        color.b = Convert.ToSingle(listObject[2]);
                        color.a = Convert.ToSingle(listObject[3]);
                    }
                    else
                    {
                        Log("JSON Get ERROR. 2 Wrong data for  type " + typeof(T) + " for key " + key);
                    }
                }
                else {
                    Log("JSON Get ERROR. 3 Wrong data for  type " + typeof(T) + " for key " + key);
                }
                return (T)((object)color);
            }
            else if (type == typeof(Quaternion))
            {
                // The default here is (0, 0, 0, 0), not Quaternion.identity, and malformed data
                // returns it unchanged.
                Quaternion quaternion = new Quaternion();
                if (dicObject is List<object>)
                {
                    List<object> listObject = (List<object>)dicObject;
                    if (listObject.Count == 4)
                    {
                        quaternion.x = Convert.ToSingle(listObject[0]);
                        quaternion.y = Convert.ToSingle(listObject[1]);
                        quaternion.z = Convert.ToSingle(listObject[2]);
                        quaternion.w = Convert.ToSingle(listObject[3]);
                    }
                    else
                    {
                        Log("JSON Get ERROR. 2 Wrong data for  type " + typeof(T) + " for key " + key);
                    }
                }
                else {
                    Log("JSON Get ERROR. 3 Wrong data for  type " + typeof(T) + " for key " + key);
                }
                return (T)((object)quaternion);
            }
            else
            {
                Log("JSON Get ERROR. Not supported type " + typeof(T) + " for key " + key);
            }

            // Reached for unsupported types and for List<JSON> when the stored data is not a list.
            return default(T);
        }

        public override string ToString()
        {
            // Gives the same text as reading serialized, rebuilt on each call.
            return serialized;
        }
    }
}
