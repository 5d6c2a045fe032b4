using UnityEngine;

/// <summary>
/// The map editor's cursor; it keeps the tilemap that MapEditorInPlaymode hands it.
/// </summary>
public class tilemap_edit_cursor : MonoBehaviour {
	Tilemap tilemap;

	public void set_tilemap (Tilemap tm) {
		tilemap = tm;
	}
}
