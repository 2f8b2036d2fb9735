/*
 * Asset holding a character's generated meshes and connection vertex index lists plus cut
 * settings; PreferBinarySerialization stores it in binary form, and CreateAssetMenu adds an editor
 * menu entry to create it.
 */
using System;
using UnityEngine;

[PreferBinarySerialization]
[CreateAssetMenu(menuName = "Gameplay/LANSALIX/Characters SkinCut Data")]
public class SkinCutData : ScriptableObject
{
    [Header("Auto")]
    public Mesh Combine;
    public Mesh[] Mesh;
    public ConnectionVertex[] ConnectionVertexes;
    public int[] MinimumVertsForConnection;
    [Header("Config")]
    public bool AllowLegsCutOff;
    public bool AllowCutInHalf;
    public int TotalTris = 5000;
    public int KnockdownRandomCut = 1;
    
    [Serializable]
    public struct ConnectionVertex
    {
        public int[] Vertexes;
    }
}
