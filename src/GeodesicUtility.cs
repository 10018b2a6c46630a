using System.Collections.Generic;
using System.Linq;
using static System.Math;
using static MeshUtility.Vert;
using static MeshUtility.Edge;
using static MeshUtility.Tri;
using Map;
using devDept.Geometry;
using devDept.Eyeshot.Entities;

namespace EntityOperators
{
    public static class GeodesicUtility
    {
        /// <summary>
        /// In order to work best this method should be called after the mesh has been
        /// subdivided such that there are several triangles between one edge and the next.
        /// This will allow for the smoothest updated contour. The alternative is to call
        /// one of the subdividing method with one of the bool options turned on.
        /// 
        /// Take everything in the edge pts and project them onto the triangle pts.
        /// That is, put the edge points in the mt points forward direction and 
        /// project.
        /// Store the results in sorted order by the linear path.
        /// 
        /// Return an updated, closed contour in 3D, ordered along the triangle.
        /// </summary>
        /// <param name="edges"></param>
        /// <param name="pts"></param>
        /// <param name="mtid"></param>
        /// <returns></returns>
        public static List<Point3D> UpdateContour(IEnumerable<(int, int)> edges, MtoN<(int, int), Point3D> edge_pts, IList<IndexTriangle> mts, IList<Point3D> pts, int mtid, double tol = 0.001)
        {
            // Null inputs or an invalid mtid give null instead of a contour.
            if (edges == null || edge_pts == null ||
                mts == null || pts == null ||
                !mts.IsValidIndex(mtid))
            {
                return null;
            }
            else
            {
                var mt = mts[mtid];
                var lp = ToLinearPath(mt, pts, true);
                // The edge points' parameters are added to the triangle's own parameters, so the
                // triangle's points stay in the result.
                var t_vals = Parameterize(mt, pts, false);

                if (lp == null || t_vals == null)
                {
                    return null;
                }

                foreach (var edge in edges.Where(edge => !MeshUtility.IsInvalid(edge)))
                {
                    // An edge with equal endpoints contributes no points.
                    if (edge.Item1 != edge.Item2)
                    {
                        foreach (var p in edge_pts.Forward[edge])
                        {
                            // get this points closest t value on the lp
                            lp.ClosestPointTo(p, out var t_val);
                            t_vals.Add(t_val);
                        }
                    }
                }

                // Distinct drops only exactly equal parameters. Sorting by t puts the points in
                // order along the triangle.
                var poly_line = t_vals.Distinct().OrderBy(t => t).Select(t => lp.PointAt(t)).ToList();

                // Repeating the first point closes the contour, so the first and last entries are
                // equal.
                poly_line.Add(poly_line[0]);

                return poly_line;
            }
        }

        /// <summary>
        /// Orient the mesh associated with this road. I.E., 
        /// arbitrarily (based upon adjacency info) start
        /// on a mesh face that is good and then conduct
        /// a series of adjacency searches to orient
        /// the faces in one direction or another.
        /// </summary>
        public static void FacesOnEitherSideOfPath(Mesh mesh, IEnumerable<int> path, out List<int> forward, out List<int> reverse)
        {
            forward = null;
            reverse = null;

            if (mesh is null || path is null)
            {
                return;
            }

            var v2f = VertToMTMap(mesh);
            if (v2f == null)
            {
                return;
            }

            // A path that revisits a vertex contributes it only once here.
            var hash_path = new HashSet<int>(path);
            var gm_edges = ToEdges(hash_path, true);

            if (gm_edges is null)
            {
                return;
            }

            var geodesic_edges = new HashSet<(int, int)>(gm_edges);

            // find the candidate faces (faces that use the points)
            var candidate_faces = new HashSet<int>();

            // Every face touching any path vertex becomes a candidate, including faces on both
            // sides of the path.
            foreach (var pid in hash_path)
            {
                if (v2f.TryGetValue(pid, out var faces))
                {
                    foreach (var fid in faces)
                    {
                        candidate_faces.Add(fid);
                    }
                }
            }

            FindDisjoint(mesh.Triangles, out var real_faces, candidate_faces, geodesic_edges, 2);

            if (real_faces is null || real_faces.Count == 0)
            {
                return;
            }

            // With one group, reverse stays null. With two, the first is forward and the second is
            // reverse.
            switch (real_faces.Count)
            {
                case 1:
                    // Just forward faces
                    forward = real_faces.First();
                    break;
                case 2:
                    // Assume these are the forward and reverse, i.e. we have too many roads.
                    reverse = real_faces.Last();
                    forward = real_faces.First();
                    break;
                default:
                    // Some combination of forward and reverse and all sorts of filth.
                    forward = new List<int>();

                    // Only the first group that touches every path edge becomes reverse. Every
                    // other group joins forward, including later ones that also touch every edge.
                    foreach (var one_side in real_faces)
                    {
                        var trs = one_side.Select(mtid => mesh.Triangles[mtid]);  // side == a group of faces

                        var geodesic_exists = new HashSet<(int, int)>();

                        foreach (var tr in trs)   // got to answer the question of the geodesic in either of these directions counts
                        {
                            foreach (var e in ToEdges(tr, true))
                            {
                                if (geodesic_edges.Contains(e))
                                {
                                    geodesic_exists.Add(e);
                                }
                            }
                        }

                        // Usually the reverse ... but here is a loophole for a self intersecting geodesic path, 
                        // e.g. like a figure 8, i.e. each side accounts for all the geodesic points. Must put at
                        // least one of these in the forward parts ... 
                        if (geodesic_edges.Count == geodesic_exists.Count && reverse == null)
                        {
                            reverse = one_side;
                        }
                        else
                        {
                            forward.AddRange(one_side);
                        }
                    } // foreach real face

                    break; // any other count
            }
        }

        /// <summary>
        /// https://stackoverflow.com/questions/1596982/c-sharp-function-fails-to-properly-return-value-sometimes/1596986#1596986
        /// </summary>
        /// <param name="mesh"></param>
        /// <param name="v0"></param>
        /// <param name="v1"></param>
        /// <returns></returns>
        public static bool CheckDirection(Mesh mesh, int index, int v0, int v1)
        {
            // A value of -1 in any argument gives false.
            if (mesh != null && index != -1 && v0 != -1 && v1 != -1)
            {
                var mt = mesh.Triangles[index];

                // This is true only when v0 to v1 follows the winding V1, V2, V3. Example: for
                // triangle (4,7,9), the pairs (7,9) and (9,4) give true, and (7,4) gives false.
                return (v0 == mt.V1 && v1 == mt.V2) ||
                       (v0 == mt.V2 && v1 == mt.V3) ||
                       (v0 == mt.V3 && v1 == mt.V1);
            }

            return false;
        }
    }
}
