/*
 * Checks Filter's helpers on small hand-built inputs: whether one segment lies on another, whether
 * two planes are the same, renumbering triangles or tetrahedra so that only the points they use
 * remain, and rounding a point. Point lists come from points(count), so an expected output list
 * can be written as entries of the input list.
 */
using System.Collections.Generic;
using System.Linq;
using EntityOperators;
using devDept.Geometry;
using Xunit;

namespace EntityOperators.Tests
{
    public class FilterTests
    {
        /// <summary>
        /// Point i sits at (i, 0, 0). Point3D has no Equals of its own, so the list assertions
        /// below compare references and expect the very input objects in the output.
        /// </summary>
        private static List<Point3D> points(int count)
        {
            return Enumerable.Range(0, count).Select(i => new Point3D(i, 0, 0)).ToList();
        }

        [Fact]
        public void EdgesOverlap_is_true_only_for_a_segment_lying_on_the_other()
        {
            // b0 to b1 runs from (0,0,0) to (4,2,0).
            var b0 = new Point3D(0, 0, 0);
            var b1 = new Point3D(4, 2, 0);

            // (1, 0.5) to (3, 1.5) lies inside b0-b1, so the result is true.
            Assert.True(Filter.EdgesOverlap(new Point3D(1, 0.5, 0), new Point3D(3, 1.5, 0), b0, b1));
            // (6, 3) is on the same line but beyond b1, so the result is false.
            Assert.False(Filter.EdgesOverlap(new Point3D(1, 0.5, 0), new Point3D(6, 3, 0), b0, b1));
            // A zero-length segment at (2, 1, 0), the midpoint of b0-b1, is expected to give
            // false.
            Assert.False(Filter.EdgesOverlap(new Point3D(2, 1, 0), new Point3D(2, 1, 0), b0, b1));
        }

        [Fact]
        public void PlanesOverlap_is_true_only_for_the_same_plane()
        {
            var plane = new Plane(new Point3D(0, 0, 1), new Vector3D(new Point3D(0, 0, 0), new Point3D(0, 0, 1)));
            // flipped is still the plane z = 1: its origin differs and its normal points down with
            // length 2. The result is expected to be true, so neither the normal's sign or length
            // nor the choice of origin matters.
            var flipped = new Plane(new Point3D(5, -3, 1), new Vector3D(new Point3D(0, 0, 0), new Point3D(0, 0, -2)));
            var parallel = new Plane(new Point3D(0, 0, 1.5), new Vector3D(new Point3D(0, 0, 0), new Point3D(0, 0, 1)));

            Assert.True(Filter.PlanesOverlap(plane, flipped));
            Assert.False(Filter.PlanesOverlap(plane, parallel));
            Assert.False(Filter.PlanesOverlap(plane, null));
        }

        [Fact]
        public void FilterOutUnusedVertices_renumbers_in_order_of_first_use_and_drops_invalid_triangles()
        {
            var ipts = points(10);
            // (8, 3, 10) uses index 10, past the ten points, so it is dropped. The ids are
            // renumbered by first use: 7, 3, 9, 4 become 0, 1, 2, 3, which gives (0,1,2) and
            // (1,2,3).
            var imts = new List<IndexTriangle> { new IndexTriangle(7, 3, 9), new IndexTriangle(3, 9, 4), new IndexTriangle(8, 3, 10) };

            Assert.True(Filter.FilterOutUnusedVertices(imts, ipts, out var omts, out var opts));

            Assert.Equal(new[] { (0, 1, 2), (1, 2, 3) }, omts.Select(mt => (mt.V1, mt.V2, mt.V3)));
            Assert.Equal(new[] { ipts[7], ipts[3], ipts[9], ipts[4] }, opts);
        }

        [Fact]
        public void FilterOutUnusedVertices_with_a_map_gives_ascending_ids_and_minus_one_for_unused_points()
        {
            var ipts = points(5);
            // (4, 1, 5) uses 5, past the five points, so it is dropped. With the map out, new ids
            // follow old ids in ascending order: 1→0, 3→1, 4→2. So (4,1,3) becomes (2,0,1).
            var imts = new List<IndexTriangle> { new IndexTriangle(4, 1, 3), new IndexTriangle(4, 1, 5) };

            Assert.True(Filter.FilterOutUnusedVertices(imts, ipts, out var omts, out var opts, out int[] v2v));

            Assert.Equal(new[] { -1, 0, -1, 1, 2 }, v2v);
            Assert.Equal(new[] { (2, 0, 1) }, omts.Select(mt => (mt.V1, mt.V2, mt.V3)));
            Assert.Equal(new[] { ipts[1], ipts[3], ipts[4] }, opts);

            // A null point maps to -1 and drops the triangles that use it.
            ipts = points(4);
            // Triangle (0, 1, 2) uses the null point 0, so it is dropped. Points 1, 2, 3 become 0,
            // 1, 2.
            ipts[0] = null;
            imts = new List<IndexTriangle> { new IndexTriangle(1, 2, 3), new IndexTriangle(0, 1, 2) };

            Assert.True(Filter.FilterOutUnusedVertices(imts, ipts, out omts, out opts, out v2v));

            Assert.Equal(new[] { -1, 0, 1, 2 }, v2v);
            Assert.Equal(new[] { (0, 1, 2) }, omts.Select(mt => (mt.V1, mt.V2, mt.V3)));
        }

        [Fact]
        public void FilterOutUnusedVertices_of_tetrahedra_drops_unused_points_and_tetrahedra_with_minus_one()
        {
            var ipts = points(6);
            // (0, -1, 2, 3) has -1 and (5, 1, 3, 6) uses 6, past the six points, so both are
            // dropped. Points 0 and 2 map to -1 because only the dropped tetrahedron used them.
            // Points 1, 3, 4, 5 become 0 to 3.
            var itets = new List<(int, int, int, int)> { (5, 1, 3, 4), (0, -1, 2, 3), (5, 1, 3, 6) };

            Assert.True(Filter.FilterOutUnusedVertices(itets, ipts, out var otets, out var opts, out List<int> v2v));

            Assert.Equal(new[] { -1, 0, -1, 1, 2, 3 }, v2v);
            Assert.Equal(new[] { (3, 0, 1, 2) }, otets);
            Assert.Equal(new[] { ipts[1], ipts[3], ipts[4], ipts[5] }, opts);

            // A null point maps to -1 and drops the tetrahedra that use it.
            ipts = points(5);
            ipts[0] = null;
            itets = new List<(int, int, int, int)> { (1, 2, 3, 4), (0, 1, 2, 3) };

            Assert.True(Filter.FilterOutUnusedVertices(itets, ipts, out otets, out opts, out v2v));

            Assert.Equal(new[] { -1, 0, 1, 2, 3 }, v2v);
            Assert.Equal(new[] { (0, 1, 2, 3) }, otets);
        }

        [Fact]
        public void RoundedOffPoint3D_rounds_to_the_decimals_with_midpoints_to_even()
        {
            // -0.125 lies exactly halfway between -0.13 and -0.12 and rounds to the even -0.12.
            // 1.23456 rounds to 1.23.
            var rounded = Filter.RoundedOffPoint3D(new Point3D(1.23456, -0.125, 7), 2);

            Assert.Equal((1.23, -0.12, 7.0), (rounded.X, rounded.Y, rounded.Z));
            Assert.Null(Filter.RoundedOffPoint3D(null, 2));
        }
    }
}
