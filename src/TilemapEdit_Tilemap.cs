/*
 * Keeps tile instances in a 2D array addressed relative to start_x and start_y, so grid
 * coordinates go negative once the map grows left or down. paint_tile grows the array and the
 * linked MapGrid through is_gridpos_valid, then reuses or creates the cell's TileInstance and
 * instantiates the template as a child. get_map_string and map_from_string convert the map to and
 * from comma-separated rows of tile numbers.
 */
using UnityEngine;

public class TileTemplate : MonoBehaviour {
	public TILE_DEFS def;
}

public class Tilemap : MonoBehaviour {
	public static string default_filename = "debug_tilemap.txt";

	TileInstance[,] map;
	TileInstance[,] colliders;

	public Tileset tileset;
	public MapGrid grid;

	[HideInInspector]
	public int width, height;

	/// <summary>
	/// start is the lowest cell on each axis and end lies one past the highest; start drops below
	/// zero when the map grows left or down.
	/// </summary>
	[HideInInspector]
	public int start_x, start_y, end_x, end_y;

	public float map_scale = 1.0f;
	public float map_shift = 0.0f;

	public bool hide_tiles = true;
	bool allow_resize = true;

	public Tilemap (int w, int h) {
		init_map (w, h);
	}

	protected T[,] ResizeArray<T> (T[,] original, int x, int y)
	{
		var newArray = new T[x,y];
		int minX = Mathf.Min(original.GetLength(0), newArray.GetLength(0));
		int minY = Mathf.Min(original.GetLength(1), newArray.GetLength(1));
		
		for (int j = 0; j < minY; ++j)
			System.Array.Copy(original, j * original.GetLength(0), newArray, j * newArray.GetLength(0), minX);
		
		return newArray;
	}
	protected T[,] ExtendArray2D<T> (T[,] original, int add_top, int add_btm, int add_lt, int add_rt)
	{
		var newArray = new T[original.GetLength(0) + add_lt + add_rt, original.GetLength(1) + add_top + add_btm];

		int dst_zero_x =			add_lt <= 0 ? 0 : add_lt;
		int dst_zero_y =			add_btm <= 0 ? 0 : add_btm;

		int src_zero_x_offs =		add_lt >= 0 ? 0 : - add_lt;
		int src_zero_y_offs =		add_btm >= 0 ? 0 : - add_btm;
		
		int oldarr_max_x =			original.GetLength(0) - (add_rt >= 0 ? 0 : add_rt) - (add_lt >= 0 ? 0 : add_lt);
		int oldarr_max_y =			original.GetLength(1) - (add_top >= 0 ? 0 : add_top);

		int dst_index_zero =		dst_zero_y	* newArray.GetLength(0) + dst_zero_x;

		Debug.Log("ExtendArray2D(" + add_top + "," + add_btm + "," + add_lt + "," + add_rt + ") { " +
		         "\ndst_zero_x: " + dst_zero_x +
		         "\ndst_zero_y: " + dst_zero_y +
		         "\nsrc_zero_x: " + src_zero_x_offs +
		         "\nsrc_zero_y: " + src_zero_y_offs +
		         "\nold_len_x: " + oldarr_max_x +
		         "\nold_max_y: " + oldarr_max_y +
		         "\ndst_index_zero: " + dst_index_zero +
		         "\noriginal.GetLength (0): " + original.GetLength (0) +
		         "\noriginal.GetLength (1): " + original.GetLength (1) +
		         "\nnewArray.GetLength(0): " + newArray.GetLength(0) +
		         "\nnewArray.GetLength(1): " + newArray.GetLength(1) + "\n");

		// For non-negative growth, an 8x8 array with add_lt 2 and add_btm 1 becomes 10x9, and cell
		// [0,0] lands at [2,1].
		for (int j = 0; j < original.GetLength (0); ++j) {
			for (int k = 0; k < original.GetLength (1); k++) {
				newArray[j + dst_zero_x, k + dst_zero_y] = original[j,k];
			}
		}
		
		return newArray;
	}


	void resize_by (int top, int btm, int lt, int rt) {
		if (map == null || map.GetLength (0) == 0 || map.GetLength (1) == 0) {
			map = new TileInstance[lt + rt, top + btm];
		} else {
			map = ExtendArray2D (map, top, btm, lt, rt);
		}
		width += lt + rt;
		height += top + btm;

		// adapt start_x and start_y
		start_x += lt <= 0 ? 0 : -lt;
		start_y += btm <= 0 ? 0 : -btm;
		end_x = start_x + width;
		end_y = start_y + height;

		if (grid != null) {
			grid.add_to_size (top, btm, lt, rt);
		}
	}

	/// <summary>
	/// Rows run from start_y upward; an empty cell writes 0 and a masked one writes a '*' before
	/// its number, as in '0,3,*3;\n'. The start offset is not saved.
	/// </summary>
	public string get_map_string () {
		string ret = string.Empty;

		for (int y=start_y; y < end_y; y++) {
			for (int x=start_x; x < end_x; x++) {
				GridPosition pos = new GridPosition (x, y);
				TileInstance curr = get_tile (pos);

				if (curr == null || curr.tpl==null) {
					ret += "0";
				} else {
					if (curr.is_masked) {
						ret += "*";
					}

					ret += (int)curr.tpl.def;
				}

				if (x < (end_x-1)) {
					ret += ",";
				}
			}
			ret += ";\n";
		}

		return ret;
	}

	/// <summary>
	/// Rebuilds each tile's object so that a changed map_scale or map_shift takes effect.
	/// </summary>
	public void repopulate () {
		for (int x=start_x; x < end_x; x++) {
			for (int y=start_y; y < end_y; y++) {
				GridPosition pos = new GridPosition (x, y);
				TileInstance curr = get_tile (pos);

				if (curr == null) {
					continue;
				}

				TileTemplate ctpl = curr.tpl;

				// Clearing the cell first makes paint_tile build a fresh object; otherwise the
				// same template would be kept as is.
				destroy_tile (pos);
				Destroy (curr.obj);
				paint_tile (pos, ctpl, curr.is_masked);
			}
		}
	}

	/// <summary>
	/// Reloads from (0,0) through init_map; the entry count of the first row sets the width.
	/// </summary>
	public void map_from_string (string s) {
		string[] y_parts = s.Trim (new char[] { '\n', '\0' }).Split (';');

		GridPosition gpos = new GridPosition (0, 0);

		bool map_was_init = false;
		foreach (string row in y_parts) {
			string[] x_parts = row.Trim (new char[] { '\n' }).Split (',');

			if (!map_was_init) {
				map_was_init = true;

				int newwidth =	x_parts.Length;
				int newheight =	y_parts.Length;
				// '1,2;\n3,4;\n' trims to '1,2;\n3,4;', splits into three parts with an empty last
				// one, and gives height 2.
				if (s.EndsWith (";") || s.EndsWith (";\n")) {
					newheight --;
				}

				init_map (newwidth, newheight);
			}

			gpos.x= 0 ;
			foreach (string tstr in x_parts) {
				int tval = -1;
				string ttstr = tstr;
				bool is_masked = false;

				if (ttstr.StartsWith ("*")) {
					ttstr = ttstr.Substring (1);
					is_masked = true;
				}

				// Non-numeric entries, like that empty last part, are skipped without advancing x.
				if (!int.TryParse (ttstr, out tval)) {
					continue;
				}

				TileTemplate tpl = tileset.get_tile_template ((TILE_DEFS)tval);

				if (tpl != null) {
					paint_tile (gpos, tpl, is_masked);
				}
				// x advances for every number, even one the tileset has no template for.
				gpos.x ++;
			} // foreach element of row

			gpos.y ++;
		} // foreach row
	}
	
	public void save_to_disk (string fname) {
		string s =  get_map_string ();
		System.IO.File.WriteAllText (fname, s);
	}

	public void load_from_disk (string fname) {
		string s = System.IO.File.ReadAllText (fname);
		map_from_string (s);
	}

	public void Update () {
	}

	public void init_map (int w, int h) {
		width = w;
		height = h;

		start_x = 0;
		start_y = 0;
		end_x = w;
		end_y = h;

		map = new TileInstance[width, height];

		Helpers.DestroyChildren (transform,true);
	}

	public void Start () {
		// Maps not loaded or built before Start get an empty 8x8 grid.
		if (map == null) {
			init_map (8,8);
		}
	}

	// CORE METHODS, ALL OTHERS JUST BUILD UPON THESE
	public TileInstance get_tile (GridPosition gpos) {
		// Out-of-bounds positions must be grown with is_gridpos_valid first; a negative index is
		// only logged, and the array access then throws.
		int x = gpos.x - start_x;
		int y = gpos.y - start_y;

		if (x<0 || y<0) {
			Debug.Log ("_g_et_tile at (" + gpos.x + " => " + x + ", " + gpos.y + " => " + y + ") dim[ " + start_x + " -> " + width + "(" + map.GetLength(0) + "), " + start_y + " -> " + height + "(" + map.GetLength(1) + ")");
		}

		return map [x, y];
	}
	public TILE_DEFS get_tile_def (GridPosition gpos) {
		TileInstance tile = get_tile (gpos);

		if (tile == null || tile.tpl == null) {
			return TILE_DEFS.EMPTY;
		}

		return tile.tpl.def;
	}

	public void set_tile (GridPosition gpos, TileInstance tile) {
		int x = gpos.x - start_x;
		int y = gpos.y - start_y;

		if (x<0 || y<0) {
			Debug.Log ("_s_et_tile at (" + gpos.x + " => " + x + ", " + gpos.y + " => " + y + ") dim[ " + start_x + " -> " + width + "(" + map.GetLength(0) + "), " + start_y + " -> " + height + "(" + map.GetLength(1) + ")");
		}

		map[x,y] = tile; 
	}
	public bool is_gridpos_valid (GridPosition gpos) {
		// Counts the missing rows or columns on each side: end_y 8 and gpos.y 9 need top = 2.
		int top = (gpos.y < end_y) ? 0 : gpos.y - end_y+1;
		int btm = (gpos.y >= start_y) ? 0 : start_y - gpos.y;
 
		int lt = (gpos.x >= start_x) ? 0 : start_x - gpos.x;
		int rt = (gpos.x < end_x) ? 0 : gpos.x - end_x +1;
		 
		if (top != 0 || btm != 0 || lt != 0 || rt != 0) {
			Debug.Log ("resize Tilemap by " + top + " | " + btm + " | " + lt + " | " + rt + " caused by gpos( " + gpos.x + ", " + gpos.y + ")");
			resize_by (top, btm, lt, rt);
		}
		return true;
	}
	 
	public TileInstance destroy_tile (GridPosition gpos) {
		TileInstance curr = get_tile (gpos);
		if (curr == null) {
			return null;
		}
		// Only detaches the object and clears the cell; callers destroy the object.
		curr.obj.transform.parent = null;
		set_tile (gpos, null);

		return curr;
	}
	public TileInstance new_tile (GridPosition gpos) {
		TileInstance ret = new TileInstance ();
		set_tile (gpos, ret);
		return ret;
	}
	public TileInstance paint_tile (GridPosition gpos, TileTemplate tpl, bool is_masked=false) {
		if (!is_gridpos_valid (gpos)) {
			return null;
		}
		
		if (tpl == null) {
			return null;
		}

		TileInstance ret = get_tile (gpos);
		if (ret != null) {
			// A different template destroys the old object but reuses this TileInstance, which is
			// refilled below and written back into the cleared cell.
			if (ret.tpl != tpl) {
				destroy_tile (gpos);
				Destroy (ret.obj);
			}
		}

		if (ret == null) {
			ret = new_tile (gpos);
		}

		// The same template is returned as is, with is_masked unchanged.
		if (ret.tpl != tpl) {
			ret.tpl = tpl;
			ret.obj = GameObject.Instantiate (tpl.gameObject);
			ret.obj.transform.parent = transform;
			ret.obj.transform.localRotation = tpl.gameObject.transform.rotation;
			
			float actual_tile_scale = tileset.tile_scale * map_scale;
			// Centres the tile in its cell: map_scale 2, map_shift 0 and gpos (3,1) give (7, 0,
			// 3).
			Vector3 tile_pos = new Vector3 (
				gpos.x * map_scale + map_scale/2.0f + map_shift, 
				0, 
				gpos.y * map_scale + map_scale/2.0f + map_shift);

			ret.obj.transform.localPosition = tile_pos;
			ret.obj.transform.localScale = ret.obj.transform.localScale * map_scale;

			if (hide_tiles) {
				ret.obj.hideFlags |= HideFlags.HideInHierarchy | HideFlags.DontSaveInEditor | HideFlags.NotEditable;
			}

			ret.is_masked = is_masked;
			// A masked tile keeps its cell and is saved with '*', but its object is inactive.
			if (is_masked) {
				ret.obj.SetActive (false);
			}

			set_tile (gpos, ret);
		}

		return ret;
	}
}
