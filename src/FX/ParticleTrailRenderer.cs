/*
 * Builds a ribbon mesh behind Tr in world space and draws it each update with Graphics.DrawMesh.
 * Play registers the instance in the static Trails set. UpdateTrailRenderers, called with the
 * frame's delta time, advances every registered trail and drops those that report they are
 * finished. A new row of widthDensity + 1 vertices, spread along the chosen local axis, is added
 * whenever Tr moves farther than minVertexDistance. Vertex colors fade by row age through
 * ColorOverLifetime, and Stop, the Duration limit or the end of emission clear the mesh and lists
 * for reuse.
 */
using SolvaVo.FreeBlades;
using System.Collections.Generic;
using UnityEngine;

namespace FX
{
public class ParticleTrailRenderer : MonoBehaviour
{
    //------------- EMITTER CONFIG -------------

    [HeaderAttribute("Emitter")]
    public float Duration = 1;
    public float Lifetime = 1;

    public float Width = 0.1f;
    /// <summary>
    /// Scales how fast the u coordinate falls with row time: u = 1 - time * UvStretch.
    /// </summary>
    public float UvStretch = 10;

    [Header("Settings")]
    public Gradient ColorOverLifetime;
    public Material SharedMaterial;

    //-------------- RENDERER CONFIG ------------

    [Header("Rendering"), Range(1, 5)]
    public int widthDensity = 1;
    /// <summary>
    /// Minimum move between rows; rows are added per multiple of its square, as UpdateTrail shows.
    /// </summary>
    public float minVertexDistance = 0.5f;

    public enum Directions
    {
        X = 0,
        Y = 1,
        Z = 2
    };

    public Directions Direction = Directions.Y;

    [HideInInspector]
    public Transform Tr;
    public bool Active;
    /// <summary>
    /// TrailTimer advances only once the emitter has moved. RealTrailTimer advances on every update
    /// and is checked against Duration.
    /// </summary>
    float TrailTimer = 0;
    float RealTrailTimer = 0;

    bool HasVelocity;
    float LastDeltaTime;
    Vector3 LastPos;
    Vector3 LastVelocity;
    Vector3 LastBinormal;

    /// <summary>
    /// Rows stop being added once VertsCount reaches this, and it also sizes the preallocated
    /// lists.
    /// </summary>
    const int MaxVertexCount = 1000;

    bool StopEmmiting = false;
    int VertsCount;
    List<Vector3> Verts;
    List<Vector3> LocalVerts;
    List<Vector2> UVs;
    List<Vector2> UVs2;
    List<Color> Colors;
    List<float> Times;
    List<int> Tris;
    int VertsRowCount;
    int TimesCount;
    public Mesh SharedMesh;

    public static HashSet<ParticleTrailRenderer> Trails = new HashSet<ParticleTrailRenderer>();
    /// <summary>
    /// Collects finished trails during the update pass so the Trails set is not changed while it is
    /// enumerated.
    /// </summary>
    static HashSet<ParticleTrailRenderer> Remove = new HashSet<ParticleTrailRenderer>();
    static float lastDeltaTime;

    public void Play()
    {
        Assign();
        StartRendering();
    }

    public void Stop(ParticleSystemStopBehavior StopBehavior = ParticleSystemStopBehavior.StopEmitting)
    {
        // StopBehavior is not used here; the mesh is cleared at once and the trail unregistered.
        CleanRendering();
        Trails.Remove(this);
    }

    public bool isPlaying {
        get
        {
            return (Active && TrailTimer < Lifetime);
        }
    }
    void Assign()
    {
        if (!Tr)
        {
            Tr = transform;
        }
    }
    //-------------- EMITTER/RENDERER ------------------

    Vector3 BezierPoint(Vector3 p0, Vector3 p1, Vector3 t1, Vector3 t2, float lerp)
    {
        // Cubic Bezier by repeated interpolation, running from p0 at lerp 0 to p1 at lerp 1 with
        // t1 and t2 as control points.
        Vector3 A = Vector3.Lerp(p0, t1, lerp);
        Vector3 B = Vector3.Lerp(t1, t2, lerp);
        Vector3 C = Vector3.Lerp(t2, p1, lerp);
        Vector3 D = Vector3.Lerp(A, B, lerp);
        Vector3 E = Vector3.Lerp(B, C, lerp);
        return Vector3.Lerp(D, E, lerp);
    }

    void StartRendering()
    {
        // Example: widthDensity 2 gives 3 vertices per row.
        VertsRowCount = widthDensity + 1;

        LastPos = Tr.position;
        switch (Direction)
        {
            case Directions.X:
                LastBinormal = transform.right;
                break;
            case Directions.Y:
                LastBinormal = transform.up;
                break;
            case Directions.Z:
                LastBinormal = transform.forward;
                break;
        }

        CreateMesh();
        HasVelocity = false;
        // The first row gets time 0 and no triangles, since there is no earlier row to join.
        AddRow(LastPos, LastBinormal, 0, false);
        StopEmmiting = false;
        TrailTimer = 0;
        RealTrailTimer = 0;
        LastDeltaTime = 0;
        Active = true;
        Trails.Add(this);
    }

    void CleanRendering()
    {
        Active = false;
        HasVelocity = false;
        TrailTimer = 0;
        // The lists exist only when the mesh does, because CreateMesh makes them together.
        if (SharedMesh)
        {
            SharedMesh.Clear();

            Verts.Clear();
            UVs.Clear();
            UVs2.Clear();
            Colors.Clear();
            Tris.Clear();
            Times.Clear();

            VertsCount = 0;
            TimesCount = 0;
        }
    }
    bool UpdateTrail()
    {

        if (HasVelocity)
            TrailTimer += lastDeltaTime;

        RealTrailTimer += lastDeltaTime;

        Vector3 p = Tr.position;
        Vector3 v = p - LastPos;
        // Squared distance over squared minVertexDistance. Example: minVertexDistance 0.5 and a
        // move of 1.2 give 1.44 / 0.25 = 5.76, so 5 rows are added.
        float sD = (v.sqrMagnitude / (minVertexDistance * minVertexDistance));

        if ((sD > 1) && !StopEmmiting)
        {

            Vector3 binormal = Vector3.right;
            switch (Direction)
            {
                case Directions.X:
                    binormal = transform.right;
                    break;
                case Directions.Y:
                    binormal = transform.up;
                    break;
                case Directions.Z:
                    binormal = transform.forward;
                    break;
            }

            if (!HasVelocity)
            {
                HasVelocity = true;
            }
            float tmp = Mathf.Floor(sD);

            // The vertex limit is checked once per move, so the rows of that move can still take
            // VertsCount past it.
            if (tmp >= 1 && VertsCount < MaxVertexCount)
            {
                for (int i = 0; i < tmp; i++)
                {
                    // The last row sits exactly at p. Earlier rows lie on a curve back toward
                    // LastPos, shaped by this move and the previous one. Their times are spread
                    // between the previous row time held in LastDeltaTime and TrailTimer.
                    float sfrac = (i + 1) / tmp;
                    if (sfrac >= 1)
                        AddRow(p, binormal, TrailTimer);
                    else
                        AddRow(
                            BezierPoint(p, LastPos, p - v * 0.5f, LastPos + LastVelocity * 0.5f, 1 - sfrac),
                            Vector3.Lerp(binormal, binormal, sfrac),
                            Mathf.Lerp(LastDeltaTime, TrailTimer, sfrac));
                }
            }

            LastDeltaTime = TrailTimer;
            LastPos = p;
            LastVelocity = v;
            LastBinormal = binormal;
        }
        else
            UpdateMesh();

        // Returning true tells UpdateTrailRenderers to drop this trail.
        if (RealTrailTimer >= Duration)
        {
            CleanRendering();
            return true;
        }
        if (HasVelocity)
        {
            // Once a row time reaches 1, AddRow stops emission, and the trail ends when the newest
            // row is a full Lifetime old. Example: Lifetime 2 and a last row at TrailTimer 1
            // (stored as 0.5) end at TrailTimer 3.
            if (StopEmmiting && (TrailTimer / Lifetime - Times[TimesCount - 1]) >= 1)
            {
                CleanRendering();
                return true;
            }
        }
        // Identity matrix, because the vertices are already world positions.
        Graphics.DrawMesh(SharedMesh, Matrix4x4.identity, SharedMaterial, 0);
        return false;
    }

    void AddRow(Vector3 point, Vector3 binormal, float time, bool NextRow = true)
    {
        // Example: UvStretch 10 and time 0.05 give u 0.5.
        float u = 1 - time * UvStretch;

        for (int i = 0; i < VertsRowCount; i++)
        {
            float vt = (float)i / (float)(widthDensity);
            UVs.Add(new Vector2(u, vt));
            UVs2.Add(Vector2.zero);

            // Remapped from 0..1 to -1..1, so Width acts as a half width. With widthDensity 2 the
            // offsets are -Width, 0 and +Width.
            vt = vt * 2 - 1;

            Verts.Add(point + binormal * (vt * Width));

            Colors.Add(Color.white);

            VertsCount++;
        }


        // Here time is TrailTimer in seconds, not the normalised value stored below.
        StopEmmiting = (time >= 1);

        Times.Add(time / Lifetime);
        TimesCount++;
        SharedMesh.SetVertices(Verts);
        SharedMesh.SetUVs(0, UVs);
        SharedMesh.SetUVs(1, UVs2);

        if (NextRow)
        {
            for (int i = 0; i < widthDensity; i++)
            {
                // Two triangles per segment join the new row to the previous one, counting down
                // from the last vertex. Example: widthDensity 1 and VertsCount 4 give k 3 and
                // triangles (3, 0, 1) and (3, 2, 0).
                int k = VertsCount - (i + 1);
                Tris.Add(k);
                Tris.Add(k - (VertsRowCount + 1));
                Tris.Add(k - VertsRowCount);
                Tris.Add(k);
                Tris.Add(k - 1);
                Tris.Add(k - (VertsRowCount + 1));
            }
        }

        UpdateMesh();

        // Triangles are set after the vertex lists are updated so every index refers to an
        // existing vertex.
        if (NextRow)
            SharedMesh.SetTriangles(Tris, 0);
    }

    void UpdateMesh()
    {
        CreateMesh();

        float val = (TrailTimer / Lifetime);
        for (int i = 0; i < VertsCount; i++)
        {
            // Integer division gives the row of vertex i. Color samples 1 minus the row's age in
            // Lifetimes, so a fresh row samples 1. Example: Lifetime 2, TrailTimer 1.5 and a row
            // stored at 0.25 give an age of 0.5 and sample 0.5.
            int time = Mathf.FloorToInt(i / VertsRowCount);
            Colors[i] = ColorOverLifetime.Evaluate(1 - (val - Times[time]));
        }

        SharedMesh.SetColors(Colors);
    }
    //utils
    void CreateMesh()
    {
        // The mesh and lists are made once and reused across plays; CleanRendering only empties
        // them.
        if (SharedMesh == null)
        {
            SharedMesh = new Mesh();
            SharedMesh.MarkDynamic();

            Verts = new List<Vector3>(MaxVertexCount);
            UVs = new List<Vector2>(MaxVertexCount);
            UVs2 = new List<Vector2>(MaxVertexCount);
            Colors = new List<Color>(MaxVertexCount);
            Tris = new List<int>(3000);
            Times = new List<float>();
        }
    }

    public static void UpdateTrailRenderers(float deltaTime)
    {
        // Stored statically so every trail in this pass advances by the same step.
        lastDeltaTime = deltaTime;
        foreach (var item in Trails)
        {
            // Destroyed or null entries are skipped here but not removed.
            if (item != null && item.UpdateTrail())
                Remove.Add(item);
        }
        if(Remove.Count > 0)
        {
            foreach (ParticleTrailRenderer item in Remove)
            {
                Trails.Remove(item);
            }

            Remove.Clear();
        }

    }

    private void OnDestroy()
    {
        // Clears the mesh and destroys the one held in SharedMesh.
        CleanRendering();
        if (SharedMesh)
            Destroy(SharedMesh);
        // Drops this instance from the set of active trails.
        Trails.Remove(this);
    }
}
}
