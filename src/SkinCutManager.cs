/*
 * Pools inactive instances of cut prefabs and hands them out by name. Generate builds a static
 * name lookup and, for each entry, instantiates MaxCount copies under this object, rebinding any
 * Animator that is not yet initialized before deactivating the copy. PlayAvaiableSkinCut looks up
 * the entry, takes an inactive copy, reactivates that copy's Skins objects and the copy itself,
 * and returns it. The lookup is static and shared, so calls made before Generate, or while Current
 * is null, return null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkinCutManager : MonoBehaviour
{
    public static SkinCutManager Current;
    public SkinCutSceleton[] SkinCuts;

    /// <summary>
    /// Keys are the Name fields; Dictionary.Add throws on a duplicate key, so each entry in
    /// SkinCuts needs a distinct Name.
    /// </summary>
    private static Dictionary<string, SkinCutSceleton> SkinCutsDictionary;

    [Serializable]
    public class SkinCutSceleton
    {
        public string Name;
        public GameObject Prefab;
        public HashSet<SkinCut> Generated;
        public int MaxCount = 0;

        /// <summary>
        /// Returns the first inactive copy found; HashSet order is unspecified, so which free copy
        /// comes back is not fixed, and null means every copy is in use or the pool size is zero.
        /// </summary>
        public SkinCut GetAvaiable()
        {
            if (MaxCount <= 0)
                return null;

            foreach (var skinCut in Generated)
            {
                if (skinCut.go.activeSelf == false)
                    return skinCut;
            }

            return null;
        }
    }

    public void Generate()
    {
        SkinCutsDictionary = new Dictionary<string, SkinCutSceleton>();

        for (var i = 0; i < SkinCuts.Length; i++)
        {
            SkinCutsDictionary.Add(SkinCuts[i].Name, SkinCuts[i]);
            SkinCuts[i].Generated = new HashSet<SkinCut>();

            for (var j = 0; j < SkinCuts[i].MaxCount; j++)
            {
                var go = Instantiate(SkinCuts[i].Prefab, transform);
                var sc = go.GetComponent<SkinCut>();
                if (sc.Anim.isInitialized == false)
                    sc.Anim.Rebind();
                SkinCuts[i].Generated.Add(sc);
                go.SetActive(false);
            }
        }
    }

    public static SkinCut PlayAvaiableSkinCut(SkinCut comp, string key, bool stay)
    {
        if (Current == null || SkinCutsDictionary == null)
            return null;
        
        if (SkinCutsDictionary.ContainsKey(key) == false)
            return null;

        SkinCut Avaiable = SkinCutsDictionary[key].GetAvaiable();

        if (Avaiable != null)
        {
            ResetSkin(Avaiable);

            if (stay)
            {
                Avaiable.gameObject.SetActive(true);
            }
            else
            {
                Avaiable.gameObject.SetActive(true);
            }
            
            return Avaiable;
        }

        return null;
    }

    private static void ResetSkin(SkinCut Avaiable)
    {
        for (var i = 0; i < Avaiable.Skins.Length; i++)
        {
            Avaiable.Skins[i].gameObject.SetActive(true);
        }
    }
}
