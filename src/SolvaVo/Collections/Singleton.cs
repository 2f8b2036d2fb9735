/*
 * Gives each MonoBehaviour subclass T one shared instance, held in a static field that is separate
 * for each closed generic type. Singleton<T> finds or creates its object on first access and keeps
 * a created object across scene loads. SingletonDestroyable<T> only finds an existing object or
 * lets one register itself, and it forgets that object when it is destroyed.
 */
using UnityEngine;

namespace SolvaVo.Collections
{
    public class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        // static instances are not inherited among derived classes
        protected  static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    T[] objects = FindObjectsOfType(typeof(T)) as T[];

                    if (objects.Length > 0)
                    {
                        if (objects.Length == 1)
                        {
                            instance = objects[0];
                            // A single found object is renamed after T and hidden from the
                            // Hierarchy, but unlike a created one it is not passed to
                            // DontDestroyOnLoad.
                            instance.gameObject.name = typeof(T).Name;
                            instance.gameObject.hideFlags = HideFlags.HideInHierarchy;
                            return instance;
                        }
                        else
                        {
                            // With more than one object of T found, all of them are destroyed and
                            // control falls through to create a fresh object below.
                            foreach (T obj in objects) 
                            {
                                Destroy(obj.gameObject);
                            }
                        }
                    }
                    
                    GameObject instanceGO = new GameObject(typeof(T).Name, typeof(T));
                    instance = instanceGO.GetComponent<T>();
                    instanceGO.hideFlags = HideFlags.HideInHierarchy;
                    DontDestroyOnLoad(instanceGO);
                }
                return instance;
            }
            set
            {
                instance = value;
            }
        }

        /// <summary>
        /// Reads the cached field only, never searching for or creating an object, so it can return
        /// null.
        /// </summary>
        public static T InstanceOnDisable
        {
            get
            {
                return instance;
            }
        }
    }

    public class SingletonDestroyable<T> : MonoBehaviour where T : SingletonDestroyable<T>
    {
        // static instances are not inherited among derived classes
        protected static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    T[] objects = FindObjectsOfType(typeof(T)) as T[];

                    if (objects.Length > 0)
                    {
                        // Takes the first match when several exist and never creates one; with
                        // none found the result stays null.
                        instance = objects[0];                        
                        return instance;
                    }
                }

                return instance;
            }
            set
            {
                instance = value;
            }
        }

        public static T InstanceOnDisable
        {
            get
            {
                return instance;
            }
        }

        public virtual void Awake()
        {
            // Only the first object to wake registers itself; later ones leave the field
            // unchanged.
            if (instance == null)
            {
                instance = this as T;
            }
        }

        public virtual void OnDestroy()
        {
            // Clears the field only when the destroyed object is the registered one, so destroying
            // a duplicate leaves it in place.
            if (this == instance)
            {
                instance = default(T);
            }
        }
    }
}
