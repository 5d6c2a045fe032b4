using UnityEngine;

/// <summary>
/// The editing part of the map editor; MapEditorInPlaymode hands it the tilemap being edited.
/// </summary>
public class tilemap_edit : MonoBehaviour {
	public Tilemap tilemap;
}
