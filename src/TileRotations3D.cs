using UnityEngine;

/// <summary>
/// Holds one TileRotation3D child per turn of a pipe corner, each rotated the way the corner piece
/// must be for its from and to directions.
/// </summary>
public class TileRotations3D : MonoBehaviour {
	public Quaternion get_tile_rotation (ROT_DIR from, ROT_DIR to) {
		foreach (TileRotation3D r in GetComponentsInChildren<TileRotation3D> ()) {
			if (r.from == from && r.to == to) {
				return r.transform.rotation;
			}
		}
		return Quaternion.identity;
	}
}
