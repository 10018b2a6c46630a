/*
 * Checks GeodesicUtility on tiny meshes: the closed contour built around one triangle from its
 * corners and the points stored on its edges, the split of a grid's faces into the two sides of a
 * vertex path, and the winding test of a directed edge.
 */
using System.Collections.Generic;
using System.Linq;
using EntityOperators;
using Map;
using devDept.Geometry;
using devDept.Eyeshot.Entities;
using Xunit;

namespace EntityOperators.Tests
{
    public class GeodesicUtilityTests
    {
        [Fact]
        public void UpdateContour_gives_the_closed_contour_through_corners_and_edge_points_in_order()
        {
            var pts = new List<Point3D> { new Point3D(0, 0, 0), new Point3D(4, 0, 0), new Point3D(0, 3, 0) };
            var mts = new List<IndexTriangle> { new IndexTriangle(0, 1, 2) };
            // (-1, 0) and (2, 2) are not sides of the triangle, so the point (3,3,3) stored under
            // (2, 2) must not appear in the contour.
            var edges = new[] { (2, 0), (0, 1), (1, 2), (-1, 0), (2, 2) };

            var edge_pts = new MtoN<(int, int), Point3D>();
            edge_pts.Forward.Add((0, 1), new Point3D(1, 0.0001, 0));
            edge_pts.Forward.Add((1, 2), new Point3D(2, 1.5, 0));
            edge_pts.Forward.Add((2, 0), new Point3D(0, 1, 0));
            edge_pts.Forward.Add((2, 2), new Point3D(3, 3, 3));

            var contour = GeodesicUtility.UpdateContour(edges, edge_pts, mts, pts, 0);

            // The contour follows the winding 0→1→2 and not the order of edges. It starts at
            // corner 0 and is closed by corner 0 again. The edge point (1, 0.0001) is expected to
            // come out as (1, 0) on edge 0-1.
            var expected = new[] { (0, 0), (1, 0), (4, 0), (2, 1.5), (0, 3), (0, 1), (0, 0) };
            Assert.Equal(expected.Length, contour.Count);
            for (int i = 0; i < expected.Length; i++)
            {
                Assert.Equal(expected[i].Item1, contour[i].X, 9);
                Assert.Equal(expected[i].Item2, contour[i].Y, 9);
                Assert.Equal(0, contour[i].Z, 9);
            }

            // With 1, the count of mts, in place of 0, the result is null.
            Assert.Null(GeodesicUtility.UpdateContour(edges, edge_pts, mts, pts, 1));
        }

        [Fact]
        public void FacesOnEitherSideOfPath_splits_the_faces_around_a_path_across_a_grid()
        {
            // 3 x 3 vertices, row by row; each cell is cut into two triangles.
            var triangles = new List<IndexTriangle>();
            // 0, 1, 3, 4 are the lower-left corners of the four cells. The cells give triangles
            // 0-1, 2-3, 4-5 and 6-7 in that order.
            foreach (var corner in new[] { 0, 1, 3, 4 })
            {
                triangles.Add(new IndexTriangle(corner, corner + 1, corner + 4));
                triangles.Add(new IndexTriangle(corner, corner + 4, corner + 3));
            }

            // The path 1, 4, 7 is the middle column. The left cells (corners 0 and 3) are the
            // forward side, and the right cells (corners 1 and 4) are the reverse side.
            GeodesicUtility.FacesOnEitherSideOfPath(new Mesh(triangles.ToArray()), new[] { 1, 4, 7 }, out var forward, out var reverse);

            Assert.Equal(new[] { 0, 1, 4, 5 }, forward.OrderBy(mtid => mtid));
            Assert.Equal(new[] { 2, 3, 6, 7 }, reverse.OrderBy(mtid => mtid));
        }

        [Fact]
        public void CheckDirection_is_true_only_with_the_winding()
        {
            // The winding of (4, 7, 9) gives the directed edges 4→7, 7→9 and 9→4. 7→4 runs against
            // it, and triangle id -1 gives false.
            var mesh = new Mesh(new[] { new IndexTriangle(4, 7, 9) });

            Assert.True(GeodesicUtility.CheckDirection(mesh, 0, 7, 9));
            Assert.True(GeodesicUtility.CheckDirection(mesh, 0, 9, 4));
            Assert.False(GeodesicUtility.CheckDirection(mesh, 0, 7, 4));
            Assert.False(GeodesicUtility.CheckDirection(mesh, -1, 7, 9));
        }
    }
}
