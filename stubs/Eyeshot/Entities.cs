// A stand-in for devDept Eyeshot's types of these names in devDept.Eyeshot.Entities: only the
// members that the library calls, and the constructors a caller needs to make them.
using System;
using devDept.Geometry;

namespace devDept.Eyeshot.Entities
{
    /// <summary>
    /// A triangle mesh, of which only the triangles are read.
    /// </summary>
    public class Mesh
    {
        public Mesh(IndexTriangle[] triangles)
        {
            Triangles = triangles;
        }

        public IndexTriangle[] Triangles { get; }
    }

    /// <summary>
    /// A polyline through its points, parameterized by the arc length from the first point.
    /// </summary>
    public class LinearPath
    {
        private readonly Point3D[] points;

        public LinearPath(params Point3D[] points)
        {
            this.points = points;
        }

        /// <summary>
        /// The parameter t of the path's point nearest p.
        /// </summary>
        public bool ClosestPointTo(Point3D p, out double t)
        {
            t = 0;

            var best_distance = double.MaxValue;
            var start = 0.0;

            for (int i = 1; i < points.Length; i++)
            {
                var nearest = p.ProjectTo(new Segment3D(points[i - 1], points[i]));
                var distance = new Vector3D(p, nearest).Length;

                if (distance < best_distance)
                {
                    best_distance = distance;
                    t = start + new Vector3D(points[i - 1], nearest).Length;
                }

                start += new Vector3D(points[i - 1], points[i]).Length;
            }

            return true;
        }

        /// <summary>
        /// The point at arc length t, clamped to the path's ends.
        /// </summary>
        public Point3D PointAt(double t)
        {
            for (int i = 1; i < points.Length; i++)
            {
                var length = new Vector3D(points[i - 1], points[i]).Length;

                if (t <= length && length > 0)
                {
                    return new Segment3D(points[i - 1], points[i]).Interpolate(Math.Max(t, 0) / length);
                }

                t -= length;
            }

            return points[points.Length - 1];
        }
    }
}
