// Stand-in for the AutoCAD host's geometry API (Autodesk.AutoCAD.Geometry): plain value types
// with the members that the plug-ins call. Not the host's code.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public Point3d(double[] xyz) : this(xyz[0], xyz[1], xyz[2]) { }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Point3d Origin => new Point3d(0, 0, 0);
        public double DistanceTo(Point3d p) => (p - this).Length;
        public Point3d Add(Vector3d v) => this + v;
        public Vector3d GetAsVector() => new Vector3d(X, Y, Z);
        public Point3d TransformBy(Matrix3d m) => m.Apply(this);
        public bool IsEqualTo(Point3d p) => DistanceTo(p) <= Tolerance.Global.EqualPoint;
        public bool IsEqualTo(Point3d p, Tolerance t) => DistanceTo(p) <= t.EqualPoint;
        public double[] ToArray() => new[] { X, Y, Z };
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point3d operator +(Point3d a, Vector3d v) => new Point3d(a.X + v.X, a.Y + v.Y, a.Z + v.Z);
        public static Point3d operator -(Point3d a, Vector3d v) => new Point3d(a.X - v.X, a.Y - v.Y, a.Z - v.Z);
        public static bool operator ==(Point3d a, Point3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Point3d a, Point3d b) => !(a == b);
        public override bool Equals(object o) => o is Point3d p && p == this;
        public override int GetHashCode() => (X, Y, Z).GetHashCode();
        public override string ToString() => $"({X},{Y},{Z})";
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
        public Vector3d GetNormal() => Length == 0 ? this : this / Length;
        public double DotProduct(Vector3d v) => X * v.X + Y * v.Y + Z * v.Z;
        public Vector3d CrossProduct(Vector3d v) => new Vector3d(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
        public double GetAngleTo(Vector3d v) => Math.Acos(Math.Max(-1, Math.Min(1, GetNormal().DotProduct(v.GetNormal()))));
        public bool IsParallelTo(Vector3d v) => CrossProduct(v).Length <= Tolerance.Global.EqualVector * Length * v.Length;
        public Vector3d Negate() => -this;
        /// <summary>Rotated by angle around axis (Rodrigues' formula).</summary>
        public Vector3d RotateBy(double angle, Vector3d axis)
        {
            Vector3d k = axis.GetNormal();
            return this * Math.Cos(angle) + k.CrossProduct(this) * Math.Sin(angle) + k * (k.DotProduct(this) * (1 - Math.Cos(angle)));
        }
        public Vector3d TransformBy(Matrix3d m) => m.Apply(new Point3d(X, Y, Z)) - m.Apply(Point3d.Origin);
        public static Vector3d operator *(Vector3d v, double d) => new Vector3d(v.X * d, v.Y * d, v.Z * d);
        public static Vector3d operator *(double d, Vector3d v) => v * d;
        public static Vector3d operator /(Vector3d v, double d) => new Vector3d(v.X / d, v.Y / d, v.Z / d);
        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3d operator -(Vector3d a) => new Vector3d(-a.X, -a.Y, -a.Z);
        public override string ToString() => $"({X},{Y},{Z})";
    }

    public struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
    }

    public struct Tolerance
    {
        public Tolerance(double equalVector, double equalPoint) { EqualVector = equalVector; EqualPoint = equalPoint; }
        public double EqualVector { get; }
        public double EqualPoint { get; }
        public static Tolerance Global => new Tolerance(1e-12, 1e-10);
    }

    /// <summary>A 4 x 4 transform, row-major.</summary>
    public struct Matrix3d
    {
        private double[] _m;
        private Matrix3d(double[] m) { _m = m; }
        private double[] M => _m ?? new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
        public static Matrix3d Identity => new Matrix3d(null);
        public double this[int row, int col] => M[row * 4 + col];
        public static Matrix3d Displacement(Vector3d v) => new Matrix3d(new double[] { 1, 0, 0, v.X, 0, 1, 0, v.Y, 0, 0, 1, v.Z, 0, 0, 0, 1 });
        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            var r = new double[16];
            for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) for (int k = 0; k < 4; k++) r[i * 4 + j] += a[i, k] * b[k, j];
            return new Matrix3d(r);
        }
        public Matrix3d PreMultiplyBy(Matrix3d m) => m * this;
        public Matrix3d PostMultiplyBy(Matrix3d m) => this * m;
        public double[] ToArray() => (double[])M.Clone();
        public Vector3d Translation => new Vector3d(M[3], M[7], M[11]);
        internal Point3d Apply(Point3d p) => new Point3d(
            M[0] * p.X + M[1] * p.Y + M[2] * p.Z + M[3],
            M[4] * p.X + M[5] * p.Y + M[6] * p.Z + M[7],
            M[8] * p.X + M[9] * p.Y + M[10] * p.Z + M[11]);
    }

    public class Point3dCollection : List<Point3d>
    {
        public Point3dCollection() { }
        public Point3dCollection(Point3d[] points) : base(points) { }
    }

    public class LineSegment3d
    {
        public LineSegment3d(Point3d start, Point3d end) { StartPoint = start; EndPoint = end; }
        public Point3d StartPoint { get; }
        public Point3d EndPoint { get; }
        public double Length => StartPoint.DistanceTo(EndPoint);
    }

    /// <summary>A circular arc: its centre, normal, radius and end points.</summary>
    public class CircularArc3d : Curve3d
    {
        /// <summary>The arc from p1 through p2 to p3.</summary>
        public CircularArc3d(Point3d p1, Point3d p2, Point3d p3)
        {
            Vector3d a = p1 - p3, b = p2 - p3, axb = a.CrossProduct(b);
            Vector3d toCenter = (b * a.DotProduct(a) - a * b.DotProduct(b)).CrossProduct(axb) / (2 * axb.DotProduct(axb));
            Center = p3 + toCenter;
            Normal = axb.GetNormal();
            Radius = toCenter.Length;
            StartPoint = p1;
            EndPoint = p3;
        }

        /// <summary>A full circle, starting and ending on its reference direction.</summary>
        public CircularArc3d(Point3d center, Vector3d normal, double radius)
            : this(center, normal, Perpendicular(normal), radius, 0, 2 * Math.PI) { }

        /// <summary>The arc from startAngle to endAngle, measured from refVector around normal.</summary>
        public CircularArc3d(Point3d center, Vector3d normal, Vector3d refVector, double radius, double startAngle, double endAngle)
        {
            Center = center;
            Normal = normal.GetNormal();
            Radius = radius;
            Vector3d x = refVector.GetNormal(), y = Normal.CrossProduct(x);
            StartPoint = center + (x * Math.Cos(startAngle) + y * Math.Sin(startAngle)) * radius;
            EndPoint = center + (x * Math.Cos(endAngle) + y * Math.Sin(endAngle)) * radius;
        }

        private static Vector3d Perpendicular(Vector3d normal) =>
            Math.Abs(normal.GetNormal().Z) < 0.9 ? new Vector3d(0, 0, 1).CrossProduct(normal) : new Vector3d(1, 0, 0).CrossProduct(normal);

        public Point3d Center { get; }
        public Vector3d Normal { get; }
        public double Radius { get; }
        public Point3d StartPoint { get; }
        public Point3d EndPoint { get; }
    }

    /// <summary>
    /// This Curve3d has no members, unlike AutoCAD's, which gives every curve, arcs included,
    /// methods for lengths, closest points and parameters.
    /// </summary>
    public class Curve3d { }

    /// <summary>The plane through three points, with its unit normal.</summary>
    public class Plane
    {
        public Plane(Point3d p1, Point3d p2, Point3d p3)
        {
            PointOnPlane = p1;
            Normal = (p2 - p1).CrossProduct(p3 - p1).GetNormal();
        }
        public Point3d PointOnPlane { get; }
        public Vector3d Normal { get; }
    }
}
