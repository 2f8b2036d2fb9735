/*
 * Renders a group of child reflection shapes as one instanced draw into the water reflection
 * camera. On Awake it records each child's local transform and gamma color, then deactivates the
 * child. Enabled groups sit in a static set, and the static Render walks that set. Each group
 * places its stored matrices at its own position and draws the renderer's sphere mesh with
 * per-instance colors.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FX
{
    public class ReflectionGroup : MonoBehaviour
    {
        public static HashSet<ReflectionGroup> ReflectionGroups = new HashSet<ReflectionGroup>();
        /// <summary>
        /// Matches the 1023-instance limit of one Graphics.DrawMeshInstanced call; children beyond
        /// this count are not baked.
        /// </summary>
        private const int MAXMEMORYALLOCATION = 1023;
        Matrix4x4[] ReflectionMatrixes = new Matrix4x4[MAXMEMORYALLOCATION];
        Matrix4x4[] RenderMatrixes = new Matrix4x4[MAXMEMORYALLOCATION];
        Vector4[] Colors = new Vector4[MAXMEMORYALLOCATION];
        public ReflectionInstance[] Reflections;
        public ReflectionInstance.MeshTypes Mesh;
        /// <summary>
        /// Shared by every group; each draw sets its color array just before issuing its call.
        /// </summary>
        static MaterialPropertyBlock PropBlock;
        void Awake()
        {
            BakeReflections();
        }
        private void OnEnable()
        {
            ReflectionGroups.Add(this);
        }
        private void OnDisable()
        {
            ReflectionGroups.Remove(this);
        }
        void BakeReflections() {
            if(PropBlock == null)
                PropBlock = new MaterialPropertyBlock();

            int j = Reflections.Length;

            if (j > MAXMEMORYALLOCATION) {
                j = MAXMEMORYALLOCATION;
            }

            for (int i = 0; i < j; i++) {
                ReflectionMatrixes[i] = Matrix4x4.TRS(Reflections[i].transform.localPosition, Reflections[i].transform.localRotation, Reflections[i].transform.localScale);
                Colors[i] = Reflections[i].Color.gamma;
                // Deactivating the child stops it from drawing on its own; its values now live in
                // the arrays.
                Reflections[i].gameObject.SetActive(false);
            }
        }

        public static void Render()
        {
            foreach (ReflectionGroup group in ReflectionGroups)
            {
                group.DrawReflection();
            }
        }
        public void DrawReflection()
        {

            if(WaterReflectionRenderer.Current == null)
            {
                return;
            }

            // Only the group's world position is applied; its rotation and scale do not affect the
            // drawn instances.
            Matrix4x4 center = Matrix4x4.Translate(transform.position);
            for (int i = 0; i < ReflectionMatrixes.Length; i++)
            {
                RenderMatrixes[i] = center * ReflectionMatrixes[i];
            }
            PropBlock.SetVectorArray(WaterReflectionRenderer._ReflColor, Colors);
            Graphics.DrawMeshInstanced(WaterReflectionRenderer.Current.Sphere.Model, 0, WaterReflectionRenderer.Current.Sphere.Material, RenderMatrixes, RenderMatrixes.Length, PropBlock, UnityEngine.Rendering.ShadowCastingMode.Off, false, 1, WaterReflectionRenderer.Current.reflectionCamera);
        }
    }
}
