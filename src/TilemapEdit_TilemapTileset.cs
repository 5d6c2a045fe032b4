/*
 * Describes each tile number by eight point values and supplies tile prefabs by number.
 * TilesetDefinition fills a table indexed by TILE_DEFS, one row per listed number. As written,
 * pt_area is passed only in the first four slots and pt_path only in the last four, and unlisted
 * numbers stay null. Tileset forwards lookups to its definition. When first needed, it gathers the
 * TileTemplate components under its 'area', 'path' and 'connect' children into one list for
 * get_tile_template.
 */
using System.Collections.Generic;
using UnityEngine;

public class TilesetDefinition {
	private static TILE_POINT_DEF pt_area = TILE_POINT_DEF.AREA;
	private static TILE_POINT_DEF pt_path = TILE_POINT_DEF.PATH;
	private static TILE_POINT_DEF pt_none = TILE_POINT_DEF.NONE;
	/// <summary>
	/// Never assigned, so it holds the enum's default value.
	/// </summary>
	private static TILE_POINT_DEF pt_empty;

	/// <summary>
	/// Rows not set in the constructor stay null; an index at or past NUM_TILEDEFS throws.
	/// </summary>
	private TILE_POINT_DEF[][] pts = new TILE_POINT_DEF[(int)TILE_DEFS.NUM_TILEDEFS][];

	public TilesetDefinition () {
		// Row 0 is the fallback that get_tile_point_def_from_def copies.
		pts [0]  = new_ptdef (pt_empty, pt_empty, pt_empty, pt_empty, pt_empty, pt_empty, pt_empty, pt_empty);

		// area tiles
		pts [3]  = new_ptdef (pt_area, pt_area, pt_area, pt_area,   pt_empty, pt_empty, pt_empty, pt_empty);
		pts [4]  = new_ptdef (pt_none, pt_none, pt_area, pt_area,   pt_empty, pt_empty, pt_empty, pt_empty);
		pts [5]  = new_ptdef (pt_area, pt_area, pt_none, pt_none,   pt_empty, pt_empty, pt_empty, pt_empty);
		pts [6]  = new_ptdef (pt_area, pt_none, pt_area, pt_none,   pt_empty, pt_empty, pt_empty, pt_empty);
		pts [7]  = new_ptdef (pt_none, pt_area, pt_none, pt_area,   pt_empty, pt_empty, pt_empty, pt_empty);
		pts [8]  = new_ptdef (pt_area, pt_none, pt_none, pt_none,   pt_empty, pt_empty, pt_empty, pt_empty);
		pts [9]  = new_ptdef (pt_none, pt_area, pt_none, pt_none,   pt_empty, pt_empty, pt_empty, pt_empty);
		pts [10] = new_ptdef (pt_none, pt_none, pt_area, pt_none,   pt_empty, pt_empty, pt_empty, pt_empty);
		pts [11] = new_ptdef (pt_none, pt_none, pt_none, pt_area,   pt_empty, pt_empty, pt_empty, pt_empty);
		pts [12] = new_ptdef (pt_none, pt_area, pt_area, pt_area,   pt_empty, pt_empty, pt_empty, pt_empty);
		pts [13] = new_ptdef (pt_area, pt_none, pt_area, pt_area,   pt_empty, pt_empty, pt_empty, pt_empty);
		pts [14] = new_ptdef (pt_area, pt_area, pt_none, pt_area,   pt_empty, pt_empty, pt_empty, pt_empty);
		pts [15] = new_ptdef (pt_area, pt_area, pt_area, pt_none,   pt_empty, pt_empty, pt_empty, pt_empty);
		pts [16] = new_ptdef (pt_none, pt_area, pt_area, pt_none,   pt_empty, pt_empty, pt_empty, pt_empty);
		pts [17] = new_ptdef (pt_area, pt_none, pt_none, pt_area,   pt_empty, pt_empty, pt_empty, pt_empty);
		pts [18] = new_ptdef (pt_area, pt_none, pt_none, pt_none,   pt_empty, pt_empty, pt_empty, pt_empty);
		pts [19] = new_ptdef (pt_none, pt_none, pt_none, pt_area,   pt_empty, pt_empty, pt_empty, pt_empty);
		// Row 20 uses pt_none in all eight slots, unlike row 0, which uses pt_empty.
		pts [20] = new_ptdef (pt_none, pt_none, pt_none, pt_none,   pt_none, pt_none, pt_none, pt_none);

		// path tiles
		pts [33] = new_ptdef (pt_none, pt_none, pt_none, pt_none,   pt_none, pt_none, pt_path, pt_path);
		pts [34] = new_ptdef (pt_none, pt_none, pt_none, pt_none,   pt_path, pt_path, pt_none, pt_none);
		pts [35] = new_ptdef (pt_none, pt_none, pt_none, pt_none,   pt_path, pt_none, pt_none, pt_none);
		pts [36] = new_ptdef (pt_none, pt_none, pt_none, pt_none,   pt_none, pt_path, pt_none, pt_none);
		pts [37] = new_ptdef (pt_none, pt_none, pt_none, pt_none,   pt_none, pt_none, pt_path, pt_none);
		pts [38] = new_ptdef (pt_none, pt_none, pt_none, pt_none,   pt_none, pt_none, pt_none, pt_path);
		pts [39] = new_ptdef (pt_none, pt_none, pt_none, pt_none,   pt_path, pt_none, pt_path, pt_none);
		pts [40] = new_ptdef (pt_none, pt_none, pt_none, pt_none,   pt_path, pt_none, pt_none, pt_path);
		pts [41] = new_ptdef (pt_none, pt_none, pt_none, pt_none,   pt_none, pt_path, pt_path, pt_none);
		pts [42] = new_ptdef (pt_none, pt_none, pt_none, pt_none,   pt_none, pt_path, pt_none, pt_path);
		pts [43] = new_ptdef (pt_none, pt_none, pt_none, pt_none,   pt_path, pt_none, pt_path, pt_path);
		pts [44] = new_ptdef (pt_none, pt_none, pt_none, pt_none,   pt_none, pt_path, pt_path, pt_path);
		pts [45] = new_ptdef (pt_none, pt_none, pt_none, pt_none,   pt_path, pt_path, pt_path, pt_none);
		pts [46] = new_ptdef (pt_none, pt_none, pt_none, pt_none,   pt_path, pt_path, pt_none, pt_path);
		pts [47] = new_ptdef (pt_none, pt_none, pt_none, pt_none,   pt_path, pt_path, pt_path, pt_path);

		// connector tiles
		pts [65] = new_ptdef (pt_none, pt_none, pt_area, pt_area,   pt_path, pt_none, pt_none, pt_none);
		pts [66] = new_ptdef (pt_area, pt_area, pt_none, pt_none,   pt_none, pt_path, pt_none, pt_none);
		pts [67] = new_ptdef (pt_none, pt_area, pt_none, pt_area,   pt_none, pt_none, pt_path, pt_none);
		pts [68] = new_ptdef (pt_area, pt_none, pt_area, pt_none,   pt_none, pt_none, pt_none, pt_path);
	}

	/// <summary>
	/// Each call builds a new array, so rows share no storage.
	/// </summary>
	static public TILE_POINT_DEF[] new_ptdef (TILE_POINT_DEF p0, TILE_POINT_DEF p1, TILE_POINT_DEF p2, TILE_POINT_DEF p3, TILE_POINT_DEF p4, TILE_POINT_DEF p5, TILE_POINT_DEF p6, TILE_POINT_DEF p7) {
		TILE_POINT_DEF[] ret = new TILE_POINT_DEF[8];
		ret [0] = p0; ret [1] = p1; ret [2] = p2; ret [3] = p3;
		ret [4] = p4;ret [5] = p5;ret [6] = p6; ret [7] = p7;

		return ret;
	}

	/// <summary>
	/// Lists every row as its index and values, for example '[1] null ' for an unset row.
	/// </summary>
	public string ToString () {
		string s = string.Empty;

		for (int x=0; x < pts.Length; x++) {

			s += "[" + x + "]";
			if (pts[x] == null) {
				s += " null ";
			} else {
				s += "{";
				foreach (TILE_POINT_DEF t in pts[x]) {
					s += " " + t;
				}
				s += "}";
			}
			s += "\n";
		}

		return s;
	}

	/// <summary>
	/// A null row gives false; otherwise the slot chosen by pt must equal AREA.
	/// </summary>
	public bool is_corner_area (TILE_DEFS def, TILE_PTS pt) {
		TILE_POINT_DEF[] pt_def = pts [(int)def];

		if (pt_def != null && pt_def [(int)pt] == pt_area) {
			return true;
		} else {
			return false;
		}
	}

	// lookup by pts
	public TILE_DEFS tile_def_from_point_def (TILE_POINT_DEF[] match) {
		// A linear scan where the lowest index wins: rows 8 and 18 are equal, so that pattern
		// yields 8, just as rows 11 and 19 yield 11. match needs at least eight entries, and no
		// match gives EMPTY.
		for (int i=0; i < pts.Length; i++) {
			TILE_POINT_DEF[] candidate = pts [i];

			if (candidate == null || candidate.Length == 0) {
				continue;
			}

			bool matches = true;
			for (int p=0; p < 8; p++) {
				if (candidate [p] != match [p]) {
					matches = false;
					break;
				}
			}

			if (matches) {
				return (TILE_DEFS)i;
			}
		}

		return TILE_DEFS.EMPTY;
	}

	/// <summary>
	/// Returns a copy so callers may change it without touching the table; an unset row yields a
	/// copy of row 0.
	/// </summary>
	public TILE_POINT_DEF[] get_tile_point_def_from_def (TILE_DEFS def) {
		TILE_POINT_DEF[] src = pts [(int)def];

		if (src == null) {
			return (TILE_POINT_DEF[])pts [0].Clone ();
		}

		return (TILE_POINT_DEF[])src.Clone ();
	}
}

/// <summary>
/// ExecuteInEditMode makes Start, and so populate_tiles, run in the editor too.
/// </summary>
[ExecuteInEditMode]
public class Tileset : MonoBehaviour {
	GameObject area_tiles_node;
	GameObject path_tiles_node;
	GameObject conn_tiles_node;
	GameObject template_node;

	/// <summary>
	/// Each Tileset builds its own definition table.
	/// </summary>
	public TilesetDefinition tileset_def = new TilesetDefinition ();
	/// <summary>
	/// Shared by all Tilesets; when true, get_tile_template logs each comparison it makes.
	/// </summary>
	public static bool log = false;

	public float tile_scale = 1.0f;
	public float tile_shift_y;

	/// <summary>
	/// Templates in child order: area first, then path, then connect.
	/// </summary>
	List<TileTemplate> area_tiles = new List<TileTemplate> ();

	float prev_scale;
	public TilePieces collider_pieces;
	public TilePieces tile_pieces;
	public List<TilePieces> additional_pieces = new List<TilePieces> ();

	bool populate_done = false;
	void Start () {
		Debug.Log ("START");
		if (!populate_done) {
			populate_tiles ();
		}
	}

	public bool is_corner_area (TILE_DEFS def, TILE_PTS tpt) {
		return tileset_def.is_corner_area (def, tpt);
	}

	// lookup by pts
	public TILE_DEFS tile_def_from_point_def (TILE_POINT_DEF[] match) {
		return tileset_def.tile_def_from_point_def (match);
	}
	public TILE_POINT_DEF[] get_tile_point_def_from_def (TILE_DEFS def) {
		return tileset_def.get_tile_point_def_from_def (def);
	}

	/// <summary>
	/// Appends each child holding a TileTemplate without clearing the list. populate_done is set
	/// here only for a non-null node, and it keeps Start and get_tile_template from repeating the
	/// pass.
	/// </summary>
	void populate_area_tiles_from_node (GameObject node) {
		if (node == null) {
			return;
		}
		foreach (Transform t in node.transform) {
			if (!t) {
				continue;
			}
			if (!t.gameObject) {
				continue;
			}

			TileTemplate tpl = t.gameObject.GetComponent<TileTemplate>();
			if (!tpl) {
				continue;
			}

			area_tiles.Add (tpl);
		}

		populate_done = true;
	}

	void find_tiles_nodes () {
		if (area_tiles_node == null) {
			// Transform.Find returns null for a missing child, so reading gameObject then throws a
			// NullReferenceException.
			area_tiles_node = transform.Find ("area").gameObject;
		}
		if (path_tiles_node == null) {
			path_tiles_node = transform.Find ("path").gameObject;
		}
		if (conn_tiles_node == null) {
			conn_tiles_node = transform.Find ("connect").gameObject;
		}
	}

	void populate_tiles () {
		find_tiles_nodes ();

		// Area children come first, so when defs are equal get_tile_template returns the area
		// template.
		populate_area_tiles_from_node (area_tiles_node);
		populate_area_tiles_from_node (path_tiles_node);
		populate_area_tiles_from_node (conn_tiles_node);
	}

	/// <summary>
	/// Returns the first listed template whose def equals the argument, or null; destroyed or null
	/// entries are skipped.
	/// </summary>
	public TileTemplate get_tile_template (TILE_DEFS def) {
		if (!populate_done) {
			populate_tiles ();
		}

		TileTemplate ret = null;
		string s = string.Empty;

		foreach (TileTemplate tpl in area_tiles) {
			if (tpl == null) {
				continue;
			}
			// The trace string is built only while log is on and is printed once after the loop.
			if (log) {
				s += "is def( "+ def + ") == tpl.def( " + tpl.def + ") ? ";
			}
			if (tpl.def == def) {
				ret = tpl;
				if (log) {
					s += " !! YES\n";
				}
				break;
			} else {
				if (log) {
					s += " no \n";
				}
			}
		}
		if (log) {
			Debug.Log (s);
		}
		return ret;
	}
}
