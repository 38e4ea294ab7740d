// Stand-in for the FarseerPhysics library, written for the game's calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common.Decomposition
{
    // Not Bayazit's algorithm: ear clipping into triangles, then neighbouring pieces are merged
    // across their shared diagonal while the result stays convex (Hertel-Mehlhorn).
    public static class BayazitDecomposer
    {
        private const float Tolerance = 1e-5f;

        /// <summary>
        /// Pieces are merged with no cap on their vertex count. The library's partition splits any
        /// convex result with more than its maximum polygon vertex count into halves.
        /// </summary>
        public static List<Vertices> ConvexPartition(Vertices vertices)
        {
            List<Vector2> points = Clean(vertices);
            List<Vertices> result = new List<Vertices>();
            if (points.Count < 3)
            {
                return result;
            }
            List<int> all = new List<int>();
            for (int i = 0; i < points.Count; i++)
            {
                all.Add(i);
            }
            List<List<int>> pieces = IsConvex(points, all) ? new List<List<int>> { all } : Triangulate(points);
            Merge(points, pieces);
            foreach (List<int> piece in pieces)
            {
                List<Vector2> corners = new List<Vector2>();
                foreach (int index in piece)
                {
                    corners.Add(points[index]);
                }
                corners = DropStraight(corners);
                if (corners.Count >= 3)
                {
                    result.Add(new Vertices(corners));
                }
            }
            return result;
        }

        // Counter-clockwise copy without repeated or straight-angle vertices.
        private static List<Vector2> Clean(Vertices vertices)
        {
            Vertices copy = new Vertices(vertices);
            copy.ForceCounterClockWise();
            List<Vector2> points = new List<Vector2>();
            foreach (Vector2 p in copy)
            {
                if (points.Count == 0 || points[points.Count - 1] != p)
                {
                    points.Add(p);
                }
            }
            while (points.Count > 1 && points[0] == points[points.Count - 1])
            {
                points.RemoveAt(points.Count - 1);
            }
            return DropStraight(points);
        }

        private static List<Vector2> DropStraight(List<Vector2> points)
        {
            List<Vector2> result = new List<Vector2>(points);
            bool removed = true;
            while (removed && result.Count > 3)
            {
                removed = false;
                for (int i = 0; i < result.Count; i++)
                {
                    Vector2 a = result[(i + result.Count - 1) % result.Count];
                    Vector2 b = result[(i + 1) % result.Count];
                    if (Math.Abs(Turn(a, result[i], b)) <= Tolerance * (result[i] - a).Length() * (b - result[i]).Length())
                    {
                        result.RemoveAt(i);
                        removed = true;
                        break;
                    }
                }
            }
            return result;
        }

        // Positive when a -> b -> c turns left (counter-clockwise).
        private static float Turn(Vector2 a, Vector2 b, Vector2 c)
        {
            Vector2 u = b - a;
            Vector2 v = c - b;
            return u.X * v.Y - u.Y * v.X;
        }

        private static bool IsConvex(List<Vector2> points, List<int> piece)
        {
            int n = piece.Count;
            for (int i = 0; i < n; i++)
            {
                Vector2 a = points[piece[(i + n - 1) % n]];
                Vector2 b = points[piece[i]];
                Vector2 c = points[piece[(i + 1) % n]];
                if (Turn(a, b, c) < -Tolerance * (b - a).Length() * (c - b).Length())
                {
                    return false;
                }
            }
            return true;
        }

        private static List<List<int>> Triangulate(List<Vector2> points)
        {
            List<List<int>> triangles = new List<List<int>>();
            List<int> ring = new List<int>();
            for (int i = 0; i < points.Count; i++)
            {
                ring.Add(i);
            }
            while (ring.Count > 3)
            {
                int n = ring.Count;
                int ear = -1;
                int mostConvex = 0;
                float bestTurn = float.MinValue;
                for (int k = 0; k < n && ear < 0; k++)
                {
                    Vector2 a = points[ring[(k + n - 1) % n]];
                    Vector2 b = points[ring[k]];
                    Vector2 c = points[ring[(k + 1) % n]];
                    float turn = Turn(a, b, c);
                    if (turn > bestTurn)
                    {
                        bestTurn = turn;
                        mostConvex = k;
                    }
                    if (turn > 0 && !AnyInside(points, ring, k))
                    {
                        ear = k;
                    }
                }
                if (ear < 0)
                {
                    // Degenerate input: cut the most convex corner anyway.
                    ear = mostConvex;
                }
                if (bestTurn > 0 || ear != mostConvex)
                {
                    triangles.Add(new List<int> { ring[(ear + n - 1) % n], ring[ear], ring[(ear + 1) % n] });
                }
                ring.RemoveAt(ear);
            }
            triangles.Add(ring);
            return triangles;
        }

        // Whether another vertex of the ring lies in or on the triangle cut at ring position k.
        private static bool AnyInside(List<Vector2> points, List<int> ring, int k)
        {
            int n = ring.Count;
            Vector2 a = points[ring[(k + n - 1) % n]];
            Vector2 b = points[ring[k]];
            Vector2 c = points[ring[(k + 1) % n]];
            for (int j = 0; j < n; j++)
            {
                Vector2 p = points[ring[j]];
                if (p == a || p == b || p == c)
                {
                    continue;
                }
                if (Turn(a, b, p) >= 0 && Turn(b, c, p) >= 0 && Turn(c, a, p) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        private static void Merge(List<Vector2> points, List<List<int>> pieces)
        {
            bool merged = true;
            while (merged)
            {
                merged = false;
                for (int i = 0; i < pieces.Count && !merged; i++)
                {
                    for (int j = i + 1; j < pieces.Count && !merged; j++)
                    {
                        List<int> joined = Join(pieces[i], pieces[j]);
                        if (joined != null && IsConvex(points, joined))
                        {
                            pieces[i] = joined;
                            pieces.RemoveAt(j);
                            merged = true;
                        }
                    }
                }
            }
        }

        // The union of two pieces sharing an edge (p has a->b where q has b->a), or null.
        private static List<int> Join(List<int> p, List<int> q)
        {
            for (int i = 0; i < p.Count; i++)
            {
                int a = p[i];
                int b = p[(i + 1) % p.Count];
                for (int j = 0; j < q.Count; j++)
                {
                    if (q[j] != b || q[(j + 1) % q.Count] != a)
                    {
                        continue;
                    }
                    List<int> joined = new List<int>();
                    for (int k = 0; k < p.Count; k++)
                    {
                        joined.Add(p[(i + 1 + k) % p.Count]);
                    }
                    for (int k = 2; k < q.Count; k++)
                    {
                        joined.Add(q[(j + k) % q.Count]);
                    }
                    return joined;
                }
            }
            return null;
        }
    }
}
