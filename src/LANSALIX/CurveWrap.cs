/*
 * Draws one copy of sourceMesh per curve of a MayaCurve with GPU instancing. Each copy gets its
 * curve's length, its place in the curve texture, a loop flag and a per-curve offset through a
 * MaterialPropertyBlock. LateUpdate can skip drawing based on a selector bone, can turn the object
 * to face its horizontal movement while smoothing its yaw rate, and fills the offsets from a
 * control bone's local position or from a time-based sawtooth set by MoveSpeed. OnEnable sizes
 * MaxCurveLengths from the curve before any draw, and Init allocates the block and its arrays on
 * the first draw. Gizmos trace the curve positions stored in the texture.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace LANSALIX
{
    public class CurveWrap : MonoBehaviour
    {

        [Header("Rendering")]
        public MayaCurve renderCurve;

        public Mesh sourceMesh;                         //The mesh to be duplicated along the curve path 
        public Material sourceMaterial;                 //The material to be used when rendering is performed 
        /// <summary>
        /// Divides each curve length to give the upper limit for a control bone's z offset. It is
        /// read only in OnEnable, so a change needs a re-enable. For example, a length of 25 with
        /// MeshLength 10 allows 2.5.
        /// </summary>
        public float MeshLength = 10.0f;

        public ShadowCastingMode Shadows = ShadowCastingMode.On;         //Should the meshes shadow? 
        public LightProbeUsage LightProbes = LightProbeUsage.BlendProbes;
        public LightProbeProxyVolume ProxyVolume;

        [Header("Controls")]
        public Transform SelectorBone;
        /// <summary>
        /// Picks which signed local axis of SelectorBone LateUpdate compares against 0.5.
        /// </summary>
        public enum Directions { positiveX, positiveY, positiveZ, negativeX, negativeY, negativeZ }
        public Directions SelectionAxis;
        public Transform[] ControlBones;
        /// <summary>
        /// Per-curve rate of the sawtooth used when a curve has no control bone; a value of 0 keeps
        /// that curve's x offset at 0.
        /// </summary>
        public float[] MoveSpeed;
        public bool UseRotationVelocity;

        /// <summary>
        /// Fixed length of the three per-instance arrays handed to the shader; LateUpdate writes
        /// one entry per curve.
        /// </summary>
        private const int MAXINSTANCESALLOCATION = 16;

        MaterialPropertyBlock MPB;
        Vector4[] MPB_Lengths;
        Vector4[] MPB_Offsets;
        Matrix4x4[] MPB_Matrixes;

        /// <summary>
        /// Each entry is a curve's length measured in MeshLength units; OnEnable replaces this
        /// placeholder with one entry per curve.
        /// </summary>
        float[] MaxCurveLengths = new float[8];

        /// <summary>
        /// Yaw change measured in the last frame, in degrees per second, and its smoothed value,
        /// which feeds the shader offset.
        /// </summary>
        float rotVelocity = 0;
        float smoothRotVelocity = 0;
        Vector3 LastRot = Vector3.forward;
        Vector3 LastPos;

        public float BoneScale = 1f;

        public float RotationVelocityStrongerSmooth = 20f;

        public float RotationVelocitySmooth = 4;
        public float RotationVelocityStrength = 3f;

        /// <summary>
        /// Flattened, smoothed heading that the object turns to face; FrameVelocityNormalized keeps
        /// the heading from the last frame that moved fast enough.
        /// </summary>
        Vector3 VelocityDirection = Vector3.forward;
        public float DirectionVelocitySmooth = 4;
        Vector3 FrameVelocityNormalized = Vector3.forward;

        public float RotSmooth = 4;
        Vector3 SmoothRotPoint = Vector3.back;

        void Start()
        {
            if (ProxyVolume == null)
            {
                ProxyVolume = SceneLightingManager.GetProxyVolume();
            }

            if (Application.isPlaying)
            {
                // In play mode, replaces the mesh's bounds, which culling uses, with a fixed 20 by
                // 10 by 20 box centred on the mesh origin.
                sourceMesh.bounds = new Bounds(Vector3.zero, new Vector3(20, 10, 20));
            }
        }

        private void Init()
        {
            if (MPB == null)
            {
                MPB = new MaterialPropertyBlock();
                MPB_Lengths = new Vector4[MAXINSTANCESALLOCATION];
                MPB_Offsets = new Vector4[MAXINSTANCESALLOCATION];
                MPB_Matrixes = new Matrix4x4[MAXINSTANCESALLOCATION];
                // Seeds LastPos on first allocation so the first velocity sample is not measured
                // from Vector3.zero.
                LastPos = transform.position;
            }

            if (renderCurve != null)
            {
                // Re-set on every call, so a replaced CurveData texture reaches the shader on the
                // next draw.
                MPB.SetTexture(SHADER_CURVETEX, renderCurve.CurveData);
            }
        }

        /// <summary>
        /// Property IDs are looked up once per class instead of hashing the names each frame.
        /// </summary>
        static int SHADER_LENGTH = Shader.PropertyToID("_CurveLength");
        static int SHADER_OFFSET = Shader.PropertyToID("_CurveOffset");
        static int SHADER_CURVETEX = Shader.PropertyToID("_CurveTex");

        private void OnEnable()
        {
            if (UseRotationVelocity)
            {
                rotVelocity = 0;
                LastRot = Vector3.forward;
                LastPos = transform.position;
                smoothRotVelocity = 0;
                // Clears the rotation history and aligns the object with its parent, so the first
                // measured turn starts from zero.
                transform.localRotation = Quaternion.identity;
                SmoothRotPoint = transform.position - transform.forward * 0.3f;
            }

            MaxCurveLengths = new float[renderCurve.CurveLengths.Length];
            for (int i = 0; i < renderCurve.CurveLengths.Length; i++)
            {
                MaxCurveLengths[i] = renderCurve.CurveLengths[i] / MeshLength;
            }
        }
        
        void LateUpdate()
        {
            if (SelectorBone != null)
            {
                // Dividing by BoneScale lets rigs of other sizes use the same 0.5 threshold.
                Vector3 pos = SelectorBone.localPosition / BoneScale;

                float ClampValue = 0;
                switch (SelectionAxis)
                {
                    case Directions.positiveX:
                        ClampValue = pos.x;
                        break;
                    case Directions.positiveY:
                        ClampValue = pos.y;
                        break;
                    case Directions.positiveZ:
                        ClampValue = pos.z;
                        break;
                    case Directions.negativeX:
                        ClampValue = -pos.x;
                        break;
                    case Directions.negativeY:
                        ClampValue = -pos.y;
                        break;
                    case Directions.negativeZ:
                        ClampValue = -pos.z;
                        break;
                    default:
                        break;
                }
                // Below half a unit nothing is drawn this frame. For example, with positiveY and
                // localPosition.y 0.4 the value is 0.4 and the method returns; with negativeX and
                // x of -0.8 the value is 0.8 and drawing goes ahead.
                if (ClampValue < 1.0f / 2)
                {
                    return;
                }
            }

            if (renderCurve != null)
            {
                Init();

                if (UseRotationVelocity)
                {
                    Vector3 curPos = transform.position;
                    if (Time.deltaTime > 0)
                    {
                        // World-space velocity in units per second since the previous frame.
                        var rollingDelta = (curPos - LastPos) / Time.deltaTime;
                        float frameSqrMagnitude = rollingDelta.sqrMagnitude;
                        // The heading updates only above about 0.32 units per second (0.1
                        // squared), so standing still keeps the last heading instead of
                        // normalizing a near-zero vector.
                        if (frameSqrMagnitude > 0.1f)
                        {
                            FrameVelocityNormalized = rollingDelta.normalized;
                        }

                        Vector3 wantedDir = FrameVelocityNormalized;
                        VelocityDirection = Vector3.Slerp(VelocityDirection, wantedDir, Time.deltaTime * DirectionVelocitySmooth);
                        // Zeroing y before normalizing keeps both the heading and the turn
                        // measured about world up horizontal.
                        VelocityDirection.y = 0;
                        VelocityDirection.Normalize();

                        // For example, a 2 degree turn over a 0.02 s frame gives 100 degrees per
                        // second.
                        rotVelocity = Vector3.SignedAngle(LastRot, VelocityDirection, Vector3.up);
                        rotVelocity = rotVelocity / Time.deltaTime;

                        // Scales the smoothing by squared speed capped at 1, so a slow object
                        // barely updates its smoothed rate and a still one keeps it unchanged.
                        float VelocityDynamics = Mathf.Clamp01(frameSqrMagnitude * 1);
                        // A rising rate is followed with RotationVelocityStrongerSmooth and a
                        // falling one with RotationVelocitySmooth. With a 0.02 s frame and full
                        // dynamics, the defaults give lerp factors of 0.4 and 0.08.
                        if (Mathf.Abs(rotVelocity) > Mathf.Abs(smoothRotVelocity))
                        {
                            smoothRotVelocity = Mathf.Lerp(smoothRotVelocity, rotVelocity, Time.deltaTime * RotationVelocityStrongerSmooth * VelocityDynamics);
                        }
                        else
                        {
                            smoothRotVelocity = Mathf.Lerp(smoothRotVelocity, rotVelocity, Time.deltaTime * RotationVelocitySmooth * VelocityDynamics);
                        }

                        transform.rotation = Quaternion.LookRotation(VelocityDirection, Vector3.up);
                    }

                    // Stored even when deltaTime is 0, so the next frame measures from here.
                    LastRot = VelocityDirection;
                    LastPos = curPos;
                }


                // Every instance uses the object's own matrix; the curves differ only through the
                // vector arrays.
                Matrix4x4 mat = transform.localToWorldMatrix;

                int lineInstanceCount = renderCurve.CurveLengths.Length;
                if (lineInstanceCount > 0)
                {
                    for (int i = 0; i < lineInstanceCount; i++)
                    {
                        MPB_Lengths[i].x = renderCurve.CurveLengths[i];
                        // In a row laid out as CoordToPixel reads it, curve i owns pixels 4i to
                        // 4i+3, so y and z mark a quarter and three quarters of the way through
                        // that block. For example, with 4 animations and i = 1 they are 0.3125 and
                        // 0.4375.
                        MPB_Lengths[i].y = (i + 0.25f) / renderCurve.AnimationsCount;
                        MPB_Lengths[i].z = (i + 0.75f) / renderCurve.AnimationsCount;
                        MPB_Lengths[i].w = renderCurve.Loop ? 1 : 0;
                        if (i < ControlBones.Length && ControlBones[i])
                        {
                            Vector3 pos = ControlBones[i].localPosition / BoneScale;

                            // x is the bone's mirrored sideways position, y is the smoothed yaw
                            // rate times RotationVelocityStrength, and w is the bone's forward
                            // position kept between 0 and the curve's length in MeshLength units.
                            MPB_Offsets[i].x = -pos.x;
                            MPB_Offsets[i].y = smoothRotVelocity * RotationVelocityStrength;
                            MPB_Offsets[i].z = 0;
                            MPB_Offsets[i].w = Mathf.Clamp(pos.z, 0, MaxCurveLengths[i]);
                        }
                        else
                        {
                            if (i < MoveSpeed.Length)
                            {
                                if (MoveSpeed[i] != 0)
                                {
                                    // A sawtooth from 0 up to 1 that repeats every 1/MoveSpeed
                                    // seconds. For example, with speed 2 at t = 1.3 s: 1.3 % 0.5 =
                                    // 0.3, and 0.3 × 2 = 0.6.
                                    MPB_Offsets[i].x = (Time.realtimeSinceStartup % (1f / MoveSpeed[i])) * MoveSpeed[i];
                                }
                                else
                                {
                                    MPB_Offsets[i].x = 0;
                                }
                                MPB_Offsets[i].y = 0;
                                MPB_Offsets[i].z = 0;
                                MPB_Offsets[i].w = 1;
                            }
                            else
                            {
                                // Curves with neither a control bone nor a MoveSpeed entry get a
                                // zero offset with w = 1.
                                MPB_Offsets[i].x = 0;
                                MPB_Offsets[i].y = 0;
                                MPB_Offsets[i].z = 0;
                                MPB_Offsets[i].w = 1;
                            }
                        }
                        MPB_Matrixes[i] = mat;
                    }
                    MPB.SetVectorArray(SHADER_LENGTH, MPB_Lengths);
                    MPB.SetVectorArray(SHADER_OFFSET, MPB_Offsets);
                    // Passes the full-length arrays but draws only lineInstanceCount instances of
                    // submesh 0. They receive shadows, use layer 0 and are drawn for all cameras.
                    Graphics.DrawMeshInstanced(sourceMesh, 0, sourceMaterial, MPB_Matrixes, lineInstanceCount, MPB, Shadows, true, 0, null, LightProbes, ProxyVolume);
                }
            }
        }

        public Color GizmosColor = Color.magenta;

        [Range(1, 2047)]
        public int ti = 1;

        private void OnDrawGizmos()
        {
            if (renderCurve != null && DrawGizmos)
            {
                // Reads the whole curve texture every gizmo pass; positions are drawn in this
                // object's local space.
                var colors = renderCurve.CurveData.GetPixels();
                Gizmos.color = GizmosColor;
                Gizmos.matrix = transform.localToWorldMatrix;
                for (int i = 0; i < renderCurve.CurveLengths.Length; i++)
                {
                    for (int j = 1; j < renderCurve.CurveData.height; j++)
                    {
                        int pos = CoordToPixel(i, j);
                        int posPrev = CoordToPixel(i, j - 1);
                        if (j == ti)
                        {
                            Vector3 pixpos = PixelToPos(colors[pos]);
                            // The third pixel of a curve's block holds its rotation as x, y, z, w
                            // in r, g, b, a.
                            Vector4 quatV = new Vector4(colors[pos + 2].r, colors[pos + 2].g, colors[pos + 2].b, colors[pos + 2].a);
                            Quaternion quat = new Quaternion(quatV.x, quatV.y, quatV.z, quatV.w);

                            Gizmos.color = Color.green;
                            Gizmos.DrawLine(pixpos, pixpos + quat * Vector3.up * 0.1f);
                            Gizmos.color = Color.blue;
                            Gizmos.DrawLine(pixpos, pixpos + quat * Vector3.forward * 0.1f);
                            Gizmos.color = Color.red;
                            Gizmos.DrawLine(pixpos, pixpos + quat * Vector3.right * 0.1f);
                            Gizmos.color = GizmosColor;

                        }
                        // Joins each row's position to the previous row's to trace the curve.
                        Gizmos.DrawLine(PixelToPos(colors[pos]), PixelToPos(colors[posPrev]));
                    }
                }
            }
        }

        [Header("Editor")]
        public bool DrawGizmos = false;

        private static Vector3 PixelToPos(Color col)
        {
            return new Vector3(col.r, col.g, col.b);
        }


        /// <summary>
        /// Pixel index in GetPixels' row-major array, with 4 pixels per curve in each row. For
        /// example, with 3 animations, curve 1 at row 2 is 4 + 2 × 3 × 4 = 28.
        /// </summary>
        int CoordToPixel(int x, int y)
        {
            return x * 4 + y * renderCurve.AnimationsCount * 4;
        }
    }
}
