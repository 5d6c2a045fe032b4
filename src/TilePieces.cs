/*
 * Maps each TILE_PIECE value to a prefab assigned in the inspector, together with a scale and a
 * vertical shift for the pieces. Tileset keeps separate TilePieces sets for colliders and for
 * tiles.
 */
using UnityEngine;

public class TilePieces : MonoBehaviour {
	public float piece_scale;
	public float piece_shift_y;

	public GameObject tile_area;
	public GameObject tile_area_straight;
	public GameObject tile_area_L_outer;
	public GameObject tile_area_L_inner;
	public GameObject tile_area_diagonal;
	public GameObject tile_area_inverse;

	public GameObject tile_path_I;
	public GameObject tile_path_L;
	public GameObject tile_path_T;
	public GameObject tile_path_X;
	public GameObject tile_path_U;

	public GameObject tile_connect_T;

	/// <summary>
	/// Returns the field for the value, or null for any value not listed here or whose field is
	/// unset; AREA_I maps to tile_area_straight.
	/// </summary>
	public GameObject get_piece (TILE_PIECE piece) {
		switch (piece) {
			case TILE_PIECE.AREA : return tile_area;
			case TILE_PIECE.AREA_diagonal: return tile_area_diagonal;
			case TILE_PIECE.AREA_I: return tile_area_straight;
			case TILE_PIECE.AREA_inverse: return tile_area_inverse;
			case TILE_PIECE.AREA_L_inner: return tile_area_L_inner;
			case TILE_PIECE.AREA_L_outer: return tile_area_L_outer;
			case TILE_PIECE.PATH_I: return tile_path_I;
			case TILE_PIECE.PATH_L: return tile_path_L;
			case TILE_PIECE.PATH_T: return tile_path_T;
			case TILE_PIECE.PATH_U: return tile_path_U;
			case TILE_PIECE.PATH_X: return tile_path_X;
			case TILE_PIECE.CONNECT_T: return tile_connect_T;
			default: return null;
		}
	}
}
