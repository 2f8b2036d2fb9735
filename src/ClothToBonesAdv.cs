/*
 * Stores per-bone settings that pair two cloth vertex indices with a bone. There are flags for
 * updating position and for clamping X and Y rotation to Vector2 ranges. LateUpdate has no
 * statements.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClothToBonesAdv : MonoBehaviour
{
    public SkinnedMeshRenderer Rend;
    public Cloth ClothComponent;
    public VertToBone[] Bones;
    Vector3[] Verts;
    Vector3 Dir;
    Vector3 Rots;
    List<Vector3> Vert;

    void LateUpdate()
    {
    }

    [Serializable]
    public class VertToBone
    {
        public Transform Bone;
        public Transform BoneParent;
        public int PositionVert, DirectionVert;
        public Transform Orient;

        public bool UpdatePosition;
        public bool ClampRotationX;
        public Vector2 ClampX;
        public bool ClampRotationY;
        public Vector2 ClampY;
    }
}
