using System.Collections.Generic;
using System.Linq;
using Map;
using EntityOperators;
using devDept.Geometry;
using devDept.Eyeshot.Entities;

/// <summary>
/// Index checks and the vertex, edge and triangle helpers of meshes.
/// </summary>
public static class MeshUtility
{
    /// <summary>
    /// True when every index lies within the list.
    /// </summary>
    public static bool IsValidIndex<T>(this IList<T> list, params int[] indices)
    {
        return indices.All(i => 0 <= i && i < list.Count);
    }

    /// <summary>
    /// True when either vertex id is negative, i.e. -1 for no vertex.
    /// </summary>
    public static bool IsInvalid((int, int) edge)
    {
        return edge.Item1 < 0 || edge.Item2 < 0;
    }

    /// <summary>
    /// True when any vertex id of the tetrahedron is negative, i.e. -1 for no vertex.
    /// </summary>
    public static bool IsInvalid((int, int, int, int) tet)
    {
        return tet.Item1 < 0 || tet.Item2 < 0 || tet.Item3 < 0 || tet.Item4 < 0;
    }

    /// return the triangle's vertex ids V1, V2, V3, and V1 again when closed
    private static int[] vertex_ids(IndexTriangle triangle, bool closed)
    {
        return closed ? new[] { triangle.V1, triangle.V2, triangle.V3, triangle.V1 } : new[] { triangle.V1, triangle.V2, triangle.V3 };
    }

    public static class Vert
    {
        /// <summary>
        /// Each vertex id to the ids of the triangles that use it; null when the mesh has no
        /// triangles.
        /// </summary>
        public static KeyedList<int, int> VertToMTMap(Mesh mesh)
        {
            if (mesh.Triangles == null)
            {
                return null;
            }

            var vert_to_mts = new KeyedList<int, int>();

            for (int mtid = 0; mtid < mesh.Triangles.Length; mtid++)
            {
                var mt = mesh.Triangles[mtid];

                vert_to_mts.Add(mt.V1, mtid);
                vert_to_mts.Add(mt.V2, mtid);
                vert_to_mts.Add(mt.V3, mtid);
            }

            return vert_to_mts;
        }
    }

    public static class Edge
    {
        /// <summary>
        /// The edges between consecutive vertices; sorted puts the smaller id of each first.
        /// </summary>
        public static List<(int, int)> ToEdges(IEnumerable<int> vertices, bool sorted)
        {
            if (vertices == null)
            {
                return null;
            }

            var vertex_list = vertices.ToList();

            return vertex_list.Zip(vertex_list.Skip(1), (v0, v1) => sorted ? GraphAlgo.edge_key(v0, v1) : (v0, v1)).ToList();
        }

        /// <summary>
        /// The triangle's edges (V1, V2), (V2, V3) and (V3, V1).
        /// </summary>
        public static List<(int, int)> ToEdges(IndexTriangle triangle, bool sorted)
        {
            return ToEdges(vertex_ids(triangle, true), sorted);
        }
    }

    public static class Tri
    {
        /// <summary>
        /// The path through the triangle's corners, back to the first when closed; null for a null
        /// triangle or an index outside pts.
        /// </summary>
        public static LinearPath ToLinearPath(IndexTriangle triangle, IList<Point3D> pts, bool closed)
        {
            var path_pts = corners(triangle, pts, closed);

            return path_pts == null ? null : new LinearPath(path_pts);
        }

        /// <summary>
        /// The corners' arc lengths along ToLinearPath's path: 0, then the running length, and the
        /// closing corner too when closed; null as ToLinearPath.
        /// </summary>
        public static List<double> Parameterize(IndexTriangle triangle, IList<Point3D> pts, bool closed)
        {
            var path_pts = corners(triangle, pts, closed);

            if (path_pts == null)
            {
                return null;
            }

            var t_vals = new List<double> { 0 };

            for (int i = 1; i < path_pts.Length; i++)
            {
                t_vals.Add(t_vals[i - 1] + new Vector3D(path_pts[i - 1], path_pts[i]).Length);
            }

            return t_vals;
        }

        /// <summary>
        /// Split the triangles mtids into connected groups: two are joined when they share at
        /// least n_shared vertices, and never across one of the sorted cut_edges.
        /// </summary>
        public static bool FindDisjoint(IList<IndexTriangle> mts, out List<List<int>> disjoint, IEnumerable<int> mtids, ISet<(int, int)> cut_edges, int n_shared)
        {
            var mtid_list = mtids.ToList();
            var joined = new List<(int, int)>();

            for (int i = 0; i < mtid_list.Count; i++)
            {
                var mt_a = mts[mtid_list[i]];

                for (int j = i + 1; j < mtid_list.Count; j++)
                {
                    var mt_b = mts[mtid_list[j]];

                    var n_common = vertex_ids(mt_a, false).Intersect(vertex_ids(mt_b, false)).Count();

                    if (n_common >= n_shared &&
                        !Edge.ToEdges(mt_a, true).Intersect(Edge.ToEdges(mt_b, true)).Any(cut_edges.Contains))
                    {
                        joined.Add((mtid_list[i], mtid_list[j]));
                    }
                }
            }

            return GraphAlgo.FindDisjoint(mtid_list, joined, out disjoint);
        }

        /// return the triangle's corner points, and the first again when closed
        private static Point3D[] corners(IndexTriangle triangle, IList<Point3D> pts, bool closed)
        {
            if (triangle is null || !pts.IsValidIndex(triangle.V1, triangle.V2, triangle.V3))
            {
                return null;
            }

            return vertex_ids(triangle, closed).Select(vid => pts[vid]).ToArray();
        }
    }
}
