/*
 * On Start, in edit mode as well as in play, loads the assigned level text asset into the Tilemap;
 * without an asset the map keeps its contents.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TilemapLoader : MonoBehaviour {
	public TextAsset lvl_txt_asset;
	public Tilemap tilemap;

	string lvl_file_txt = "debug_tilemap.txt";

	void tilemap_copy_values (Tilemap dst, Tilemap src) {
		dst.tileset = src.tileset;
		dst.map_scale = src.map_scale;
		dst.map_shift = src.map_shift;
		dst.hide_tiles = src.hide_tiles;
	}

	void load_level_from_file () {
		if (lvl_txt_asset != null) {
			tilemap.map_from_string (lvl_txt_asset.text);
		}
	}

	void Start () {
		load_level_from_file ();
	}
}
