/*
 * Keeps a static set of reflection objects, each holding a snapshot of its gamma color and world
 * matrix. Adding or removing an object resets the two static flags, so code reading the set can
 * tell that it changed. Auto-batched objects, and all objects outside play mode, join and leave
 * the set on enable and disable. Manual ones in play mode join only through explicit AddInstance
 * calls and leave on destroy or RemoveInstance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FX{
    [ExecuteInEditMode]
    public class ReflectionInstance : MonoBehaviour
    {
        public enum BatchingTypes
        {
            Auto,
            Manual
        }
        public enum MeshTypes
        {
            Box,
            Sphere,
            Body
        }

        public static HashSet<ReflectionInstance> ReflectionInstances = new HashSet<ReflectionInstance>();
        public static bool InstanceBaked = false;
        public static bool InstanceProcessing = false;


        public ReflectionInstance.BatchingTypes Batching;
        bool Baked;

        /// <summary>
        /// Picker shows no alpha and allows HDR values; AddInstance stores the gamma-converted
        /// color as RenderColor.
        /// </summary>
        [ColorUsage(false,true)]
        public Color Color = Color.white;
        [System.NonSerialized]
        public Matrix4x4 BakedMatrix;

        public ReflectionInstance.MeshTypes Mesh;
        [System.NonSerialized]
        public Color RenderColor;

        private void OnEnable()
        {
            if (Batching == BatchingTypes.Auto || !Application.isPlaying)
            {
                AddInstance();
            }

        }
        private void OnDisable()
        {
            if (Batching == BatchingTypes.Auto || !Application.isPlaying)
            {
                RemoveInstance();
            }
        }
        private void OnDestroy()
        {
            RemoveInstance();
        }

        public void TransformChanged()
        {
            if (Batching == BatchingTypes.Auto || !Application.isPlaying)
            {
                AddInstance();
            }
        }
        public void AddInstance()
        {
            RenderColor = Color.gamma;
            // A HashSet, so calling again after a transform change only refreshes the snapshot
            // instead of adding a duplicate.
            ReflectionInstances.Add(this);
            InstanceBaked = false;
            InstanceProcessing = false;
            transform.hasChanged = false;
            Baked = true;
            BakedMatrix = transform.localToWorldMatrix;

        }
        public void RemoveInstance()
        {
            ReflectionInstances.Remove(this);
            InstanceBaked = false;
            InstanceProcessing = false;
        }
        public Matrix4x4 Matrix
        {
            get
            {
                // Rebakes lazily when the transform moved; clearing hasChanged here also hides
                // that change from any other code reading the same flag.
                if (!Baked || transform.hasChanged) {
                    BakedMatrix = transform.localToWorldMatrix;
                    transform.hasChanged = false;
                    Baked = true;
                }
                return BakedMatrix;
            }
        }
    }

}
