// Stand-in for the Unity engine's math types: written from what the game's scripts call.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float a_x, float a_y)
        {
            x = a_x;
            y = a_y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float a_x, float a_y, float a_z)
        {
            x = a_x;
            y = a_y;
            z = a_z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        /// <summary>
        /// This is internal here, while Unity's Vector3.Scale is public, so game scripts cannot
        /// call it against this stub.
        /// </summary>
        internal static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float a_x, float a_y, float a_z, float a_w)
        {
            x = a_x;
            y = a_y;
            z = a_z;
            w = a_w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 L_axis = new Vector3(q.x, q.y, q.z);
            Vector3 L_t = 2 * Vector3.Cross(L_axis, v);
            return v + q.w * L_t + Vector3.Cross(L_axis, L_t);
        }

        /// <summary>
        /// This is internal here, while Unity's Quaternion.Inverse is public.
        /// </summary>
        internal static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        // Degrees, applied as the engine does: z first, then x, then y.
        public static Quaternion Euler(float a_x, float a_y, float a_z)
        {
            return Axis(0, 1, 0, a_y) * Axis(1, 0, 0, a_x) * Axis(0, 0, 1, a_z);
        }

        public static Quaternion Euler(Vector3 a_angles) => Euler(a_angles.x, a_angles.y, a_angles.z);

        static Quaternion Axis(float a_x, float a_y, float a_z, float a_degrees)
        {
            float L_half = a_degrees * Mathf.Deg2Rad / 2;
            float L_sin = MathF.Sin(L_half);
            return new Quaternion(a_x * L_sin, a_y * L_sin, a_z * L_sin, MathF.Cos(L_half));
        }

        public Vector3 eulerAngles
        {
            get
            {
                float L_x = MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1));
                float L_y = MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
                float L_z = MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
                return new Vector3(Degrees(L_x), Degrees(L_y), Degrees(L_z));
            }
            set { this = Euler(value); }
        }

        static float Degrees(float a_radians)
        {
            float L_degrees = a_radians * Mathf.Rad2Deg % 360;
            return L_degrees < 0 ? L_degrees + 360 : L_degrees;
        }

        // The world's up is taken as up: the rotation has no roll.
        public static Quaternion LookRotation(Vector3 a_forward, Vector3 a_up)
        {
            Vector3 L_forward = a_forward.normalized;
            if (L_forward.magnitude == 0)
            {
                return identity;
            }
            return Euler(-MathF.Asin(L_forward.y) * Mathf.Rad2Deg, MathF.Atan2(L_forward.x, L_forward.z) * Mathf.Rad2Deg, 0);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            float L_dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (L_dot < 0)
            {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                L_dot = -L_dot;
            }
            float L_wa = 1 - t, L_wb = t;
            if (L_dot < 0.9995f)
            {
                float L_angle = MathF.Acos(L_dot);
                L_wa = MathF.Sin(L_wa * L_angle) / MathF.Sin(L_angle);
                L_wb = MathF.Sin(L_wb * L_angle) / MathF.Sin(L_angle);
            }
            Quaternion L_q = new Quaternion(a.x * L_wa + b.x * L_wb, a.y * L_wa + b.y * L_wb, a.z * L_wa + b.z * L_wb, a.w * L_wa + b.w * L_wb);
            float L_length = MathF.Sqrt(L_q.x * L_q.x + L_q.y * L_q.y + L_q.z * L_q.z + L_q.w * L_q.w);
            return new Quaternion(L_q.x / L_length, L_q.y / L_length, L_q.z / L_length, L_q.w / L_length);
        }
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public const float Deg2Rad = MathF.PI / 180;
        public const float Rad2Deg = 180 / MathF.PI;

        public static float Acos(float f) => MathF.Acos(f);
        public static float Tan(float f) => MathF.Tan(f);
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Sin(float f) => MathF.Sin(f);
    }

    // Seeded, so the same input gives the same run; Host.Reset seeds it again.
    public static class Random
    {
        /// <summary>
        /// Seed 0 gives the same numbers on every run, unlike Unity, which seeds its generator from
        /// an arbitrary value at startup unless Random.InitState is called.
        /// </summary>
        internal static System.Random s_random = new System.Random(0);

        // The top is left out.
        public static int Range(int a_min, int a_max) => a_max > a_min ? s_random.Next(a_min, a_max) : a_min;

        // The top is taken in.
        public static float Range(float a_min, float a_max) => a_min + (a_max - a_min) * value;

        public static float value => s_random.Next(0x1000001) / (float)0x1000000;
    }
}
