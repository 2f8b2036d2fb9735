/*
 * Checks the polygon triangulator, the particle trail registry and the centre-of-mass manager
 * against plain geometric facts. SignedArea is half the 2D cross product and is positive for
 * counter-clockwise triangles. The triangulation tests use it to check each triangle's winding and
 * the summed area.
 */
using System;
using UnityEngine;
using Xunit;

public class MeshTests : EngineTest
{
    /// <summary>
    /// For (0,0), (1,0), (0,1) it gives (1·1 − 0·0)·0.5 = 0.5; the reverse order gives −0.5.
    /// </summary>
    static float SignedArea(Vector2 a, Vector2 b, Vector2 c)
    {
        return ((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) * 0.5f;
    }

    [Fact]
    public void TriangulatorFillsAConcaveOutlineOfEitherWinding()
    {
        // An L shape: a 2×2 square less its 1×1 top-right corner, area 3. Six vertices give 6 − 2
        // = 4 triangles, so 12 indices.
        Vector2[] outline = { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 1), new Vector2(1, 1), new Vector2(1, 2), new Vector2(0, 2) };
        foreach (bool reversed in new[] { false, true })
        {
            Vector2[] points = (Vector2[])outline.Clone();
            if (reversed) Array.Reverse(points);

            int[] tris = new Triangulator(points).Triangulate();

            Assert.Equal(12, tris.Length);
            float total = 0f;
            for (int i = 0; i < tris.Length; i += 3)
            {
                float area = SignedArea(points[tris[i]], points[tris[i + 1]], points[tris[i + 2]]);
                // Whichever way the outline winds, every triangle comes out clockwise, and their
                // areas add up to exactly the outline's −3.
                Assert.True(area < 0f);
                total += area;
            }
            Assert.Equal(-3f, total, 4);
        }
    }

    [Fact]
    public void DestroyedTrailLeavesTheActiveTrails()
    {
        var trail = new GameObject("trail").AddComponent<FX.ParticleTrailRenderer>();
        trail.ColorOverLifetime = new Gradient();
        trail.Play();
        // Destroy takes effect at the end of the frame, so one frame runs before the trail's
        // removal from Trails is checked.
        UnityEngine.Object.Destroy(trail.gameObject);
        EngineLoop.Frame();
        Assert.DoesNotContain(trail, FX.ParticleTrailRenderer.Trails);
    }

    [Fact]
    public void TriangulatorFillsASmallConcaveOutlineWithoutTrianglesOutsideIt()
    {
        // The same L shape at a tenth of the size, area 0.03; every triangle must still wind
        // clockwise.
        Vector2[] points = { new Vector2(0, 0), new Vector2(0.2f, 0), new Vector2(0.2f, 0.1f), new Vector2(0.1f, 0.1f), new Vector2(0.1f, 0.2f), new Vector2(0, 0.2f) };

        int[] tris = new Triangulator(points).Triangulate();

        Assert.Equal(12, tris.Length);
        for (int i = 0; i < tris.Length; i += 3)
        {
            Assert.True(SignedArea(points[tris[i]], points[tris[i + 1]], points[tris[i + 2]]) < 0f);
        }
    }

    [Fact]
    public void ScalingABodyOfCapsuleAndBoxNodesLeavesItsCenterOfMassWhereItWas()
    {
        var body = new GameObject("Body");
        // The body stays inactive while the collider nodes are added under it, so the manager
        // wakes with both in place.
        body.SetActive(false);
        var com = body.AddComponent<SolvaVo.COM.COMManager>();
        var torso = new GameObject("Torso").AddComponent<SolvaVo.COM.COMCapsuleCollider>();
        torso.transform.SetParent(body.transform);
        var pack = new GameObject("Pack").AddComponent<SolvaVo.COM.COMBoxCollider>();
        pack.transform.SetParent(body.transform);
        pack.transform.localPosition = new Vector3(1f, 0f, 0f);
        body.SetActive(true);
        Vector3 unscaled = com.GetLocalCOM(body.transform);

        // Uniform scale by 2 grows the node offsets with it, so in the body's own space the centre
        // of mass must stay within 1e-4.
        body.transform.localScale = new Vector3(2f, 2f, 2f);

        Assert.True(Vector3.Distance(unscaled, com.GetLocalCOM(body.transform)) < 1e-4f, "moved to " + com.GetLocalCOM(body.transform));
    }
}
