/*
 * Editor-time controller for a Tilemap. F2 loads a map, F1 opens a save-as panel, Escape closes
 * it, and the panel's UI callbacks store a file name and save. Loading uses the assigned
 * map_to_edit text asset if there is one, otherwise the default file. Saving uses the typed name
 * first, then the asset's name, then the default file, all under Assets/levels_txt. The two
 * helpers at the end convert between world positions and grid cells.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapEditor : MonoBehaviour
{
    public Tilemap tilemap;
    public GameObject UI;
    public GameObject panel_save_as;
    public GameObject popup;
    public TextAsset map_to_edit;
    public GameObject mpos;
    public string fname;

    public MapEditor()
    {

    }

    void Start()
    {

    }

    void load_from_disk()
    {
        if (map_to_edit != null)
        {
            tilemap.map_from_string(map_to_edit.text);
        } else
        {
            tilemap.load_from_disk("Assets/levels_txt/" + Tilemap.default_filename);
        }
    }

    void save_tilemap (Tilemap map, TextAsset txtfile)
    {
        // Saves to a file named after the text asset, with .txt added.
        map.save_to_disk("Assets/levels_txt/" + txtfile.name + ".txt");
    }

    void save_to_disk()
    {
        // fname is whatever UI_panel_save_as_change_fname last stored and is kept between saves.
        if (!string.IsNullOrEmpty(this.fname))
        {
            tilemap.save_to_disk("Assets/levels_txt/" + this.fname + ".txt");
        } else if (this.map_to_edit != null)
        {
            this.save_tilemap(this.tilemap, this.map_to_edit);
        } else
        {
            tilemap.save_to_disk("Assets/levels_txt/" + Tilemap.default_filename);
        }
    }

    void show_popup()
    {
        // The tilemap is hidden while the save-as panel shows; closing the panel shows it again.
        // popup records the panel so Escape can close it.
        tilemap.gameObject.SetActive(false);
        panel_save_as.SetActive(true);
        popup = panel_save_as;
    }

    /// <summary>
    /// Does nothing unless show_popup recorded a panel, so Escape with no panel open leaves the
    /// tilemap as it is.
    /// </summary>
    void hide_popup()
    {
        if (popup != null)
        {
            popup.SetActive(false);
            popup = null;
            tilemap.gameObject.SetActive(true);
        }
    }

    void Update()
    {
        if (UnityEngine.Input.GetKeyDown(KeyCode.F2))
        {
            load_from_disk();
        }

        if (UnityEngine.Input.GetKeyDown(KeyCode.F1))
        {
            show_popup();
        }

        if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
        {
            hide_popup();
        }
    }

    public void UI_panel_save_as_change_fname (string fname)
    {
        Debug.Log("panel returned: '" + fname + "'");
        this.fname = fname;
    }

    /// <summary>
    /// Hides the panel, shows the tilemap again and saves under the name stored by
    /// UI_panel_save_as_change_fname.
    /// </summary>
    public void UI_panel_save_as_callback (string fname)
    {
        Debug.Log("panel OK!");
        this.panel_save_as.SetActive(false);
        tilemap.gameObject.SetActive(true);
        save_to_disk();
    }

    GridPosition gridpos_from_worldpos (Tilemap tmap, Vector3 wpos)
    {
        GridPosition gpos;
        // World z maps to grid y. Example: tile_scale 2, map_scale 2, map_shift 0, world x 5 gives
        // (5-0-1)/2 = 2; worldpos_from_gridpos is the inverse.
        gpos.x = Mathf.RoundToInt((wpos.x - tmap.map_shift - (tmap.tileset.tile_scale / 2)) / tmap.map_scale);
        gpos.y = Mathf.RoundToInt((wpos.z - tmap.map_shift - (tmap.tileset.tile_scale / 2)) / tmap.map_scale);
        return gpos;
    }

    Vector3 worldpos_from_gridpos (Tilemap tmap, GridPosition gpos)
    {
        // ts shifts positions to the cell centre, while map_scale spaces the cells.
        float ts = tmap.tileset.tile_scale;
        float ms = tmap.map_shift;

        Vector3 pos = Vector3.zero;

        // The cell's centre. Example: tile_scale 2, map_scale 2, map_shift 0, grid x 2 gives
        // 2*2+0+1 = 5. World y stays 0.
        pos.x = (gpos.x * tmap.map_scale) + ms + (ts*0.5f);
        pos.z = (gpos.y * tmap.map_scale) + ms + (ts * 0.5f);
 
        return pos;
    }
}
