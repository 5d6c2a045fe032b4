using UnityEngine;

/// <summary>
/// A painted cell of a Tilemap: the template it was made from and the object built from it.
/// </summary>
public class TileInstance {
	public TileTemplate tpl;
	public GameObject obj;
	public bool is_masked;
}
