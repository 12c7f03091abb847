// Stand-in for Unity's engine: the rotation value (unit quaternion; Euler order Z, then X, then Y).
using System;

namespace UnityEngine
{
    public struct Quaternion : IEquatable<Quaternion>
    {
        const double D2R = Math.PI / 180.0;
        const double R2D = 180.0 / Math.PI;

        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public static Quaternion Euler(float x, float y, float z)
        {
            return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        }

        public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

        public Vector3 eulerAngles
        {
            get
            {
                double m02 = 2.0 * ((double)x * z + (double)y * w);
                double m12 = 2.0 * ((double)y * z - (double)x * w);
                double m22 = 1.0 - 2.0 * ((double)x * x + (double)y * y);
                double m10 = 2.0 * ((double)x * y + (double)z * w);
                double m11 = 1.0 - 2.0 * ((double)x * x + (double)z * z);
                double m00 = 1.0 - 2.0 * ((double)y * y + (double)z * z);
                double m20 = 2.0 * ((double)x * z - (double)y * w);
                double ax, ay, az;
                if (Math.Abs(m12) < 0.9999995)
                {
                    ax = Math.Asin(-m12);
                    ay = Math.Atan2(m02, m22);
                    az = Math.Atan2(m10, m11);
                }
                else
                {
                    ax = m12 < 0 ? Math.PI / 2 : -Math.PI / 2;
                    ay = Math.Atan2(-m20, m00);
                    az = 0.0;
                }
                return new Vector3(Wrap(ax * R2D), Wrap(ay * R2D), Wrap(az * R2D));
            }
            set
            {
                Quaternion q = Euler(value);
                x = q.x; y = q.y; z = q.z; w = q.w;
            }
        }

        static float Wrap(double deg)
        {
            float a = (float)(deg % 360.0);
            if (a < 0f) a += 360f;
            if (a >= 360f) a -= 360f;
            if (a == 0f) a = 0f;
            return a;
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double len = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
            if (len < 1e-9) return identity;
            double half = angle * D2R * 0.5;
            double s = Math.Sin(half) / len;
            return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
        }

        public static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n <= 0f) return identity;
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            Vector3 f = fromDirection.normalized;
            Vector3 t = toDirection.normalized;
            if (f.sqrMagnitude == 0f || t.sqrMagnitude == 0f) return identity;
            float d = Vector3.Dot(f, t);
            if (d >= 1f - 1e-6f) return identity;
            if (d <= -1f + 1e-6f)
            {
                Vector3 axis = Vector3.Cross(f, Vector3.right);
                if (axis.sqrMagnitude < 1e-6f) axis = Vector3.Cross(f, Vector3.up);
                return AngleAxis(180f, axis);
            }
            Vector3 c = Vector3.Cross(f, t);
            return Normalize(new Quaternion(c.x, c.y, c.z, 1f + d));
        }

        static Quaternion Normalize(Quaternion q)
        {
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return n < 1e-9f ? identity : new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            // v' = v + 2w (u x v) + 2 u x (u x v), u = (x, y, z)
            float tx = 2f * (q.y * v.z - q.z * v.y);
            float ty = 2f * (q.z * v.x - q.x * v.z);
            float tz = 2f * (q.x * v.y - q.y * v.x);
            return new Vector3(
                v.x + q.w * tx + (q.y * tz - q.z * ty),
                v.y + q.w * ty + (q.z * tx - q.x * tz),
                v.z + q.w * tz + (q.x * ty - q.y * tx));
        }

        /// <summary>
        /// Unlike Unity's Quaternion, this stub has no == or != operator. Unity's == counts two
        /// rotations as equal when their dot product is close to 1, while Equals here compares each
        /// component exactly.
        /// </summary>
        public bool Equals(Quaternion other) { return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w); }
        public override bool Equals(object other) { return other is Quaternion && Equals((Quaternion)other); }
        public override int GetHashCode() { return HashCode.Combine(x, y, z, w); }
    }
}
