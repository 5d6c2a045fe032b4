/*
 * Holds inspector links to a pipe tilemap, an output object and a text asset.
 */
using UnityEngine;

public class PipeMapOut : MonoBehaviour {
	public Tilemap pipemap;
	public GameObject pipe_output;

	public TextAsset buffer_file;

	void generate_output () {

	}
}
