// A stand-in for devDept Eyeshot's types of these names in devDept.Geometry: only the members
// that the library calls, and the constructors a caller needs to make them.
using System;

namespace devDept.Geometry
{
    /// <summary>
    /// A point in 3D.
    /// </summary>
    public class Point3D
    {
        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        /// <summary>
        /// The point of the segment nearest to this point, clamped to the segment's ends.
        /// </summary>
        public Point3D ProjectTo(Segment3D segment)
        {
            var direction = new Vector3D(segment.P0, segment.P1);
            var length_squared = direction.Dot(direction);

            if (length_squared == 0)
            {
                return segment.P0;
            }

            var s = Math.Clamp(new Vector3D(segment.P0, this).Dot(direction) / length_squared, 0, 1);

            return segment.Interpolate(s);
        }
    }

    /// <summary>
    /// A vector in 3D.
    /// </summary>
    public class Vector3D
    {
        /// <summary>
        /// The vector from one point to another: to less from.
        /// </summary>
        public Vector3D(Point3D from, Point3D to)
        {
            X = to.X - from.X;
            Y = to.Y - from.Y;
            Z = to.Z - from.Z;
        }

        internal double X { get; }

        internal double Y { get; }

        internal double Z { get; }

        public double Length => Math.Sqrt(Dot(this));

        /// <summary>
        /// True when a and b point the same or the opposite way within tol: |a x b| &lt;= tol |a| |b|.
        /// </summary>
        public static bool AreParallel(Vector3D a, Vector3D b, double tol)
        {
            var cross_x = a.Y * b.Z - a.Z * b.Y;
            var cross_y = a.Z * b.X - a.X * b.Z;
            var cross_z = a.X * b.Y - a.Y * b.X;

            return Math.Sqrt(cross_x * cross_x + cross_y * cross_y + cross_z * cross_z) <= tol * a.Length * b.Length;
        }

        internal double Dot(Vector3D other)
        {
            return X * other.X + Y * other.Y + Z * other.Z;
        }
    }

    /// <summary>
    /// The line segment from P0 to P1.
    /// </summary>
    public class Segment3D
    {
        public Segment3D(Point3D p0, Point3D p1)
        {
            P0 = p0;
            P1 = p1;
        }

        internal Point3D P0 { get; }

        internal Point3D P1 { get; }

        /// <summary>
        /// The point at the fraction s of the way from P0 to P1.
        /// </summary>
        internal Point3D Interpolate(double s)
        {
            return new Point3D(P0.X + s * (P1.X - P0.X), P0.Y + s * (P1.Y - P0.Y), P0.Z + s * (P1.Z - P0.Z));
        }
    }

    /// <summary>
    /// A plane through Origin with the normal AxisZ.
    /// </summary>
    public class Plane
    {
        public Plane(Point3D origin, Vector3D normal)
        {
            Origin = origin;
            AxisZ = normal;
        }

        public Point3D Origin { get; }

        public Vector3D AxisZ { get; }

        /// <summary>
        /// The signed distance of the point from the plane, along the normal.
        /// </summary>
        public double DistanceTo(Point3D point)
        {
            return new Vector3D(Origin, point).Dot(AxisZ) / AxisZ.Length;
        }
    }

    /// <summary>
    /// A triangle as three vertex ids.
    /// </summary>
    public class IndexTriangle
    {
        public IndexTriangle(int v1, int v2, int v3)
        {
            V1 = v1;
            V2 = v2;
            V3 = v3;
        }

        public int V1 { get; }

        public int V2 { get; }

        public int V3 { get; }
    }
}
