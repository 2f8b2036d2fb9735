namespace LANSALIX
{
    using System.Collections.Generic;
    using SolvaVo.Collections;
    using UnityEngine;

    /// <summary>
    /// Queue of blade cuts through destructible props, worked off one cut per frame: every piece
    /// the cut box touches is split along the blade's plane into the piece itself and a cloned
    /// half, the cut faces are capped in the piece's cutout colour, the hit pieces are released
    /// and the prop is told the cut is finished.
    /// </summary>
    public class StaticCutSystem : Singleton<StaticCutSystem>
    {
        private struct Cut
        {
            public StaticCutComponent Component;
            public Plane Plane;
            public Bounds Bounds;
            public Vector3 Point;
        }

        /// <summary>
        /// Static queue shared by all components; Update takes at most one cut per frame.
        /// </summary>
        private static readonly List<Cut> buffor = new List<Cut>();

        public static void AddToBuffor(WeaponHitbox Htb, StaticCutComponent component)
        {
            // Without a CutBox the plane passes through the hitbox along its up axis, and the
            // bounds are a unit cube at its position.
            Transform box = Htb.CutBox != null ? Htb.CutBox.transform : Htb.transform;
            Bounds bounds = Htb.CutBox != null ? Htb.CutBox.bounds : new Bounds(box.position, Vector3.one);
            buffor.Add(new Cut { Component = component, Plane = new Plane(box.up, box.position), Bounds = bounds, Point = box.position });
            _ = Instance;
        }

        public static void ForceRemoveFromBuffor(StaticCutComponent component)
        {
            buffor.RemoveAll(c => c.Component == component);
        }

        private void Update()
        {
            if (buffor.Count == 0)
            {
                return;
            }
            // First in, first out. A cut whose component is gone by its turn is dropped without
            // release or notification.
            Cut cut = buffor[0];
            buffor.RemoveAt(0);
            if (cut.Component == null)
            {
                return;
            }
            // Iterates a copy, so the loop is unaffected if AddChild changes Components.
            foreach (StaticCutPiece piece in new List<StaticCutPiece>(cut.Component.Components))
            {
                if (piece == null || piece.mf == null || !piece.IsCuttedByPlane(cut.Plane, cut.Bounds))
                {
                    continue;
                }
                // Must run before Split, which reads LoadedSourceMeshData.
                piece.LoadSource();
                if (Split(piece, cut.Plane))
                {
                    StaticCutPiece half = piece.BakeCut();
                    piece.CuttedByPlane = true;
                    half.CuttedByPlane = true;
                    cut.Component.AddChild(half);
                }
            }
            // Physics is released and the prop notified even when no piece was split.
            cut.Component.ReleasePhisics(cut.Point, cut.Component.ExplosionForce, Vector3.zero, true);
            cut.Component.OnStaticCutFinished();
        }

        /// <summary>
        /// Fills the piece's Stay (positive side of the plane) and Cutoff buffers; false when the
        /// plane misses the mesh, so nothing is to be split.
        /// </summary>
        private static bool Split(StaticCutPiece piece, Plane worldPlane)
        {
            // The mesh vertices are local, so the plane is moved into the piece's space first.
            Plane plane = ToLocal(worldPlane, piece.WorldToLocal);
            StaticCutPiece.SourceMeshData src = piece.LoadedSourceMeshData;
            Color capColor = piece.GetVertexColor();
            bool checkStatic = piece.IsStatic;
            int[] tri = src.Triangles;
            // Maps a source vertex to its index in each half; -1 means not yet copied, so shared
            // vertices are copied once per half.
            int[] stayIndex = new int[src.Verts.Length];
            int[] cutoffIndex = new int[src.Verts.Length];
            for (int i = 0; i < stayIndex.Length; i++)
            {
                stayIndex[i] = cutoffIndex[i] = -1;
            }
            List<Vector3> capEdges = new List<Vector3>();
            float[] d = new float[3];
            // The t + 2 bound ignores a trailing incomplete triangle.
            for (int t = 0; t + 2 < tri.Length; t += 3)
            {
                int positive = 0;
                for (int k = 0; k < 3; k++)
                {
                    d[k] = plane.GetDistanceToPoint(src.Verts[tri[t + k]]);
                    // A vertex exactly on the plane counts as positive and goes to Stay.
                    positive += d[k] >= 0f ? 1 : 0;
                }
                if (positive == 3 || positive == 0)
                {
                    StaticCutPiece.MeshData half = positive == 3 ? piece.Stay : piece.Cutoff;
                    int[] map = positive == 3 ? stayIndex : cutoffIndex;
                    for (int k = 0; k < 3; k++)
                    {
                        half.Triangles.Add(SourceVertex(half, map, src, tri[t + k], piece, checkStatic));
                    }
                    continue;
                }
                // The lone vertex is the one on the side that holds a single corner.
                int lone = 0;
                for (int k = 0; k < 3; k++)
                {
                    // When one corner is positive, lone is that corner; otherwise lone is the
                    // single negative corner.
                    if ((d[k] >= 0f) == (positive == 1))
                    {
                        lone = k;
                    }
                }
                // Rotating from lone keeps the source winding a, b, c.
                int a = tri[t + lone], b = tri[t + (lone + 1) % 3], c = tri[t + (lone + 2) % 3];
                float da = d[lone], db = d[(lone + 1) % 3], dc = d[(lone + 2) % 3];
                StaticCutPiece.MeshData loneHalf = da >= 0f ? piece.Stay : piece.Cutoff;
                StaticCutPiece.MeshData otherHalf = da >= 0f ? piece.Cutoff : piece.Stay;
                int[] loneMap = da >= 0f ? stayIndex : cutoffIndex;
                int[] otherMap = da >= 0f ? cutoffIndex : stayIndex;
                // Fraction along the edge where it crosses the plane. Example: da = 0.2, db = -0.6
                // gives 0.2 / 0.8 = 0.25. The ends lie on opposite sides, so the divisor is never
                // zero.
                float tab = da / (da - db), tac = da / (da - dc);
                // Crossing vertices are made per triangle and per half, not shared with
                // neighbouring triangles.
                int abLone = EdgeVertex(loneHalf, src, a, b, tab);
                int acLone = EdgeVertex(loneHalf, src, a, c, tac);
                loneHalf.Triangles.Add(SourceVertex(loneHalf, loneMap, src, a, piece, checkStatic));
                loneHalf.Triangles.Add(abLone);
                loneHalf.Triangles.Add(acLone);
                int abOther = EdgeVertex(otherHalf, src, a, b, tab);
                int acOther = EdgeVertex(otherHalf, src, a, c, tac);
                int bOther = SourceVertex(otherHalf, otherMap, src, b, piece, checkStatic);
                int cOther = SourceVertex(otherHalf, otherMap, src, c, piece, checkStatic);
                // The quad ab, b, c, ac becomes two triangles with the source winding.
                otherHalf.Triangles.AddRange(new[] { abOther, bOther, cOther, abOther, cOther, acOther });
                // Each split triangle adds one cap edge as a pair of points. They are the same
                // positions in both halves.
                capEdges.Add(loneHalf.Verts[abLone]);
                capEdges.Add(loneHalf.Verts[acLone]);
                // A cut triangle touching a static vertex marks both halves as broken.
                if (checkStatic && (InStatic(piece, src.Verts[a]) || InStatic(piece, src.Verts[b]) || InStatic(piece, src.Verts[c])))
                {
                    piece.Stay.HasBroken = true;
                    piece.Cutoff.HasBroken = true;
                }
            }
            // One side empty means the plane missed the mesh.
            if (piece.Stay.Triangles.Count == 0 || piece.Cutoff.Triangles.Count == 0)
            {
                return false;
            }
            // Stay is the positive side, so its cap faces against the plane normal and Cutoff's
            // faces along it.
            Cap(piece.Stay, capEdges, -plane.normal, capColor);
            Cap(piece.Cutoff, capEdges, plane.normal, capColor);
            return true;
        }

        private static Plane ToLocal(Plane plane, Matrix4x4 worldToLocal)
        {
            // A Unity Plane satisfies dot(normal, p) + distance = 0, so this point lies on it.
            // Three points are transformed, rather than the normal, so scaled matrices are
            // handled.
            Vector3 origin = -plane.normal * plane.distance;
            // The helper axis is kept away from the normal so the cross product cannot vanish.
            Vector3 tangent = Vector3.Cross(plane.normal, Mathf.Abs(plane.normal.y) < 0.9f ? Vector3.up : Vector3.right);
            Vector3 bitangent = Vector3.Cross(plane.normal, tangent);
            Plane local = new Plane(worldToLocal.MultiplyPoint3x4(origin), worldToLocal.MultiplyPoint3x4(origin + tangent), worldToLocal.MultiplyPoint3x4(origin + bitangent));
            // Three-point winding can flip the normal; testing the side of origin + normal
            // restores the original orientation.
            return local.GetSide(worldToLocal.MultiplyPoint3x4(origin + plane.normal)) ? local : local.flipped;
        }

        private static bool InStatic(StaticCutPiece piece, Vector3 localVertex)
        {
            // Matches by equality of local positions, so StaticVerts must hold the source mesh's
            // exact coordinates.
            return piece.StaticVerts.Contains(localVertex);
        }

        private static int SourceVertex(StaticCutPiece.MeshData half, int[] map, StaticCutPiece.SourceMeshData src, int index, StaticCutPiece piece, bool checkStatic)
        {
            if (map[index] < 0)
            {
                map[index] = half.Verts.Count;
                half.AddVert(src.Verts[index], Uv(src.Uvs, index), src.HasUv2 ? Uv(src.Uvs2, index) : Vector2.zero,
                    Normal(src, index), Tangent(src, index), VertexColor(src, index));
                if (checkStatic && InStatic(piece, src.Verts[index]))
                {
                    half.HasStatic = true;
                }
            }
            return map[index];
        }

        private static int EdgeVertex(StaticCutPiece.MeshData half, StaticCutPiece.SourceMeshData src, int a, int b, float t)
        {
            half.AddVert(Vector3.Lerp(src.Verts[a], src.Verts[b], t),
                Vector2.Lerp(Uv(src.Uvs, a), Uv(src.Uvs, b), t),
                src.HasUv2 ? Vector2.Lerp(Uv(src.Uvs2, a), Uv(src.Uvs2, b), t) : Vector2.zero,
                Vector3.Lerp(Normal(src, a), Normal(src, b), t).normalized,
                Vector4.Lerp(Tangent(src, a), Tangent(src, b), t),
                Color.Lerp(VertexColor(src, a), VertexColor(src, b), t));
            return half.Verts.Count - 1;
        }

        /// <summary>
        /// Closes the cut with a fan from the middle of the cut edges, facing along normal.
        /// </summary>
        private static void Cap(StaticCutPiece.MeshData half, List<Vector3> edges, Vector3 normal, Color color)
        {
            // Fewer than two edges cannot enclose an area.
            if (edges.Count < 4)
            {
                return;
            }
            Vector3 center = Vector3.zero;
            foreach (Vector3 p in edges)
            {
                center += p;
            }
            // The fan from the averaged endpoints closes convex outlines; a concave outline can
            // yield overlapping faces.
            center /= edges.Count;
            for (int i = 0; i + 1 < edges.Count; i += 2)
            {
                Vector3 p = edges[i], q = edges[i + 1];
                // Each fan triangle's winding is chosen per edge, because edge direction varies
                // between triangles.
                bool flip = Vector3.Dot(Vector3.Cross(p - center, q - center), normal) < 0f;
                int start = half.Verts.Count;
                half.AddVert(center, normal, color);
                half.AddVert(flip ? q : p, normal, color);
                half.AddVert(flip ? p : q, normal, color);
                half.Triangles.AddRange(new[] { start, start + 1, start + 2 });
            }
        }

        /// <summary>
        /// Missing channels fall back to zero UV, up normal, tangent (1,0,0,1) and white.
        /// </summary>
        private static Vector2 Uv(Vector2[] uvs, int i)
        {
            return uvs != null && i < uvs.Length ? uvs[i] : Vector2.zero;
        }

        private static Vector3 Normal(StaticCutPiece.SourceMeshData src, int i)
        {
            return src.Normals != null && i < src.Normals.Length ? src.Normals[i] : Vector3.up;
        }

        private static Vector4 Tangent(StaticCutPiece.SourceMeshData src, int i)
        {
            return src.Tangents != null && i < src.Tangents.Length ? src.Tangents[i] : new Vector4(1f, 0f, 0f, 1f);
        }

        private static Color VertexColor(StaticCutPiece.SourceMeshData src, int i)
        {
            return src.Colors != null && i < src.Colors.Length ? src.Colors[i] : Color.white;
        }
    }
}
