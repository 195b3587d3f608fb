// Stand-in for Unity's Matrix4x4: an affine transform matrix (identity, transforming points).
namespace UnityEngine
{
	public struct Matrix4x4
	{
		// Row-major entries mRC of the top three rows; only affine matrices are built here,
		// so the bottom row is always (0, 0, 0, 1).
		internal float m00, m01, m02, m03;
		internal float m10, m11, m12, m13;
		internal float m20, m21, m22, m23;

		public static Matrix4x4 identity
		{
			get { return new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f }; }
		}

		internal Vector3 MultiplyPoint(Vector3 p)
		{
			return new Vector3(
				m00 * p.x + m01 * p.y + m02 * p.z + m03,
				m10 * p.x + m11 * p.y + m12 * p.z + m13,
				m20 * p.x + m21 * p.y + m22 * p.z + m23);
		}
	}
}
