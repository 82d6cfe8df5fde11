// Stand-in for the Unity engine: Matrix4x4 (4x4 transform matrix, row-major mRC fields) with real math.
namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		/// <summary>
		/// An out-of-range index falls to the default case and reads or writes m33 (row 4, column 0
		/// is 16); Unity throws instead.
		/// </summary>
		public float this[int row, int column]
		{
			get
			{
				switch (row * 4 + column)
				{
					case 0: return m00; case 1: return m01; case 2: return m02; case 3: return m03;
					case 4: return m10; case 5: return m11; case 6: return m12; case 7: return m13;
					case 8: return m20; case 9: return m21; case 10: return m22; case 11: return m23;
					case 12: return m30; case 13: return m31; case 14: return m32; default: return m33;
				}
			}
			set
			{
				switch (row * 4 + column)
				{
					case 0: m00 = value; break; case 1: m01 = value; break; case 2: m02 = value; break; case 3: m03 = value; break;
					case 4: m10 = value; break; case 5: m11 = value; break; case 6: m12 = value; break; case 7: m13 = value; break;
					case 8: m20 = value; break; case 9: m21 = value; break; case 10: m22 = value; break; case 11: m23 = value; break;
					case 12: m30 = value; break; case 13: m31 = value; break; case 14: m32 = value; break; default: m33 = value; break;
				}
			}
		}

		// 平行移動・回転・拡縮をこの順に合成した行列 (T * R * S)
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 cx = q * new Vector3(s.x, 0f, 0f), cy = q * new Vector3(0f, s.y, 0f), cz = q * new Vector3(0f, 0f, s.z);
			return new Matrix4x4
			{
				m00 = cx.x, m01 = cy.x, m02 = cz.x, m03 = pos.x,
				m10 = cx.y, m11 = cy.y, m12 = cz.y, m13 = pos.y,
				m20 = cx.z, m21 = cy.z, m22 = cz.z, m23 = pos.z,
				m33 = 1f,
			};
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					float sum = 0f;
					for (int k = 0; k < 4; k++) sum += a[i, k] * b[k, j];
					r[i, j] = sum;
				}
			}
			return r;
		}

		public Vector3 MultiplyPoint(Vector3 p)
		{
			float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
			Vector3 v = new Vector3(m00 * p.x + m01 * p.y + m02 * p.z + m03, m10 * p.x + m11 * p.y + m12 * p.z + m13, m20 * p.x + m21 * p.y + m22 * p.z + m23);
			// Unity divides by w even when it is 0, giving infinities or NaN; here v comes back
			// undivided.
			return w != 0f && w != 1f ? v / w : v;
		}
	}
}
