using UnityEngine;

public class MapGrid : MonoBehaviour {
	public Tilemap tilemap;
	public Material mat;
	
	int w;
	int h;

	int offset_x;
	int offset_y;

	void Start () {
		resize_to_tilemap ();
	}
	void resize_to_tilemap() {
		w = tilemap.width;
		h = tilemap.height;

		change_to_size ();
	}
	void change_to_size () {
		// The grid texture repeats once per tile, so an 8x8 map tiles the texture 8 times each
		// way.
		Vector2 scale = new Vector2 (w, h);
		GetComponent<Renderer>().sharedMaterial.mainTextureScale = scale;

		// The plane is scaled to twice the tile count, so its centre sits at w plus twice the
		// offset, relative to its parent. A map 8 wide with offset_x -2 gives x = 4.
		transform.localPosition = new Vector3 (w + offset_x * 2, -1, h + offset_y * 2);
		transform.localScale = new Vector3 (w * 2, h * 2, 1);
	}
	public void add_to_size (int top, int btm, int lt, int rt) {
		// Growing on the left or bottom moves the origin negative, the same way Tilemap.resize_by
		// shifts start_x and start_y.
		offset_x -= lt;
		offset_y -= btm;
		w += lt + rt;
		h += top + btm;
		change_to_size ();
	}

	void manual_grid_change () {
		bool shift = Input.GetKey (KeyCode.LeftAlt) || Input.GetKey (KeyCode.RightAlt);
		// Holding Alt flips the keypad step to -1, which shrinks that side instead of growing it.
		int shifted_shrink = shift ? -1 : 1;

		if (Input.GetKeyDown (KeyCode.Keypad4)) {
			add_to_size (0,0, shifted_shrink,0);
		}
		if (Input.GetKeyDown (KeyCode.Keypad2)) {
			add_to_size (0, shifted_shrink, 0,0);
		}
		if (Input.GetKeyDown (KeyCode.Keypad6)) {
			add_to_size (0, 0, 0, shifted_shrink);
		}
		if (Input.GetKeyDown (KeyCode.Keypad8)) {
			add_to_size (shifted_shrink, 0, 0, 0);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
