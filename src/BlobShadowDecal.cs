using UnityEngine;
using UnityEngine.Rendering;
using SolvaVo.FreeBlades;

/// <summary>
/// Manages "drawing" mass shadow  decal shader quads.
///
/// To improve performance, this component does not create renderer
/// objects / components and rely on scene rendering system.
/// Instead, it uses Graphics.DrawMeshInstanced to submit mass
/// geometry for rendering with overriden transform matrices.
///
/// This aprroach boosts framerate by hundreds of frames,
/// but doesn't show up in Unity Editor profiler / Unity Stats
/// panel for the same reason.
///
/// Purely cosmetic, doesn't play nice with shadow rendering.
/// </summary>
public class BlobShadowDecal : MonoBehaviour
{
    /// <summary>
    /// Maximum number of characters to render shadow blobs for
    /// </summary>
    private const int MaxBloobRenderers = 64;

    /// <summary>
    /// Number of blobs drawn this frame
    /// </summary>
    private static int Count = 0;

    /// <summary>
    /// Ids of currently registered bloob renderers
    /// </summary>
    private static bool[] RegisteredBloobs = 
        new bool[MaxBloobRenderers];

    /// <summary>
    /// Internal buffer to store mass transform matrices
    /// </summary>
    private static Matrix4x4[] BloobMatrixes = 
        new Matrix4x4[MaxBloobRenderers];

    /// <summary>
    /// Internal buffer to store current visibilities
    /// </summary>
    private static float[] BloobVisibility = 
        new float[MaxBloobRenderers];

    /// <summary>
    /// Expose values to the GPU
    /// </summary>
    private static readonly int _VISIBILITY =
        Shader.PropertyToID("_Visibility");

    /// <summary>
    /// Rotation value in quaternion form
    /// </summary>
    private static readonly Quaternion DefaultRotation =
        Quaternion.Euler(Vector3.right * 90f);

    /// <summary>
    /// Is it drawable?
    /// </summary>
    private static bool Initialised = false;

    public Transform LegPivot;
    public IK.IKLeg Limb;
    public Transform Tr;
    public GameCharacter gc;
    public Vector3 LocalScale = new Vector3(0.18f, 0.18f, 0.12f);
    public Vector3 localOffset;
    public AnimationCurve HeightToVisibility;
    public float MaxDistanceFromGround = 0.1f;
    private int BloobId = -1;

    private static MaterialPropertyBlock MPB;
    private static Mesh RenderMesh;
    private static Material RenderMaterial;

    //Timing
    private static bool FrameStep;

    private static BlobShadowDecal[] Bloobs = 
        new BlobShadowDecal[MaxBloobRenderers];

    private static BlobShadowDecal current;

    /// <summary>
    /// Claims the first free slot of the 64. When every slot is taken, BloobId stays -1 and this
    /// component draws no blob.
    /// </summary>
    private void OnEnable()
    {
        BloobId = -1;

        // Foot IK blobs register only while footstep IK is enabled in settings. Blobs without a
        // Limb always register.
        if (Limb == null || 
            Settings.Values.Gameplay_FootstepIk)
        {
            for (int i = 0; i < RegisteredBloobs.Length; i++)
            {
                if (!RegisteredBloobs[i])
                {
                    BloobId = i;
                    RegisteredBloobs[BloobId] = true;
                    Bloobs[BloobId] = this;

                    // Count is one past the highest occupied slot, so the draw loop covers it.
                    // Empty slots below it stay null and are skipped.
                    if (i >= Count)
                    {
                        Count = i + 1;
                    }

                    break;
                }
            }
        }
    }

    private void OnDisable()
    {
        if (BloobId >= 0)
        {
            RegisteredBloobs[BloobId] = false;
            Bloobs[BloobId] = null;

            //Send bloob far away to prevent bugs
            BloobMatrixes[BloobId] = 
                Matrix4x4.Translate(Vector3.down * -100f);

            // Zero visibility hides the freed slot while it can still fall inside the drawn range.
            BloobVisibility[BloobId] = 0f;
            BloobId = -1;

            CountBloobs();
        }
    }

    /// <summary>
    /// Shrinks Count to one past the highest registered slot. With no slot registered, nothing
    /// matches and Count keeps its previous value.
    /// </summary>
    private static void CountBloobs()
    {
        for (int i = RegisteredBloobs.Length - 1; i >= 0; i--)
        {
            if (RegisteredBloobs[i])
            {
                Count = i + 1;
                break;
            }
        }
    }

    /// <summary>
    /// Initialise manager with a blob shadow overlay mesh
    /// </summary>
    /// <param name="mesh">Mesh to render</param>
    /// <param name="mat">Mat to render</param>
    public static void Init(Mesh mesh, Material mat)
    {
        // Calling Init again reuses the existing property block and clears its old values.
        if(MPB == null)
        {
            MPB = new MaterialPropertyBlock();
        }
        else
        {
            MPB.Clear();
        }

        RenderMesh = mesh;
        RenderMaterial = mat;

        Initialised = true;
    }

    /// <summary>
    /// Overrides the GPU state and renders instanced blob shadows
    /// </summary>
    public static void RenderBloobs()
    {
        //Bypass initialisation
        if(Initialised == false)
        {
            return;
        }

        // The matrices and the visibility array are refreshed before submission, so this frame's
        // draw uses current positions.
        UpdateBloobs();

        if (Count > 0)
        {
            // One instanced call draws slots 0..Count-1. Count never exceeds 64, which is within
            // the 1023-instance limit of DrawMeshInstanced.
            Graphics.DrawMeshInstanced(
                RenderMesh,
                0,
                RenderMaterial,
                BloobMatrixes,
                Count,
                MPB,
                ShadowCastingMode.Off,
                false,
                0);
        }
    }

    /// <summary>
    /// Update mass transform matrix buffer and visibility array
    /// </summary>
    private static void UpdateBloobs()
    {
        //Update transforms and visibility
        for (int i = 0; i < Count; i++)
        {
            current = Bloobs[i];
            if (current == null)
            {
                continue;
            }

            //Feet IK
            if (current.Limb)
            {
                // The foot blob sits on the IK target and faces into the surface. It uses the
                // leg's forward as up, so it turns with the foot.
                BloobMatrixes[i].SetTRS(
                    current.Limb.SmoothTarget,
                    Quaternion.LookRotation(-current.Limb.SurfaceNormal, current.LegPivot.forward),
                    current.LocalScale);

                // Linear fade with foot height. With MaxDistanceFromGround 0.1, a foot 0.05 above
                // ground gives 0.5, and 0.1 or more gives 0.
                BloobVisibility[i] =
                    1f - Mathf.Clamp01(
                        current.Limb.FeetOverGround /
                        current.MaxDistanceFromGround);
            }
                //Game character
            else if(current.gc)
            {
                var groundPos = current.gc.GetCachedGroundPosition();

                BloobMatrixes[i].SetTRS(
                    groundPos + current.Tr.rotation * current.localOffset,
                    DefaultRotation,
                    current.LocalScale);

                // Ground height in character space, negated and normalised before the curve
                // lookup. Ground 0.05 below with a max of 0.1 evaluates the curve at 0.5.
                BloobVisibility[i] = 
                    current.HeightToVisibility.Evaluate(-current.Tr.InverseTransformPoint(groundPos).y / current.MaxDistanceFromGround);
            }
            //No feet IK
            else
            {
                Vector3 localForward = current.LegPivot.forward;
                Vector3 localPos = current.Tr.InverseTransformPoint(current.LegPivot.position);

                // Flattening forward lets the blob follow the pivot's heading without tilting with
                // the leg.
                localForward.y = 0f;

                BloobMatrixes[i].SetTRS(
                    current.Tr.position,
                    Quaternion.LookRotation(Vector3.down, localForward),
                    current.LocalScale);

                BloobVisibility[i] =
                    current.HeightToVisibility.Evaluate(
                        localPos.y);
            }
            
        }

        // The full array is sent every frame, so instance i reads visibility i.
        MPB.SetFloatArray(_VISIBILITY, BloobVisibility);
    }

}
