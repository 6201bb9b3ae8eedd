/*
 * Turns an unordered set of edges into one ordered run of points. Endpoints are snapped to an
 * epsilon grid so that nearly equal points share an index. An undirected adjacency list is then
 * built from the edges, and a walk starts at the first edge's start point and keeps stepping to
 * the first neighbor not yet visited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EllaVio.Models;

namespace EllaVio.HelperClasses
{
    //To sort out the order of points to have lines drawn in the correct directions after deleteing
    // the redundant lines. This class is used to reconstruct the polygon by sorting the points 
    //in the correct order based on their connectivity, ensuring that lines are drawn correctly in the 3D model.
    internal static class PolygonReconstructor
    {
        public struct Edge
        {
            public PointXYZ Start;
            public PointXYZ End;
        }

        /// <summary>
        /// Returns an empty list for null or empty input. The walk stops at the first point with no
        /// unvisited neighbor, so points off that single path are not returned and a closed loop
        /// does not repeat its start. Example: edges A-B, B-C, C-A give A, B, C.
        /// </summary>
        public static List<PointXYZ> GetOrderedPoints(List<Edge> edges, double epsilon = 0.001)
        {
            if (edges == null || edges.Count == 0) return new List<PointXYZ>();

            List<PointXYZ> uniquePoints = new List<PointXYZ>();
            Dictionary<(long, long, long), int> pointToIndex = new Dictionary<(long, long, long), int>();

            // Local function to convert point to an integer index
            int GetId(PointXYZ p)
            {
                // The floor of each coordinate divided by epsilon picks a grid cell. With 0.001, x
                // = 1.0004 gives 1000 like 1.0 does, but 0.9999 gives 999, so points close
                // together across a cell border get separate ids. The first point seen in a cell
                // is the one stored.
                long x = (long)Math.Floor(p.x / epsilon);
                long y = (long)Math.Floor(p.y / epsilon);
                long z = (long)Math.Floor(p.z / epsilon);
                var key = (x, y, z);

                if (!pointToIndex.TryGetValue(key, out int index))
                {
                    index = uniquePoints.Count;
                    uniquePoints.Add(p);
                    pointToIndex.Add(key, index);
                }
                return index;
            }

            // Build Adjacency List
            Dictionary<int, List<int>> adj = new Dictionary<int, List<int>>();
            foreach (var e in edges)
            {
                int u = GetId(e.Start);
                int v = GetId(e.End);

                if (!adj.ContainsKey(u)) adj[u] = new List<int>();
                if (!adj.ContainsKey(v)) adj[v] = new List<int>();

                adj[u].Add(v);
                adj[v].Add(u);
            }

            // Traverse
            List<PointXYZ> ordered = new List<PointXYZ>();
            HashSet<int> visited = new HashSet<int>();

            // Start from the first point in the list
            int current = GetId(edges[0].Start);

            while (current != -1)
            {
                // Marking each point visited stops it from being output twice and ends the loop,
                // since every pass adds a new point.
                visited.Add(current);
                ordered.Add(uniquePoints[current]);

                int next = -1;
                if (adj.ContainsKey(current))
                {
                    // Neighbors are tried in the order their edges were added, so the walking
                    // direction depends on the order of the input edges.
                    foreach (var neighbor in adj[current])
                    {
                        if (!visited.Contains(neighbor))
                        {
                            next = neighbor;
                            break;
                        }
                    }
                }
                current = next;
            }

            return ordered;
        }
    }
}
