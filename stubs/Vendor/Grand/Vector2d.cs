// Stand-in for Grand.Vector2d and Grand.Pointf of the maker's common library (not in this repository):
// a 2D vector (angles in radians) and a mutable float point. Only the members DrawShape calls.
using System;

namespace Grand
{
    public struct Vector2d
    {
        public double X, Y;

        public Vector2d(double x, double y) { X = x; Y = y; }

        /// <summary>The unit vector of the same direction (zero stays zero).</summary>
        public Vector2d Normal()
        {
            double l = Math.Sqrt(X * X + Y * Y);
            return l == 0 ? this : new Vector2d(X / l, Y / l);
        }

        /// <summary>Angle from the X axis.</summary>
        public double Angle() { return Math.Atan2(Y, X); }

        public Vector2d Rotate(double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new Vector2d(X * c - Y * s, X * s + Y * c);
        }

        public Vector2d Rotate90() { return new Vector2d(-Y, X); }

        /// <summary>Signed angle from this vector to v.</summary>
        public double SAngle(Vector2d v) { return Math.Atan2(X * v.Y - Y * v.X, X * v.X + Y * v.Y); }

        public static Vector2d operator *(Vector2d v, double k) { return new Vector2d(v.X * k, v.Y * k); }
    }

    public struct Pointf
    {
        public float X, Y;

        public Pointf(float x, float y) { X = x; Y = y; }
    }
}
