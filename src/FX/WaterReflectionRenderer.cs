using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace FX
{
    /// <summary>
    /// Planar reflection of reflective ground: while a reflective GroundMaterial is seen, the
    /// reflection camera is mirrored under its plane and the reflection groups, the skybox
    /// reflection and (when the ground asks for them) the heroes' reflection spheres are drawn to it.
    /// </summary>
    public class WaterReflectionRenderer : MonoBehaviour
    {
        [Serializable]
        public class ReflectionMesh
        {
            public Mesh Model;
            public Material Material;
        }

        public static WaterReflectionRenderer Current;
        public static readonly int _ReflColor = Shader.PropertyToID("_ReflColor");

        public Camera reflectionCamera;
        public ReflectionMesh Sphere;

        private static readonly List<GroundMaterial> grounds = new List<GroundMaterial>();
        private static readonly List<GroundMaterial> heroGrounds = new List<GroundMaterial>();
        private static MaterialPropertyBlock heroBlock;
        private static Matrix4x4[] heroMatrices = new Matrix4x4[0];
        private static Vector4[] heroColors = new Vector4[0];

        private void OnEnable()
        {
            Current = this;
        }

        private void OnDisable()
        {
            if (Current == this)
            {
                Current = null;
            }
        }

        /// <summary>
        /// Camera is the one that saw the ground; reflections are drawn for whichever camera this
        /// renderer mirrors, so a ground counts once however many cameras see it.
        /// </summary>
        public static void AddReflectionObject(Camera camera, GroundMaterial ground, bool renderHeroes)
        {
            if (!grounds.Contains(ground))
            {
                grounds.Add(ground);
            }
            if (renderHeroes && !heroGrounds.Contains(ground))
            {
                heroGrounds.Add(ground);
            }
        }

        public static void RemoveReflectionObject(Camera camera, GroundMaterial ground, bool renderHeroes)
        {
            grounds.Remove(ground);
            heroGrounds.Remove(ground);
        }

        private void LateUpdate()
        {
            grounds.RemoveAll(g => g == null);
            heroGrounds.RemoveAll(g => g == null);
            if (reflectionCamera == null)
            {
                return;
            }
            reflectionCamera.enabled = grounds.Count > 0;
            if (grounds.Count == 0)
            {
                return;
            }
            Plane plane = grounds[grounds.Count - 1].ReflectionPlane;
            Transform source = transform;
            Transform mirror = reflectionCamera.transform;
            mirror.position = source.position - 2f * plane.GetDistanceToPoint(source.position) * plane.normal;
            mirror.rotation = Quaternion.LookRotation(Vector3.Reflect(source.forward, plane.normal), Vector3.Reflect(source.up, plane.normal));
            ReflectionGroup.Render();
            Skybox.UiSkyboxReflection.Render();
            if (heroGrounds.Count > 0)
            {
                RenderHeroes(false, reflectionCamera);
            }
        }

        /// <summary>
        /// Draws a sphere at every reflection part of every character, faded out while the
        /// character dissolves; as a shadow pass the spheres only cast shadows.
        /// </summary>
        public static void RenderHeroes(bool isShadow, Camera camera)
        {
            if (Current == null || Current.Sphere == null || Current.Sphere.Model == null)
            {
                return;
            }
            if (heroBlock == null)
            {
                heroBlock = new MaterialPropertyBlock();
            }
            foreach (CharacterFxManager cfm in CharacterFxManager.AllCharacterFx)
            {
                int count = cfm.Reflections.Length;
                if (count == 0 || !cfm.isActiveAndEnabled)
                {
                    continue;
                }
                if (heroMatrices.Length < count)
                {
                    heroMatrices = new Matrix4x4[count];
                    heroColors = new Vector4[count];
                }
                float fade = cfm.DissolveReflectionId >= 0 ? 1f - cfm.DissolveReflectionValue : 1f;
                for (int i = 0; i < count; i++)
                {
                    CharacterFxManager.Reflection part = cfm.Reflections[i];
                    heroMatrices[i] = part.From != null ? Matrix4x4.TRS(part.From.position, part.From.rotation, Vector3.one * part.Size) : Matrix4x4.zero;
                    heroColors[i] = part.Color * fade;
                }
                heroBlock.SetVectorArray(_ReflColor, heroColors);
                Graphics.DrawMeshInstanced(Current.Sphere.Model, 0, Current.Sphere.Material, heroMatrices, count, heroBlock,
                    isShadow ? ShadowCastingMode.ShadowsOnly : ShadowCastingMode.Off, false, 0, camera);
            }
        }
    }
}
