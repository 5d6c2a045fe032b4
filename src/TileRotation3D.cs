/*
 * Converts between direction values: it gives the opposite of a direction, and the axis direction
 * a vector points along most.
 */
using UnityEngine;

public class TileRotation3D : MonoBehaviour {
	public ROT_DIR from;
	public ROT_DIR to;

	static public ROT_DIR rot_dir_inverse (ROT_DIR r) {
		switch (r) {
			case ROT_DIR.N : return ROT_DIR.S;
			case ROT_DIR.S : return ROT_DIR.N;
			case ROT_DIR.E : return ROT_DIR.W;
			case ROT_DIR.W : return ROT_DIR.E;
			case ROT_DIR.UP: return ROT_DIR.DN;
			case ROT_DIR.DN: return ROT_DIR.UP;
		}
		return ROT_DIR.NONE;
	}

	/// <summary>
	/// Components are rounded to thousandths, then the largest square wins, with ties going to y
	/// and then z; (0.5, 0.5, 0.2) gives UP, and a zero vector falls through to E.
	/// </summary>
	static public ROT_DIR rot_dir_by_vec_to (Vector3 vec) {
		int x = Mathf.RoundToInt (vec.x * 1000.0f);
		int y = Mathf.RoundToInt (vec.y * 1000.0f);
		int z = Mathf.RoundToInt (vec.z * 1000.0f);

		int xx = x * x;
		int yy = y * y;
		int zz = z * z;

		if (y != 0 && (yy >= xx && yy >= zz)) {
			if (y < 0) {
				return ROT_DIR.DN;
			} else {
				return ROT_DIR.UP;
			}
		}

		if (z != 0 && zz >= xx) {
			if (z < 0) {
				return ROT_DIR.S;
			} else {
				return ROT_DIR.N;
			}
		}

		if (x < 0) {
			return ROT_DIR.W;
		} else {
			return ROT_DIR.E;
		}
	}
}
