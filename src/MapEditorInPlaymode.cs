/*
 * When a TilemapLoader is assigned, Awake moves this object onto it. It also gives the loader's
 * Tilemap and level asset to the sibling MapEditor and to the child edit, cursor and grid
 * components.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(MapEditor))]
public class MapEditorInPlaymode : MonoBehaviour {
	public TilemapLoader module_to_edit;

	MapEditor mapedit;
	tilemap_edit edit;
	tilemap_edit_cursor cursor;
	MapGrid grid;

	// Use this for initialization
	void Awake () {
		mapedit = (MapEditor)GetComponent (typeof (MapEditor));
		edit = (tilemap_edit)GetComponentInChildren (typeof (tilemap_edit));
		// The cursor is looked up under the edit component, so this line throws if no tilemap_edit
		// child exists.
		cursor = (tilemap_edit_cursor)edit.GetComponentInChildren (typeof (tilemap_edit_cursor));
		grid = (MapGrid)GetComponentInChildren (typeof (MapGrid));

		if (module_to_edit != null) {
			transform.position = module_to_edit.transform.position;

			Tilemap tm = module_to_edit.tilemap;

			mapedit.tilemap = tm;
			mapedit.map_to_edit = module_to_edit.lvl_txt_asset;
			edit.tilemap = tm;
			cursor.set_tilemap (tm);
			grid.tilemap = tm;
		}
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
