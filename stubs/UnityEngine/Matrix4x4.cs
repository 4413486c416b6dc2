// Engine stand-in: UnityEngine.Matrix4x4, computed for real (Unity is not on these machines).
// The scripts do not use it; it is here for the other stand-in parts (Transform, Camera). Column vectors, as Unity.
namespace UnityEngine
{
    public struct Matrix4x4 : System.IEquatable<Matrix4x4>
    {
        // mRC: row R, column C.
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;

        public static Matrix4x4 zero { get { return new Matrix4x4(); } }
        public static Matrix4x4 identity
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                m.m00 = 1f; m.m11 = 1f; m.m22 = 1f; m.m33 = 1f;
                return m;
            }
        }

        public float this[int row, int column]
        {
            get { return this[row + column * 4]; }
            set { this[row + column * 4] = value; }
        }

        // Column-major index: 0..3 is the first column.
        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
                    case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
                    case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
                    case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
                    default: throw new System.IndexOutOfRangeException("Invalid matrix index!");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
                    case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
                    case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
                    case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
                    default: throw new System.IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }

        public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
        {
            Matrix4x4 r = new Matrix4x4();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    float sum = 0f;
                    for (int k = 0; k < 4; k++) sum += lhs[i, k] * rhs[k, j];
                    r[i, j] = sum;
                }
            return r;
        }

        public static bool operator ==(Matrix4x4 lhs, Matrix4x4 rhs) { return lhs.Equals(rhs); }
        public static bool operator !=(Matrix4x4 lhs, Matrix4x4 rhs) { return !lhs.Equals(rhs); }

        // Point with the projective divide.
        public Vector3 MultiplyPoint(Vector3 p)
        {
            float x = m00 * p.x + m01 * p.y + m02 * p.z + m03;
            float y = m10 * p.x + m11 * p.y + m12 * p.z + m13;
            float z = m20 * p.x + m21 * p.y + m22 * p.z + m23;
            float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
            if (w != 0f && w != 1f) { w = 1f / w; x *= w; y *= w; z *= w; }
            return new Vector3(x, y, z);
        }
        public Vector3 MultiplyPoint3x4(Vector3 p)
        {
            return new Vector3(
                m00 * p.x + m01 * p.y + m02 * p.z + m03,
                m10 * p.x + m11 * p.y + m12 * p.z + m13,
                m20 * p.x + m21 * p.y + m22 * p.z + m23);
        }
        public Vector3 MultiplyVector(Vector3 v)
        {
            return new Vector3(
                m00 * v.x + m01 * v.y + m02 * v.z,
                m10 * v.x + m11 * v.y + m12 * v.z,
                m20 * v.x + m21 * v.y + m22 * v.z);
        }

        public static Matrix4x4 Translate(Vector3 v)
        {
            Matrix4x4 m = identity;
            m.m03 = v.x; m.m13 = v.y; m.m23 = v.z;
            return m;
        }
        public static Matrix4x4 Scale(Vector3 v)
        {
            Matrix4x4 m = identity;
            m.m00 = v.x; m.m11 = v.y; m.m22 = v.z;
            return m;
        }
        public static Matrix4x4 Rotate(Quaternion q)
        {
            Matrix4x4 m = identity;
            Vector3 c0 = q * Vector3.right, c1 = q * Vector3.up, c2 = q * Vector3.forward;
            m.m00 = c0.x; m.m10 = c0.y; m.m20 = c0.z;
            m.m01 = c1.x; m.m11 = c1.y; m.m21 = c1.z;
            m.m02 = c2.x; m.m12 = c2.y; m.m22 = c2.z;
            return m;
        }
        // Translation * Rotation * Scale.
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            return Translate(pos) * Rotate(q) * Scale(s);
        }
        public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) { this = TRS(pos, q, s); }

        // OpenGL-style projection (camera looks down -Z in view space), as Unity's.
        public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
        {
            float f = 1f / System.MathF.Tan(fov * Mathf.Deg2Rad * 0.5f);
            Matrix4x4 m = new Matrix4x4();
            m.m00 = f / aspect;
            m.m11 = f;
            m.m22 = (zFar + zNear) / (zNear - zFar);
            m.m23 = 2f * zFar * zNear / (zNear - zFar);
            m.m32 = -1f;
            return m;
        }
        public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar)
        {
            Matrix4x4 m = identity;
            m.m00 = 2f / (right - left);
            m.m11 = 2f / (top - bottom);
            m.m22 = -2f / (zFar - zNear);
            m.m03 = -(right + left) / (right - left);
            m.m13 = -(top + bottom) / (top - bottom);
            m.m23 = -(zFar + zNear) / (zFar - zNear);
            return m;
        }

        public Matrix4x4 transpose
        {
            get
            {
                Matrix4x4 r = new Matrix4x4();
                for (int i = 0; i < 4; i++)
                    for (int j = 0; j < 4; j++) r[i, j] = this[j, i];
                return r;
            }
        }

        public Matrix4x4 inverse { get { return Inverse(this); } }

        // General inverse by Gauss-Jordan elimination with partial pivoting; zero if singular.
        public static Matrix4x4 Inverse(Matrix4x4 m)
        {
            double[,] a = new double[4, 8];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++) a[i, j] = m[i, j];
                a[i, 4 + i] = 1.0;
            }
            for (int c = 0; c < 4; c++)
            {
                int pivot = c;
                for (int r = c + 1; r < 4; r++)
                    if (System.Math.Abs(a[r, c]) > System.Math.Abs(a[pivot, c])) pivot = r;
                if (System.Math.Abs(a[pivot, c]) < 1e-12) return zero;
                if (pivot != c)
                    for (int j = 0; j < 8; j++) { double t = a[c, j]; a[c, j] = a[pivot, j]; a[pivot, j] = t; }
                double inv = 1.0 / a[c, c];
                for (int j = 0; j < 8; j++) a[c, j] *= inv;
                for (int r = 0; r < 4; r++)
                {
                    if (r == c) continue;
                    double f = a[r, c];
                    if (f == 0.0) continue;
                    for (int j = 0; j < 8; j++) a[r, j] -= f * a[c, j];
                }
            }
            Matrix4x4 result = new Matrix4x4();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++) result[i, j] = (float)a[i, 4 + j];
            return result;
        }

        public bool Equals(Matrix4x4 other)
        {
            for (int i = 0; i < 16; i++) if (!this[i].Equals(other[i])) return false;
            return true;
        }
        public override bool Equals(object other) { return other is Matrix4x4 && Equals((Matrix4x4)other); }
        public override int GetHashCode()
        {
            int h = 17;
            for (int i = 0; i < 16; i++) h = h * 31 + this[i].GetHashCode();
            return h;
        }

        public override string ToString()
        {
            System.IFormatProvider inv = System.Globalization.CultureInfo.InvariantCulture;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (j > 0) sb.Append('\t');
                    sb.Append(this[i, j].ToString("F5", inv));
                }
                sb.Append('\n');
            }
            return sb.ToString();
        }
    }
}
