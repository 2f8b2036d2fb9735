/*
 * Holds one mesh fragment of a StaticCutComponent and the buffers used to split it. Init links the
 * owner and allocates the Stay and Cutoff MeshData at twice the source vertex count. LoadSource
 * takes a snapshot of the current mesh and transform and clears both buffers before they are
 * filled. BakeCut writes Stay back to this object and clones the GameObject to hold Cutoff.
 * Trigger and collision callbacks pass weapon hits, activating-layer hits and ground impacts to
 * the owner, and SetRigidBody turns the fragment into a pushed physics body.
 */
namespace LANSALIX
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    [ExecuteInEditMode]
    public class StaticCutPiece : MonoBehaviour
    {
        #region Variables
        [HeaderAttribute("Components")]
        public MeshFilter mf;
        public MeshRenderer mr;
        public MeshCollider mc;
        public Rigidbody rb;
        public Transform tr;
        [HeaderAttribute("Cutting")]
        public OptimizedMesh.Channel CutoutChannel;
        /// <summary>
        /// When set, IsCuttedByPlane always returns false; Init also sets it for a missing or
        /// unreadable mesh.
        /// </summary>
        public bool IgnoreCut = false;
        public bool IsStatic = false;
        public bool AllowBreakStatic = false;
        /// <summary>
        /// Local-space region of the piece that counts as its static part; IsCuttedByPlane clears
        /// IsStatic when a hitbox overlaps it.
        /// </summary>
        public Bounds StaticVerts;
        [HeaderAttribute("FX")]
        public int GroundHitFx = -1;
        public SfxSelection GroundHitSfx;

        /// <summary>
        /// Layers whose collisions activate the owner while it is idle and not buffered.
        /// </summary>
        public int[] ActivateLayers = new int[] { 17 };

        /// <summary>
        /// Starts at -1, so any hitbox HitCount of 0 or more counts as a new hit.
        /// </summary>
        private int LastHitId = -1;

        /// <summary>
        /// Vertex colours returned by GetVertexColor according to CutoutChannel.
        /// </summary>
        static readonly UnityEngine.Color Black = new UnityEngine.Color(0, 0, 0, 1f);
        static readonly UnityEngine.Color Red = new UnityEngine.Color(1f, 0, 0, 1f);
        static readonly UnityEngine.Color Blue = new UnityEngine.Color(0, 1f, 0, 1f);
        static readonly UnityEngine.Color Green = new UnityEngine.Color(0, 0, 1f, 1f);

        /// <summary>
        /// Growable buffer for one side of a cut: each AddVert appends one entry to every
        /// per-vertex list in lockstep, and Triangles stores indices into those lists.
        /// </summary>
        public class MeshData
        {
            [NonSerialized]
            public List<Vector3> Verts;
            [NonSerialized]
            public List<Vector2> Uvs;
            [NonSerialized]
            public List<Vector2> Uvs2;
            [NonSerialized]
            public List<Vector3> Normals;
            [NonSerialized]
            public List<Vector4> Tangents;
            [NonSerialized]
            public List<Color> Colors;
            [NonSerialized]
            public List<int> Triangles;
            [NonSerialized]
            public bool HasStatic;
            [NonSerialized]
            public bool HasBroken;
            [NonSerialized]
            public bool HasUvs2;
            [NonSerialized]
            public int VertexCount;

            public List<SkinCut_Mesh.NewVertexGroup> GeneratedVertexGroups;

            static readonly Vector2 DefaultUv1 = new Vector2(0.5f, 0.5f);
            static readonly Vector2 DefaultUv2 = new Vector2(0.5f, 0.5f);

            /// <summary>
            /// Capacity sizes the vertex lists; Triangles gets three times that, and Uvs2 is
            /// allocated only when the source mesh has a second UV set.
            /// </summary>
            public MeshData(int Capacity, bool HasUvs2 = false)
            {
                Verts = new List<Vector3>(Capacity);
                VertexCount = 0;

                Uvs = new List<Vector2>(Capacity);
                this.HasUvs2 = HasUvs2;
                if (HasUvs2)
                {
                    Uvs2 = new List<Vector2>(Capacity);
                }
                else
                    if (Uvs2 != null)
                    Uvs2.Clear();

                Normals = new List<Vector3>(Capacity);
                Tangents = new List<Vector4>(Capacity);
                Colors = new List<Color>(Capacity);
                Triangles = new List<int>(Capacity * 3);

                GeneratedVertexGroups = new List<SkinCut_Mesh.NewVertexGroup>(4);

                HasStatic = false;
                HasBroken = false;
            }
            public void Clear()
            {
                Verts.Clear();
                VertexCount = 0;
                Uvs.Clear();
                if (Uvs2 != null)
                    Uvs2.Clear();
                Normals.Clear();
                Tangents.Clear();
                Colors.Clear();
                Triangles.Clear();
                GeneratedVertexGroups.Clear();
            }
            /// <summary>
            /// Each read builds and returns a new single-submesh Mesh from the buffers, so every
            /// access allocates.
            /// </summary>
            public Mesh CreatedMesh
            {
                get
                {
                    Mesh M = new Mesh();
                    M.SetVertices(Verts);
                    M.SetUVs(0, Uvs);
                    if (HasUvs2)
                    {
                        M.SetUVs(1, Uvs2);
                    }
                    M.SetNormals(Normals);
                    M.SetColors(Colors);
                    M.SetTangents(Tangents);
                    M.subMeshCount = 1;
                    M.SetTriangles(Triangles, 0);
                    M.RecalculateBounds();

                    return M;
                }
            }
            public int CreatedVertexCount
            {
                get
                {
                    return Verts.Count;
                }
            }
            /// <summary>
            /// Copies every attribute of source vertex Verti, so each source array, colours and
            /// tangents included, must be at least as long as Verts.
            /// </summary>
            public void AddVert(int Verti, StaticCutPiece.SourceMeshData MeshData)
            {
                Verts.Add(MeshData.Verts[Verti]);
                VertexCount++;

                Uvs.Add(MeshData.Uvs[Verti]);
                if (HasUvs2)
                {
                    Uvs2.Add(MeshData.Uvs2[Verti]);
                }

                Normals.Add(MeshData.Normals[Verti]);
                Tangents.Add(MeshData.Tangents[Verti]);
                Colors.Add(MeshData.Colors[Verti]);
            }
            /// <summary>
            /// Adds a generated vertex with centred UVs and a copy of the buffer's first tangent,
            /// so at least one vertex must already be in the buffer.
            /// </summary>
            public void AddVert(Vector3 VertPos, Vector3 Normal, Color CurrentVertColor)
            {
                Verts.Add(VertPos);
                VertexCount++;

                Normals.Add(Normal);
                Tangents.Add(Tangents[0]);

                Uvs.Add(DefaultUv1);
                if (HasUvs2)
                {
                    Uvs2.Add(DefaultUv2);
                }
                Colors.Add(CurrentVertColor);
            }
            public void AddVert(Vector3 VertPos, Vector2 Uv, Vector2 Uv2, Vector3 Normal, Vector4 Tangent, Color CurrentVertColor)
            {
                Verts.Add(VertPos);
                VertexCount++;

                Normals.Add(Normal);
                Tangents.Add(Tangent);

                Uvs.Add(Uv);
                if (HasUvs2)
                {
                    Uvs2.Add(Uv2);
                }
                Colors.Add(CurrentVertColor);
            }
        }

        [NonSerialized]
        public StaticCutComponent Owner;
        [NonSerialized]
        public StaticCutPiece.MeshData Stay;
        [NonSerialized]
        public StaticCutPiece.MeshData Cutoff;
        [NonSerialized]
        public bool WasHitted;
        [NonSerialized]
        public bool CuttedByPlane;
        [NonSerialized]
        public SourceMeshData LoadedSourceMeshData;
        [NonSerialized]
        public bool HasSideDown;
        [NonSerialized]
        public bool HasSideUp;
        [NonSerialized]
        public Matrix4x4 WorldToLocal;
        [NonSerialized]
        public Vector3 Pos;

        /// <summary>
        /// Number of LoadSource calls on this piece, compared with the owner's CutCount in
        /// IsCuttedByPlane.
        /// </summary>
        int CutCount;
        [NonSerialized]
        public bool TooSmallForColision;
        /// <summary>
        /// Compared with the squared size of the bounds: a size of (0.2, 0.15, 0.1) gives 0.0725,
        /// which is not too small.
        /// </summary>
        const float MinColisionSize = 0.07f;
        #endregion

        /// <summary>
        /// A missing or unreadable mesh sets IgnoreCut instead of allocating buffers; a 500-vertex
        /// mesh gets buffers with capacity 1000.
        /// </summary>
        public void Init(StaticCutComponent Owner)
        {
            this.Owner = Owner;

            if (mf != null && IgnoreCut == false)
            {
                if (mf.sharedMesh == null || mf.sharedMesh.isReadable == false)
                {
                    IgnoreCut = true;
                    return;
                }

                int Capacity = mf.sharedMesh.vertexCount * 2;
                bool HasUvs2 = mf.sharedMesh.uv2.Length > 0;

                Stay = new MeshData(Capacity, HasUvs2);
                Cutoff = new MeshData(Capacity, HasUvs2);
            }
        }
        /// <summary>
        /// Needs Init to have allocated Stay and Cutoff; it captures the position and
        /// world-to-local matrix at cut time for use with the new snapshot.
        /// </summary>
        public void LoadSource()
        {
            LoadedSourceMeshData = new SourceMeshData(mf.sharedMesh);

            HasSideDown = false;
            HasSideUp = false;

            Pos = tr.position;
            WorldToLocal = tr.worldToLocalMatrix;

            Stay.Clear();
            Cutoff.Clear();
            CutCount++;
        }
        /// <summary>
        /// Any channel other than red, blue or green yields Black.
        /// </summary>
        public Color GetVertexColor()
        {
            switch (CutoutChannel)
            {
                case OptimizedMesh.Channel.Red:
                    return Red;

                case OptimizedMesh.Channel.Blue:
                    return Blue;

                case OptimizedMesh.Channel.Green:
                    return Green;
            }
            return Black;
        }
        /// <summary>
        /// Enables the collider and makes the body dynamic when Enabled, then adds an explosion
        /// force and an impulse and lowers the sleep threshold. rb must be assigned. WasHitted is
        /// cleared and LastHitId synced to the owner, so the same swing does not mark the piece
        /// again.
        /// </summary>
        public void SetRigidBody(bool Enabled, Vector3 Point, float ExplodeForce, Vector3 Force, float ExplosionDistance = 100f)
        {
            if (mc)
            {
                if (mc.enabled == false)
                {
                    mc.enabled = true;
                }
            }

            if (rb.isKinematic == Enabled)
            {
                rb.isKinematic = !Enabled;
            }

            rb.AddExplosionForce(ExplodeForce, Point, ExplosionDistance);
            rb.AddForce(Force, ForceMode.Impulse);

            rb.sleepThreshold = 0.02f;

            WasHitted = false;
            LastHitId = Owner.LastHitId;
        }

        /// <summary>
        /// While the owner is idle and not buffered, only a collision on ActivateLayers counts, and
        /// it activates the owner by relative velocity without ground effects. Once the owner is
        /// active or buffered, layer 8 contacts above a squared speed of 0.5, about 0.71 units per
        /// second, play ground effects.
        /// </summary>
        void OnCollisionEnter(Collision collision)
        {
            if (TooSmallForColision)
                return;

            if (Owner == null)
                return;

            if (Owner.IsActivated == false)
            {
                if (Owner.IsBuforred == false)
                {
                    int Layer = collision.gameObject.layer;
                    for (int I = 0; I < ActivateLayers.Length; I++)
                    {
                        if (Layer == ActivateLayers[I])
                        {
                            Owner.ActivateBuyColission(collision.gameObject, collision.relativeVelocity);
                            return;
                        }
                    }
                    return;
                }
            }

            if (collision.collider.gameObject.layer == 8)
            {
                if (collision.relativeVelocity.sqrMagnitude > 0.5f)
                {
                    if (GroundHitFx >= 0)
                    {
                        FXManager.PlayParticleGlobal(FXManager.FxTypes.Destructible, GroundHitFx, tr.position, Quaternion.identity);
                    }
                    GroundHitSfx.Play(tr, null);
                }
            }
        }

        /// <summary>
        /// Only objects tagged HitCollider count, and they are expected to carry a WeaponHitbox.
        /// WasHitted marks a new hitbox swing for ReleasePhisics. If the owner has not seen this
        /// HitCount, a CutBox starts a cut; otherwise ForceDestroyEnviro triggers an explosion of
        /// strength 0.4 reaching the collider's largest bounds dimension.
        /// </summary>
        void OnTriggerEnter(Collider collider)
        {
            if (Owner == null)
                return;

            GameObject HitObject = collider.gameObject;
            if (HitObject == null)
                return;

            if (HitObject.CompareTag("HitCollider"))
            {
                WeaponHitbox Htb = HitObject.GetComponent<WeaponHitbox>();

                if (LastHitId < Htb.HitCount)
                {
                    WasHitted = true;
                    LastHitId = Htb.HitCount;
                }

                if (TooSmallForColision == false)
                    if (Owner.LastHitId < Htb.HitCount)
                    {
                        if (Htb.CutBox != null)
                        {
                            Owner.ActivateByCut(Htb);
                        }
                        else
                        {
                            if (Htb.ForceDestroyEnviro)
                            {
                                Owner.LastHitId = Htb.HitCount;
                                float ExplodeDistance = Mathf.Max(collider.bounds.size.z, collider.bounds.size.y, collider.bounds.size.x);
                                Owner.ActivateByExplosion(Htb.transform.position, 0.4f, ExplodeDistance);
                            }
                        }
                    }
            }
        }

        /// <summary>
        /// Returns whether the hitbox bounds overlap the renderer bounds. It returns false for
        /// ignored or tiny pieces and for pieces loaded more times than the owner's finished cuts.
        /// A static piece whose static region is hit becomes non-static and, if the owner is
        /// active, gets ObjectMaterial and a small push, such as 0.2 when MaxExplosionForce is 2.
        /// </summary>
        public bool IsCuttedByPlane(Plane CutPlane, Bounds HitboxBounds)
        {
            if (IgnoreCut == true || TooSmallForColision == true)
                return false;

            if (Owner.CutCount > 0)
                if (CutCount > Owner.CutCount)
                {
                    return false;
                }

            bool Result = HitboxBounds.Intersects(mr.bounds);

            if (Result == true)
                if (IsStatic == true)
                {
                    // Only the centre is moved to world space; the size is used unchanged.
                    Bounds StatB = new Bounds(this.transform.TransformPoint(StaticVerts.center), StaticVerts.size);
                    if (HitboxBounds.Intersects(StatB))
                    {
                        IsStatic = false;
                        if (Owner.IsActivated == true)
                        {
                            mr.sharedMaterial = Owner.ObjectMaterial;
                            if (Owner.IsActivated == true)
                            {
                                SetRigidBody(true, StatB.center, Owner.MaxExplosionForce * 0.1f, Vector3.zero, 100f);
                            }
                        }
                    }
                }

            return Result;
        }
        /// <summary>
        /// Casts along the four diagonals between opposite corners of the mesh bounds and reports
        /// whether the plane crosses any diagonal inside WorldBounds.
        /// </summary>
        bool TryToFindStaticPlaneCut(Plane CutPlane, Bounds WorldBounds)
        {
            Bounds MB = mf.sharedMesh.bounds;

            Vector3 MB0 = MB.min;
            Vector3 MB1 = MB.max;

            if (RaycastForPoints(CutPlane, WorldBounds, MB0, MB1))
                return true;
            if (RaycastForPoints(CutPlane, WorldBounds, new Vector3(MB0.x, MB0.y, MB1.z), new Vector3(MB1.x, MB1.y, MB0.z)))
                return true;
            if (RaycastForPoints(CutPlane, WorldBounds, new Vector3(MB1.x, MB0.y, MB0.z), new Vector3(MB0.x, MB1.y, MB1.z)))
                return true;
            if (RaycastForPoints(CutPlane, WorldBounds, new Vector3(MB1.x, MB0.y, MB1.z), new Vector3(MB0.x, MB1.y, MB0.z)))
                return true;
            return false;
        }
        bool RaycastForPoints(Plane CutPlane, Bounds WorldBounds, Vector3 Point0, Vector3 Point1)
        {
            // Plane.Raycast succeeds only for a hit ahead of Point0, giving the distance t along
            // the ray.
            Ray r = new Ray(Point0, (Point1 - Point0));
            float t = 0;

            if (CutPlane.Raycast(r, out t))
            {
                if (WorldBounds.Contains(r.GetPoint(t)))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Stay becomes this piece's mesh and collider, and a clone under the same parent takes
        /// Cutoff. Each side is flagged too small when its squared bounds size is under 0.07 or it
        /// has fewer than twice the owner's MinVerts vertices.
        /// </summary>
        public StaticCutPiece BakeCut()
        {
            mf.sharedMesh = Stay.CreatedMesh;
            mc.sharedMesh = null;

            mc.sharedMesh = mf.sharedMesh;

            TooSmallForColision = mf.sharedMesh.bounds.size.sqrMagnitude < MinColisionSize || mf.sharedMesh.vertexCount < (Owner.MinVerts * 2);

            if (IsStatic)
            {
                // A static side stays static only if its buffer still holds static vertices and
                // either has no broken ones or breaking static parts is not allowed; otherwise it
                // is marked hit and gets ObjectMaterial.
                IsStatic = (Stay.HasStatic == true && (Stay.HasBroken == false || AllowBreakStatic == false));

                if (IsStatic == false)
                {
                    WasHitted = true;
                    mr.sharedMaterial = Owner.ObjectMaterial;
                }
            }

            // The clone copies serialized fields such as the just-updated IsStatic, and its Init
            // allocates fresh buffers.
            GameObject Go = Instantiate(this.gameObject, tr.parent);

            StaticCutPiece Scp = Go.GetComponent<StaticCutPiece>();
            Scp.Init(Owner);

            Scp.mf.sharedMesh = Cutoff.CreatedMesh;
            Scp.mc.sharedMesh = null;

            Scp.mc.sharedMesh = Scp.mf.sharedMesh;

            Scp.TooSmallForColision = Scp.mf.sharedMesh.bounds.size.sqrMagnitude < MinColisionSize || Scp.mf.sharedMesh.vertexCount < (Owner.MinVerts * 2);

            if (Scp.IsStatic)
            {
                Scp.IsStatic = (Cutoff.HasStatic == true && (Cutoff.HasBroken == false || AllowBreakStatic == false));

                if (Scp.IsStatic == false)
                {
                    Scp.WasHitted = true;
                    Scp.mr.sharedMaterial = Owner.ObjectMaterial;
                }
            }
            return Scp;
        }

        /// <summary>
        /// Snapshot of the mesh's attribute arrays taken through Mesh properties, which return
        /// copies; Uvs2 stays null when the mesh has no second UV set.
        /// </summary>
        public struct SourceMeshData
        {
            public Vector3[] Verts;
            public Vector2[] Uvs;
            public Vector2[] Uvs2;
            public Vector3[] Normals;
            public Vector4[] Tangents;
            public Color[] Colors;
            public int[] Triangles;

            public bool HasUv2;

            public SourceMeshData(Mesh sharedMesh)
            {
                Verts = sharedMesh.vertices;
                Uvs = sharedMesh.uv;
                Normals = sharedMesh.normals;
                Tangents = sharedMesh.tangents;
                Colors = sharedMesh.colors;
                Triangles = sharedMesh.triangles;
                if (sharedMesh.uv2.Length > 0)
                {
                    HasUv2 = true;
                    Uvs2 = sharedMesh.uv2;
                }
                else
                {
                    HasUv2 = false;
                    Uvs2 = null;
                }
            }
        }
    }
}
