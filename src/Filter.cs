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
    /// <summary>
    /// Geometric filters.
    /// </summary>
    public static class Filter
    {
        /// <summary>
        /// Line segments a0a1 and b0b1 overlap.
        /// That is, 
        ///     a0 and a1 are on b0b1.
        /// </summary>
        /// <param name="a0"></param>
        /// <param name="a1"></param>
        /// <param name="b0"></param>
        /// <param name="b1"></param>
        /// <returns></returns>
        public static bool EdgesOverlap(Point3D a0, Point3D a1, Point3D b0, Point3D b1)
        {
            // A segment whose endpoints coincide within 1e-06 has no direction to project onto, so
            // either one being degenerate means no overlap.
            if (CustomVector.AreTheSame(a0, a1, 1e-06) || CustomVector.AreTheSame(b0, b1, 1e-06))
            {
                return false;
            }

            var segment_b = new Segment3D(b0, b1);

            var a0_a1_proj0 = new Vector3D(a0.ProjectTo(segment_b), a0);
            var a0_a1_proj1 = new Vector3D(a1.ProjectTo(segment_b), a1);

            // Both endpoints of a0a1 must sit on segment_b within a combined distance of 2.2e-13,
            // far tighter than the 1e-06 used for the degenerate test.
            return (a0_a1_proj0.Length + a0_a1_proj1.Length) < 2.220446049250313e-13;
        }

        /// <summary>
        /// Check coincidence of two planes: origin distance and normal direction.
        /// </summary>
        /// <param name="plane_a"></param>
        /// <param name="plane_b"></param>
        /// <param name="tol"></param>
        /// <returns></returns>
        public static bool PlanesOverlap(Plane plane_a, Plane plane_b, double tol = 0.0001)
        {
            // A missing plane or a missing normal counts as no overlap rather than an error.
            if (plane_a?.AxisZ == null || plane_b?.AxisZ == null)
            {
                return false;
            }

            // Only plane_b's origin is measured, and only against plane_a; tol bounds both the
            // normal test and that distance.
            return Vector3D.AreParallel(plane_a.AxisZ, plane_b.AxisZ, tol) &&
                   Abs(plane_a.DistanceTo(plane_b.Origin)) < tol;
        }

        /// <summary>
        /// Renumbers vertices in order of first use across the valid triangles, reading V1, V2, V3
        /// in turn. Example: triangles (7,3,9) and (3,9,4) become (0,1,2) and (1,2,3), with opts =
        /// [p7, p3, p9, p4]. Invalid triangles are dropped and add no vertices.
        /// </summary>
        public static bool FilterOutUnusedVertices(IList<IndexTriangle> imts, IList<Point3D> ipts, out List<IndexTriangle> omts, out List<Point3D> opts)
        {
            omts = null;
            opts = null;

            if (imts == null || ipts == null)
            {
                return false;
            }

            // This count only sizes the collections below.
            var n_mts = imts.Count(triangle => is_valid(triangle));

            var old_vid_to_new_vid_map = new Dictionary<int, int>(n_mts);

            omts = new List<IndexTriangle>(n_mts);

            foreach (var triangle in imts)
            {
                if (is_valid(triangle))
                {
                    omts.Add(new IndexTriangle(
                        v(triangle.V1),
                        v(triangle.V2),
                        v(triangle.V3)
                        )
                    );
                }
            }

            // Every new id is below the map count, so the loop overwrites each default slot.
            opts = Enumerable.Repeat(default(Point3D), old_vid_to_new_vid_map.Count).ToList();

            foreach (var keyval in old_vid_to_new_vid_map)
            {
                opts[keyval.Value] = ipts[keyval.Key];
            }

            // Success needs at least one triangle and three points.
            return omts.Count > 0 && opts.Count >= 3;

            /// return a valid new vertex id given an old one
            int v(int old_vid)
            {
                if (!old_vid_to_new_vid_map.TryGetValue(old_vid, out var new_vid))
                {
                    // The next id is the current map size, so ids stay dense from 0.
                    old_vid_to_new_vid_map.Add(old_vid, new_vid = old_vid_to_new_vid_map.Count);
                }

                return new_vid;
            }

            /// check validity of the triangle
            bool is_valid(IndexTriangle triangle)
            {
                // A null triangle, an out-of-range index or a null point drops the whole triangle.
                if (triangle is null ||
                    !ipts.IsValidIndex(triangle.V1) ||
                    !ipts.IsValidIndex(triangle.V2) ||
                    !ipts.IsValidIndex(triangle.V3))
                {
                    return false;
                }

                return !(ipts[triangle.V1] is null) &&
                       !(ipts[triangle.V2] is null) &&
                       !(ipts[triangle.V3] is null);
            }
        }

        /// <summary>
        /// Filter out all unused vertices based upon the passed tris.
        /// Return true if there is at least one triangle and three
        /// valid points.
        /// Pass out the vertex to vertex map as well. Because we 
        /// already know all of the filtering, we can return the
        /// map in this call as opposed to throwing it away and
        /// redoing it in another method.
        /// </summary>
        /// <param name="imts"></param>
        /// <param name="ipts"></param>
        /// <param name="omts"></param>
        /// <param name="opts"></param>
        /// <returns></returns>
        public static bool FilterOutUnusedVertices(IList<IndexTriangle> imts, IList<Point3D> ipts,
            out List<IndexTriangle> omts, out List<Point3D> opts, out int[] v2v)
        {
            omts = null;
            opts = null;
            v2v = null;

            if (imts == null || ipts == null)
            {
                return false;
            }

            // start off marking all points as unused, i.e. = -1
            v2v = Enumerable.Repeat(-1, ipts.Count).ToArray();

            // Triangles with an out-of-range index mark nothing. A marked entry holds its own
            // index, and the renumbering loop relies on that.
            foreach (var mt in imts.Where(mt => mt != null &&
                                  ipts.IsValidIndex(mt.V1, mt.V2, mt.V3)))
            {
                // mark the vertices in question as used
                v2v[mt.V1] = mt.V1; // start off using the current i in v2v as the key
                v2v[mt.V2] = mt.V2;
                v2v[mt.V3] = mt.V3;
            }

            // filter out the unused vertices
            opts = new List<Point3D>();

            int new_vert = 0;

            // The Where runs lazily over v2v while it is rewritten. Each write lands on the entry
            // just read, whose value equals its position, so v is also the old id. New ids ascend
            // with old ids. Example: with 5 points of which 1, 3 and 4 are used, v2v becomes [-1,
            // 0, -1, 1, 2].
            foreach (var v in v2v.Where(v => v != -1))
            {
                var p = ipts[v];

                if (p != null)
                {
                    v2v[v] = new_vert++; // update the vertex id
                    opts.Add(p);       // add the point to the new list
                }
                else
                {
                    v2v[v] = -1; // a null point is unused
                }
            }

            // build the new surface triangles and change the indexes accordingly.
            omts = new List<IndexTriangle>();

            foreach (var mt in imts)
            {
                if (mt != null && ipts.IsValidIndex(mt.V1, mt.V2, mt.V3))
                {
                    var new_v1 = v2v[mt.V1];
                    var new_v2 = v2v[mt.V2];
                    var new_v3 = v2v[mt.V3];

                    // A corner mapped to -1 drops the triangle.
                    if (new_v1 != -1 && new_v2 != -1 && new_v3 != -1)
                    {
                        omts.Add(new IndexTriangle(new_v1, new_v2, new_v3));
                    }
                }
            }

            // On success v2v has one entry per input point, holding the new id or -1.
            return omts != null && omts.Count > 0 &&
                   opts != null && opts.Count >= 3 &&
                   v2v != null && v2v.Length == ipts.Count;
        }

        /// <summary>
        /// Filter out all unused vertices based upon the passed tets.
        /// Return true if there is at least one tetrahedral and four
        /// valid points.
        /// Pass out the vertex to vertex map as well. Because we 
        /// already know all of the filtering, we can return the
        /// map in this call as opposed to throwing it away and
        /// redoing it in another method.
        /// </summary>
        /// <param name="itets"></param>
        /// <param name="ipts"></param>
        /// <param name="otets"></param>
        /// <param name="opts"></param>
        /// <returns></returns>
        public static bool FilterOutUnusedVertices(IList<(int, int, int, int)> itets, IList<Point3D> ipts,
            out List<(int, int, int, int)> otets, out List<Point3D> opts, out List<int> v2v)
        {
            otets = null;
            opts = null;
            v2v = null;

            if (itets == null || ipts == null)
            {
                return false;
            }

            // start off marking all points as unused, i.e. = -1
            v2v = ipts.Select(v => -1).ToList();

            foreach (var tet in itets)
            {
                if (MeshUtility.IsInvalid(tet) ||
                    !ipts.IsValidIndex(tet.Item1, tet.Item2, tet.Item3, tet.Item4))
                {
                    continue;
                }

                // mark the vertices in question as used
                v2v[tet.Item1] = tet.Item1;
                v2v[tet.Item2] = tet.Item2;
                v2v[tet.Item3] = tet.Item3;
                v2v[tet.Item4] = tet.Item4;
            }

            // filter out the unused vertices
            opts = new List<Point3D>();

            // ToArray takes the used old ids before any are rewritten. Each new id is the count of
            // points already kept, so ids are dense and ascend with old ids.
            foreach (var v in v2v.Where(v => v != -1).ToArray())
            {
                var p = ipts[v];

                if (p != null)
                {
                    v2v[v] = opts.Count; // update the vertex id
                    opts.Add(p);       // add the point to the new list
                }
                else
                {
                    v2v[v] = -1; // a null point is unused
                }
            }

            // build the new tetrahedra and change the indexes accordingly.
            otets = new List<(int, int, int, int)>();

            foreach (var tet in itets)
            {
                if (!MeshUtility.IsInvalid(tet) && ipts.IsValidIndex(tet.Item1, tet.Item2, tet.Item3, tet.Item4))
                {
                    var new_v1 = v2v[tet.Item1];
                    var new_v2 = v2v[tet.Item2];
                    var new_v3 = v2v[tet.Item3];
                    var new_v4 = v2v[tet.Item4];

                    if (new_v1 != -1 && new_v2 != -1 && new_v3 != -1 && new_v4 != -1)
                    {
                        otets.Add((new_v1, new_v2, new_v3, new_v4));
                    }
                }
            }

            // Success needs at least one tetrahedron and four points.
            return otets != null && otets.Count > 0 &&
                   opts != null && opts.Count >= 4 &&
                   v2v != null && v2v.Count == ipts.Count;
        }

        /// <summary>
        /// https://stackoverflow.com/questions/374316/round-a-double-to-x-direction_decimal_places.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public static Point3D RoundedOffPoint3D(Point3D input, int decimals)
        {
            Point3D result = null;

            // A null point gives null.
            if (input != null)
            {
                // Math.Round sends midpoints to even, e.g. 2.5 with 0 decimals gives 2. A decimals
                // value outside 0..15 throws ArgumentOutOfRangeException.
                result = new Point3D(Round(input.X, decimals), Round(input.Y, decimals), Round(input.Z, decimals));
            }

            return result;
        }
    } // end of Filter class
}
