using devDept.Geometry;

namespace EntityOperators
{
    /// <summary>
    /// Comparisons of points.
    /// </summary>
    public static class CustomVector
    {
        /// <summary>
        /// True when a and b lie within tol of each other.
        /// </summary>
        public static bool AreTheSame(Point3D a, Point3D b, double tol)
        {
            return new Vector3D(a, b).Length <= tol;
        }
    }
}
