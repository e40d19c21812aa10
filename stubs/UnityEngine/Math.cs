// Stand-in for UnityEngine.Mathf, Vector2, Vector3, Quaternion, Color, Color32 and LayerMask (plain, for running the app on .NET).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Implements the Unity math helpers and value types with plain float arithmetic. Mathf clamps,
    /// rounds and interpolates, and Vector3 supports addition, scaling, a clamped Lerp and implicit
    /// conversion to and from Vector2. Color32 converts to Color by dividing each byte by 255, so
    /// 255 becomes 1.
    /// </summary>
    public static class Mathf
    {
        public static float Clamp(float p_rValue, float p_rMin, float p_rMax)
        {
            return p_rValue < p_rMin ? p_rMin : (p_rValue > p_rMax ? p_rMax : p_rValue);
        }

        public static int Clamp(int p_nValue, int p_nMin, int p_nMax)
        {
            return p_nValue < p_nMin ? p_nMin : (p_nValue > p_nMax ? p_nMax : p_nValue);
        }

        public static float Clamp01(float p_rValue)
        {
            return Clamp(p_rValue, 0f, 1f);
        }

        public static float Min(float p_rA, float p_rB)
        {
            return p_rA < p_rB ? p_rA : p_rB;
        }

        public static int Min(int p_nA, int p_nB)
        {
            return p_nA < p_nB ? p_nA : p_nB;
        }

        public static float Max(float p_rA, float p_rB)
        {
            return p_rA > p_rB ? p_rA : p_rB;
        }

        public static int Max(int p_nA, int p_nB)
        {
            return p_nA > p_nB ? p_nA : p_nB;
        }

        public static float Abs(float p_rValue)
        {
            return Math.Abs(p_rValue);
        }

        public static int Abs(int p_nValue)
        {
            return Math.Abs(p_nValue);
        }

        // Unity rounds halves to even.
        public static float Round(float p_rValue)
        {
            return (float)Math.Round(p_rValue);
        }

        public static int RoundToInt(float p_rValue)
        {
            return (int)Math.Round(p_rValue);
        }

        public static float Floor(float p_rValue)
        {
            return (float)Math.Floor(p_rValue);
        }

        public static int CeilToInt(float p_rValue)
        {
            return (int)Math.Ceiling(p_rValue);
        }

        public static float Lerp(float p_rFrom, float p_rTo, float p_rT)
        {
            return p_rFrom + (p_rTo - p_rFrom) * Clamp01(p_rT);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float p_rX, float p_rY)
        {
            x = p_rX;
            y = p_rY;
        }

        public static Vector2 zero
        {
            get { return new Vector2(0f, 0f); }
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float p_rX, float p_rY, float p_rZ)
        {
            x = p_rX;
            y = p_rY;
            z = p_rZ;
        }

        public Vector3(float p_rX, float p_rY) : this(p_rX, p_rY, 0f)
        {
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1f, 1f, 1f); }
        }

        public static Vector3 Lerp(Vector3 p_From, Vector3 p_To, float p_rT)
        {
            p_rT = Mathf.Clamp01(p_rT);
            return p_From + (p_To - p_From) * p_rT;
        }

        public static Vector3 operator +(Vector3 p_A, Vector3 p_B)
        {
            return new Vector3(p_A.x + p_B.x, p_A.y + p_B.y, p_A.z + p_B.z);
        }

        public static Vector3 operator -(Vector3 p_A, Vector3 p_B)
        {
            return new Vector3(p_A.x - p_B.x, p_A.y - p_B.y, p_A.z - p_B.z);
        }

        public static Vector3 operator *(Vector3 p_A, float p_rScale)
        {
            return new Vector3(p_A.x * p_rScale, p_A.y * p_rScale, p_A.z * p_rScale);
        }

        /// <summary>
        /// Components are compared exactly in this stub, so vectors that differ only by rounding
        /// error are unequal, whereas Unity's == treats two vectors as equal when the squared
        /// length of their difference is below about 1e-10.
        /// </summary>
        public static bool operator ==(Vector3 p_A, Vector3 p_B)
        {
            return p_A.x == p_B.x && p_A.y == p_B.y && p_A.z == p_B.z;
        }

        public static bool operator !=(Vector3 p_A, Vector3 p_B)
        {
            return !(p_A == p_B);
        }

        public static implicit operator Vector3(Vector2 p_Value)
        {
            return new Vector3(p_Value.x, p_Value.y, 0f);
        }

        public static implicit operator Vector2(Vector3 p_Value)
        {
            return new Vector2(p_Value.x, p_Value.y);
        }

        public override bool Equals(object p_Other)
        {
            return p_Other is Vector3 && this == (Vector3)p_Other;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public static Quaternion identity
        {
            get { return new Quaternion { w = 1f }; }
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float p_rR, float p_rG, float p_rB, float p_rA)
        {
            r = p_rR;
            g = p_rG;
            b = p_rB;
            a = p_rA;
        }

        public Color(float p_rR, float p_rG, float p_rB) : this(p_rR, p_rG, p_rB, 1f)
        {
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f, 1f); }
        }
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte p_bR, byte p_bG, byte p_bB, byte p_bA)
        {
            r = p_bR;
            g = p_bG;
            b = p_bB;
            a = p_bA;
        }

        public static implicit operator Color(Color32 p_Value)
        {
            return new Color(p_Value.r / 255f, p_Value.g / 255f, p_Value.b / 255f, p_Value.a / 255f);
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator LayerMask(int p_nValue)
        {
            return new LayerMask { value = p_nValue };
        }

        public static implicit operator int(LayerMask p_Mask)
        {
            return p_Mask.value;
        }
    }
}
