using UnityEngine;
using System.Collections.Generic;
 
/// <summary>
/// Ear-clipping triangulation of a simple polygon given as an ordered outline; returns vertex
/// indices into the original point array, three per triangle.
/// </summary>
public class Triangulator
{
    private List<Vector2> m_points = new List<Vector2>();
 
    public Triangulator(Vector2[] points)
    {
        m_points = new List<Vector2>(points);
    }
 
    public int[] Triangulate()
    {
        List<int> indices = new List<int>();
 
        int n = m_points.Count;
        if (n < 3)
		{
            // Fewer than three points cannot form a triangle, so an empty index array is returned.
            return indices.ToArray();
		}		
 
        int[] V = new int[n];
        // V holds the remaining vertices in counter-clockwise order, so a clockwise outline
        // (negative area) is walked backwards.
        if (Area() > 0)
        {
            for (int v = 0; v < n; v++)
                V[v] = v;
        }
        else
        {
            for (int v = 0; v < n; v++)
                V[v] = (n - 1) - v;
        }
			
        int nv = n;
        // Each clip resets this budget; if 2*nv candidate ears in a row fail, no ear exists and
        // the partial result is returned.
        int count = 2 * nv;   // error detection
		
		int run = 0;

        for (int v = nv - 1; nv > 2; )
        {
            if ((count--) <= 0)
			{
                return indices.ToArray();   //** error - probably bad polygon!
			}
			
            int u = v;
            if (nv <= u)  
                u = 0;     //if we loop, it is u = 0;
            v = u + 1;
            if (nv <= v)
                v = 0;     //if we loop, it is v = 0;
            int w = v + 1;
            if (nv <= w)
                w = 0;     //if we loop, it is w = 0;
			
            // u, v, w are consecutive remaining vertices with wrap-around, e.g. nv=5, v=4 gives
            // u=4, v=0, w=1.
            if (Snip(u,v,w,nv,V))
            {
                int a, b, c;

				a = V[u];
                b = V[v];
                c = V[w];

				indices.Add(a);
				indices.Add(b);
				indices.Add(c);

				run++;
								
				int s, t;
				s = v;
				// Removes the clipped ear tip v from V by shifting the later entries down one.
				for(t = v+1; t<nv; t++)
				{
					V[s] = V[t];
					s++;
				}
				
				nv--;
				count = 2 * nv;
            }
        }
		
        // Reversal flips the winding of the output triangles relative to the traversal order.
        indices.Reverse();
		
        return indices.ToArray();
    }
     
    /// <summary>
    /// Shoelace formula; positive for counter-clockwise outlines.
    /// </summary>
    private float Area ()
    {
        int n = m_points.Count;
        float A = 0;
        for(int p = n - 1, q = 0; q < n; p = q++)
        {
            Vector2 pval = m_points[p];
            Vector2 qval = m_points[q];
            A += pval.x * qval.y - qval.x * pval.y;
        }
        return (A * 0.5f);
    }
    
    /*
         The snip function will check to see 
         if there is another point that falls in 
         the given triangle.
     */
    private bool Snip(int u, int v, int w, int n, int[] V)
    {
        int p;
        Vector2 A = m_points[V[u]];
        Vector2 B = m_points[V[v]];
        Vector2 C = m_points[V[w]];
        float cutoff = 0.1f;
		
        // Rejects a clockwise corner always, and a degenerate corner (cross product below Epsilon)
        // only when all three sides are longer than sqrt(0.1).
        float cross = (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x)));
        if(Mathf.Epsilon > cross && (cross < 0f || (Vector2.SqrMagnitude(A - B) > cutoff &&
		Vector2.SqrMagnitude(A - C) > cutoff && Vector2.SqrMagnitude(B - C) > cutoff)))
		{
            return false;
		}

        for(p=0;p<n;p++)
        {
            if( (p == u) || (p == v) || (p == w) ) 
				continue;
			
            Vector2 P = m_points[V[p]];
			
            if (InsideTriangle(A,B,C,P))
			{
                return false;
			}
        }
		
        return true;
    }
 
     
    /* 
        This function will determine whether a point 
        falls in a triangle
     */
    private bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
    {
        float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
        float cCROSSap, bCROSScp, aCROSSbp;

        ax = C.x - B.x; ay = C.y - B.y;
        bx = A.x - C.x; by = A.y - C.y;
        cx = B.x - A.x; cy = B.y - A.y;
        apx= P.x - A.x; apy= P.y - A.y;
        bpx= P.x - B.x; bpy= P.y - B.y;
        cpx= P.x - C.x; cpy= P.y - C.y;
 
        aCROSSbp = ax*bpy - ay*bpx;
        cCROSSap = cx*apy - cy*apx;
        bCROSScp = bx*cpy - by*cpx;
 
        // Inclusive test: points on an edge count as inside, which also blocks an ear.
        return ((aCROSSbp >= 0f) && (bCROSScp >= 0f) && (cCROSSap >= 0f));
    }
     
}
