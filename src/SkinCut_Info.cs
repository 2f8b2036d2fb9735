/*
 * Per-character configuration component holding extra objects, cloth and blendshape renderers,
 * separation definitions, a combined mesh record and the data asset. Its nested types describe
 * bones, separations and per-bone vertex lists. The nested BoneWeight hides UnityEngine.BoneWeight
 * inside this class, so BoneInfo.BoneWeights holds a bone id plus vertex id lists rather than
 * skinning weights.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;
using UnityEngine.Serialization;

[PreferBinarySerialization]
public class SkinCut_Info : MonoBehaviour
{
    [Tooltip("Dodatkowe obiekty uzywane przez tą postać")]
    public GameObject[] AdditionalObjects;
    /// <summary>
    /// Deactivates rather than destroys each object; every entry must be non-null, since SetActive
    /// is called on each.
    /// </summary>
    public void CleanAdditionalObjects()
    {
        foreach (var item in AdditionalObjects)
        {
            item.SetActive(false);
        }
    }

    [Tooltip("ID efektu krwi po rozcięciu")]
    public int CutBloodId = 0;

    [Tooltip("Obiekty typu Cloth w tej postaci")]
    public ClothMesh[] ClothSkins;
    [Tooltip("SkinnedMesRenderer które zawierają blendshape i powinny byc oddzielone od Combine")]
    public SkinnedMeshRenderer[] Blendshapes;
    /// <summary>
    /// Hidden in the Inspector but still serialized with the component.
    /// </summary>
    [HideInInspector]
    public SkinCutData Data;
    
    public CombinedMeshSeparate[] CombinedMeshSeparated;
    
    
    public string CutTag;
    public int BloodGroup;

    [Tooltip("Materiał fizyczny przypisywany do odciętych kawałków")]
    public PhysicMaterial CuttedPeacesPhysicMaterial;

    public CombinedMeshData CombinedMesh;

    /// <summary>
    /// Values are explicit, and Unity stores enums as integers, so changing a number alters what
    /// saved ChildBones and ParentBone fields point to.
    /// </summary>
    public enum CutBoneId
    {
        Head = 0,
        Neck = 1,
        Pelvis = 2,
        Spine = 3,
        ArmLeftUp = 4,
        ArmLeftDown = 5,
        ArmRightUp = 6,
        ArmRightDown = 7,
        LegLeftUp = 8,
        LegLeftDown = 9,
        LegRightUp = 10,
        LegRightDown = 11,
        HandLeft = 12,
        HandRight = 13,
        FootLeft = 14,
        FootRight = 15,
        ShoulderLeft = 16,
        ShoulderRight = 17,
    }

    [System.Serializable]
    public class StaticMesh
    {
        [Tooltip("Model")]
        public MeshRenderer Mesh;
        [Tooltip("Kość do której model ma zostać zeskinnowany")]
        public Transform ConnectToBone;
        public Transform OrientBy;
    }

    [System.Serializable]
    public class ClothMesh
    {
        public SkinnedMeshRenderer Mesh;
        public int ConnectToId;
        public Transform HoldPoint;
        [HideInInspector]
        public Vector2 HoldUv;
    }

    [System.Serializable]
    public class BoneInfo
    {
        [HideInInspector]
        public string Name;
        public Transform BoneTransform;
        public Transform FromTransform;
        public BoneDirections BoneDirection;

        public GameObject CutedLimbParticle;
        public Rigidbody Ragdoll;
        public CutBoneId[] ChildBones;
        public CutBoneId ParentBone;
        
        public BoneWeight[] BoneWeights;
    }

    [System.Serializable]
    public class CombinedMeshData
    {
        public Mesh CombinedMesh;
        public Material[] Materials;
        public Transform[] Bones;
    }

    [System.Serializable]
    public class CombinedMeshSeparate
    {
        [Tooltip("Nazwa separacji. Bedzie uzywana do generowania assetów.")]
        public string Name;
        public bool InvertTriangles;
        public bool InvertBodyTriangles;

        [Tooltip("Minimalna ilość vertexów, aby obiekt po odcięciu mógł pozostać animacyjny. Ponizej tej wartości bedzie traktowany jako statyczny")]
        public int MinimumVertsForConnection;
        [Tooltip("Kości jakie zawiera ta separacja. Na podstawie wag vertexów do tych kości generowany jest mesh tej separacji.")]
        public Transform[] Bones;
        public int[] ConnectionVertexes;
    }
    
    /// <summary>
    /// Inside SkinCut_Info this name takes precedence over UnityEngine.BoneWeight, so code here
    /// that needs the engine struct must qualify it.
    /// </summary>
    [System.Serializable]
    public class BoneWeight
    {
        /// <summary>
        /// Defaults to -1, which is outside any valid array index; VertexIds starts as an empty
        /// list, so a new instance never holds null.
        /// </summary>
        public int RealBoneId = -1;
        public List<int> VertexIds = new List<int>();
    }
    
    public enum BoneDirections
    {
        X,
        Y,
        Z,
        mX,
        mY,
        mZ
    }
}
