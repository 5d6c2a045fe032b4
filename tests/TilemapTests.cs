/*
 * Tests the tile map code: reading and writing map text, painting and growing, saving and loading,
 * the map editor's keys and save panel, the play-mode editor wiring, the grid overlay, tileset
 * lookups, and the pipe path and rotation helpers. Tiles, Map and Grid build shared fixtures
 * inactive, set their fields and then activate them, so Awake and Start see the wiring; most tests
 * run one host frame before acting. Map text has one row per line ending in ";" with
 * comma-separated cells; the row index is y and the column index is x.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TilemapTests : World
{
    // Templates as a tileset scene holds them: area 3-11, path 33, connect 65 and a second 33.
    static Tileset Tiles()
    {
        // The tileset stays inactive until every template is in place under its group node.
        var ts = Make("tileset").AddComponent<Tileset>();
        void T(string node, int d)
        {
            // Reuses an existing group node, so the second 33 is added under the same connect node
            // as 65.
            var n = ts.transform.Find(node) ?? Make(node, ts.transform, true).transform;
            Make("t" + d, n, true).AddComponent<TileTemplate>().def = (TILE_DEFS)d;
        }
        for (int d = 3; d < 12; d++) T("area", d);
        T("path", 33); T("connect", 65); T("connect", 33);
        ts.gameObject.SetActive(true);
        return ts;
    }

    static Tilemap Map(Tileset ts, MapGrid g = null)
    {
        var m = Make("map").AddComponent<Tilemap>();
        // With map_scale 1, a cell (x, y) is placed at local (x + 0.5, 0, y + 0.5).
        m.tileset = ts; m.grid = g; m.map_scale = 1; m.hide_tiles = true;
        m.gameObject.SetActive(true);
        return m;
    }

    static MapGrid Grid(Transform parent = null)
    {
        var g = Make("grid", parent, true).AddComponent<MapGrid>();
        // MapGrid writes the material's texture scale, so the renderer needs a material even
        // though it has no shader.
        g.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        return g;
    }

    /// <summary>
    /// Gives null for an empty cell, because get_tile then returns null.
    /// </summary>
    static GameObject At(Tilemap m, int x, int y) => m.get_tile(new GridPosition(x, y))?.obj;
    static void Key(KeyCode k) { Host.PressKey(k); Host.Frame(); }

    [Fact]
    public void Tilemap_builds_tiles_from_text_gives_it_back_grows_and_repopulates()
    {
        var ts = Tiles(); var m = Map(ts);
        Host.Frame();
        m.map_from_string("3,4;\n5,0;\n");
        // Cell (1, 0) is row 0, column 1, which holds 4.
        var t = At(m, 1, 0);
        Assert.Equal(TILE_DEFS.AREA_STRAIGHT_BTM, t.GetComponent<TileTemplate>().def);
        Assert.Same(m.transform, t.transform.parent);
        Assert.True(t.transform.localPosition == new Vector3(1.5f, 0, 0.5f));
        // A 0 cell gets no tile.
        Assert.Null(m.get_tile(new GridPosition(1, 1)));
        Assert.Equal("3,4;\n5,0;\n", m.get_map_string());
        // Painting outside the 2x2 map grows it to 3x3 and fills the new cells with 0, as s shows.
        m.paint_tile(new GridPosition(2, 2), ts.get_tile_template(TILE_DEFS.AREA));
        const string s = "3,4,0;\n5,0,0;\n0,0,3;\n";
        Assert.Equal(s, m.get_map_string());
        Assert.True(At(m, 2, 2).transform.localPosition == new Vector3(2.5f, 0, 2.5f));
        m.repopulate();
        Host.Frame();
        // Repopulate destroyed the old objects, so Unity's null check on t fails; the four
        // non-zero cells 3, 4, 5 and 3 are rebuilt.
        Assert.False(t);
        Assert.Equal(4, m.transform.childCount);
        Assert.Equal(s, m.get_map_string());
    }

    [Fact]
    public void Masked_tile_round_trips_through_a_file_and_a_repopulate_hidden()
    {
        var ts = Tiles(); var a = Map(ts); var b = Map(ts);
        Host.Frame();
        // A "*" before a value marks a masked cell; its tile is built but left inactive.
        const string s = "3,*4;\n0,5;\n";
        a.map_from_string(s);
        Assert.False(At(a, 1, 0).activeSelf);
        var f = Path.GetTempFileName();
        try
        {
            // The file is deleted in the finally block even if a step fails.
            a.save_to_disk(f);
            Assert.Equal(s, File.ReadAllText(f));
            b.load_from_disk(f);
        }
        finally { File.Delete(f); }
        // The mask survives the save, the load and the rebuild: the masked tile stays inactive
        // while the unmasked one is active.
        b.repopulate();
        Host.Frame();
        Assert.Equal(s, b.get_map_string());
        Assert.False(At(b, 1, 0).activeSelf);
        Assert.True(At(b, 0, 0).activeSelf);
        // An unmasked template painted over a masked tile is no longer masked.
        a.paint_tile(new GridPosition(1, 0), ts.get_tile_template(TILE_DEFS.AREA));
        Assert.Equal("3,3;\n0,5;\n", a.get_map_string());
    }

    [Fact]
    public void TilemapLoader_Start_loads_its_text_asset()
    {
        var ts = Tiles(); var m = Map(ts); var m2 = Map(ts);
        var l = Make("loader").AddComponent<TilemapLoader>();
        l.tilemap = m; l.lvl_txt_asset = new TextAsset("3,5;\n");
        l.gameObject.SetActive(true);
        // Without a text asset the loader leaves its map as the Tilemap's Start made it.
        var l2 = Make("loader2").AddComponent<TilemapLoader>();
        // m2 has no text asset, so it keeps the 8x8 size the Tilemap's Start gave it.
        l2.tilemap = m2; l2.gameObject.SetActive(true);
        Host.Frame();
        Assert.Equal("3,5;\n", m.get_map_string());
        // Only the two non-zero cells of "3,5;\n" get tiles.
        Assert.Equal(2, m.transform.childCount);
        Assert.Equal((8, 8), (m2.width, m2.height));
    }

    [Fact]
    public void MapEditor_loads_on_F2_and_saves_from_the_save_as_panel()
    {
        var root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "src", "Assets"))) root = Path.GetDirectoryName(root);
        const string lv = "Assets/levels_txt/";
        var cwd = Environment.CurrentDirectory;
        // Saves go into this temporary directory, so the real level files are not overwritten; the
        // finally block restores the working directory and deletes it.
        var tmp = Directory.CreateTempSubdirectory().FullName;
        try
        {
            var ts = Tiles(); var m = Map(ts);
            var ed = Make("editor").AddComponent<MapEditor>();
            var panel = Make("panel");
            ed.tilemap = m; ed.panel_save_as = panel;
            var ok = Make("ok", panel.transform, true).AddComponent<Button>();
            ok.onClick.AddListener(() => ed.UI_panel_save_as_callback("lvl"));
            ed.gameObject.SetActive(true);
            Host.Frame();

            Environment.CurrentDirectory = Path.Combine(root, "src");
            // F2 loads levels_txt/debug_tilemap.txt relative to the working directory.
            Key(KeyCode.F2);
            Assert.Equal(File.ReadAllText(lv + "debug_tilemap.txt"), m.get_map_string());
            Assert.Equal(16, m.transform.childCount);

            // From here on, relative paths resolve inside the temporary directory.
            Environment.CurrentDirectory = tmp;
            Directory.CreateDirectory(lv);
            // F1 hides the map and opens the save panel; Escape closes it and shows the map again.
            Key(KeyCode.F1);
            Assert.False(m.gameObject.activeSelf);
            Assert.True(panel.activeSelf);
            Key(KeyCode.Escape);
            Assert.True(!panel.activeSelf && m.gameObject.activeSelf);

            m.paint_tile(new GridPosition(0, 0), ts.get_tile_template(TILE_DEFS.AREA));
            Key(KeyCode.F1);
            ok.onClick.Invoke();
            Assert.True(!panel.activeSelf && m.gameObject.activeSelf);
            // With no map_to_edit set, the save goes to debug_tilemap.txt, not to the name "lvl"
            // passed to the callback.
            Assert.StartsWith("3,5,5,8;", File.ReadAllText(lv + "debug_tilemap.txt"));

            // Once map_to_edit is set, the save is written to a file named after that asset.
            ed.map_to_edit = new TextAsset("9;\n") { name = "lvl_a" };
            ok.onClick.Invoke();
            Assert.Equal(m.get_map_string(), File.ReadAllText(lv + "lvl_a.txt"));

            // A typed name saves to its own file and leaves the edited level's file as it was.
            var a = File.ReadAllText(lv + "lvl_a.txt");
            m.paint_tile(new GridPosition(1, 0), ts.get_tile_template(TILE_DEFS.AREA));
            ed.UI_panel_save_as_change_fname("lvl_b");
            Key(KeyCode.F1);
            ok.onClick.Invoke();
            Assert.True(!panel.activeSelf && m.gameObject.activeSelf);
            Assert.Equal(m.get_map_string(), File.ReadAllText(lv + "lvl_b.txt"));
            Assert.Equal(a, File.ReadAllText(lv + "lvl_a.txt"));

            // A cell's world position maps back to the cell.
            m.map_scale = 2; m.map_shift = 4; ts.tile_scale = 2;
            // Calls MapEditor's private instance methods, which take the tilemap and one argument.
            object Call(string f, object arg) => typeof(MapEditor).GetMethod(f, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ed, new[] { m, arg });
            // Converts cell (2, 3) to a world position at scale 2 and shift 4, and back to a cell.
            var g = (GridPosition)Call("gridpos_from_worldpos", Call("worldpos_from_gridpos", new GridPosition(2, 3)));
            Assert.Equal((2, 3), (g.x, g.y));
        }
        finally
        {
            Environment.CurrentDirectory = cwd;
            Directory.Delete(tmp, true);
        }
    }

    [Fact]
    public void MapEditorInPlaymode_hands_the_module_to_the_editor_parts()
    {
        var m = Map(Tiles());
        var mod = Make("module").AddComponent<TilemapLoader>();
        mod.transform.position = new Vector3(40, 0, 20);
        mod.tilemap = m; mod.lvl_txt_asset = new TextAsset("3,3,3;\n");
        mod.gameObject.SetActive(true);
        var root = Make("editor");
        root.AddComponent<MapEditorInPlaymode>().module_to_edit = mod;
        var edit = Make("edit", root.transform, true).AddComponent<tilemap_edit>();
        var cur = Make("cursor", edit.transform, true).AddComponent<tilemap_edit_cursor>();
        var g = Grid(root.transform);
        root.SetActive(true);
        Host.Frame();
        // The test does not add a MapEditor itself, but expects one on the editor root after the
        // first frame.
        var ed = root.GetComponent<MapEditor>();
        Assert.Same(m, ed.tilemap);
        Assert.Same(mod.lvl_txt_asset, ed.map_to_edit);
        Assert.Same(m, edit.tilemap);
        Assert.Same(m, g.tilemap);
        // The cursor's tilemap field is private, so it is read by reflection.
        Assert.Same(m, typeof(tilemap_edit_cursor).GetField("tilemap", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cur));
        Assert.True(root.transform.position == mod.transform.position);
        // For this 3-wide, 1-tall map the grid is scaled to (6, 2, 1) and placed at (3, -1, 1)
        // from the module's position.
        Assert.True(g.transform.localScale == new Vector3(6, 2, 1));
        Assert.True(g.transform.position == new Vector3(43, -1, 21));
    }

    [Fact]
    public void MapGrid_sizes_from_the_tilemap_and_shifts_when_it_grows_left()
    {
        var g = Grid(); var ts = Tiles(); var m = Map(ts, g);
        g.tilemap = m;
        m.map_from_string("3,3;\n3,3;\n");
        Host.Frame();
        Assert.True(g.transform.position == new Vector3(2, -1, 2));
        m.paint_tile(new GridPosition(-1, 0), ts.get_tile_template(TILE_DEFS.AREA));
        // Painting at x = -1 grows the map left by one column, which shifts the grid one unit in
        // x.
        Assert.True(g.transform.position == new Vector3(1, -1, 2));
        Assert.True(g.transform.localScale == new Vector3(6, 4, 1));
        // The texture scale x follows the map width of 3.
        Assert.Equal(3f, g.GetComponent<Renderer>().sharedMaterial.mainTextureScale.x);
        // Old columns move right by one; the new column 0 holds the painted 3 in row 0 and 0 in
        // row 1.
        Assert.Equal("3,3,3;\n0,3,3;\n", m.get_map_string());
    }

    [Fact]
    public void Tileset_looks_up_templates_point_defs_and_pieces()
    {
        var ts = Tiles();
        Host.Frame();
        Assert.Equal("path", ts.get_tile_template(TILE_DEFS.PATH_I_H).transform.parent.name);
        Assert.Equal(TILE_DEFS.CONNECT_T_TOP, ts.get_tile_template(TILE_DEFS.CONNECT_T_TOP).def);
        // No template was built for PATH_X, so the lookup returns null.
        Assert.Null(ts.get_tile_template(TILE_DEFS.PATH_X));
        Assert.True(ts.is_corner_area(TILE_DEFS.AREA_STRAIGHT_BTM, TILE_PTS.BTM_RT));
        Assert.False(ts.is_corner_area(TILE_DEFS.AREA_STRAIGHT_BTM, TILE_PTS.TOP_LT));
        var p = ts.get_tile_point_def_from_def(TILE_DEFS.AREA_OUTER_TL);
        // A tile's point definition converts back to the same tile definition.
        Assert.Equal(TILE_DEFS.AREA_OUTER_TL, ts.tile_def_from_point_def(p));
        p[0] = TILE_POINT_DEF.AREA;
        Assert.Equal(TILE_DEFS.AREA, ts.tile_def_from_point_def(p));
        // The array returned earlier is a separate copy: writing p[0] did not change the tileset's
        // own entry.
        Assert.Equal(TILE_POINT_DEF.NONE, ts.get_tile_point_def_from_def(TILE_DEFS.AREA_OUTER_TL)[0]);
        var pc = Make("pieces").AddComponent<TilePieces>();
        pc.tile_path_L = Make("L"); pc.tile_connect_T = Make("CT");
        Assert.Same(pc.tile_path_L, pc.get_piece(TILE_PIECE.PATH_L));
        Assert.Same(pc.tile_connect_T, pc.get_piece(TILE_PIECE.CONNECT_T));
        // NONE has no piece, so get_piece returns null.
        Assert.Null(pc.get_piece(TILE_PIECE.NONE));
    }

    [Fact]
    public void IndicatorPath_lays_pipes_along_its_waypoints_and_rebuilds_on_a_move()
    {
        var rots = Make("rots", null, true).AddComponent<TileRotations3D>();
        var r = Make("W-N", rots.transform, true).AddComponent<TileRotation3D>();
        // This is the only rotation entry, and the L pipe at the path's turn takes its 180-degree
        // rotation.
        r.from = ROT_DIR.W; r.to = ROT_DIR.N; r.transform.rotation = Quaternion.Euler(0, 180, 0);
        var go = Make("path");
        go.transform.position = new Vector3(10, 0, 0);
        var ip = go.AddComponent<IndicatorPath>();
        ip.path_I = Make("I", null, true); ip.path_L = Make("L", null, true);
        ip.tileRotations = rots; ip.step = 1; ip.scale = 1;
        // Waypoints are local to go, which sits at (10, 0, 0).
        Transform wp(float x, float z) { var t = Make("wp", go.transform, true).transform; t.localPosition = new Vector3(x, 0, z); return t; }
        // The path runs 2 units east and then 2 units north, with step 1.
        wp(0, 0); wp(2, 0); var end = wp(2, 2);
        go.SetActive(true);
        Host.Frame();
        var pipes = go.transform.Find("pipe_objs");
        Assert.Equal("I,I,L,I", string.Join(",", pipes.Cast<Transform>().Select(t => t.name[0])));
        Assert.True(pipes.GetChild(0).forward == Vector3.right);
        // The corner is at world (12, 0, 0), which is local (2, 0) plus go's offset.
        Assert.True(pipes.GetChild(2).position == new Vector3(12, 0, 0));
        Assert.True(pipes.GetChild(2).rotation == r.transform.rotation);
        Assert.True(pipes.GetChild(3).position == new Vector3(12, 0, 1));
        end.localPosition = new Vector3(2, 0, 3);
        Host.Frame();
        // Moving the end to z = 3 lengthens the second leg by one unit, so the next frame rebuilds
        // the path with 5 pipes.
        Assert.Equal(5, pipes.childCount);
    }

    [Fact]
    public void TileRotation3D_gives_the_dominant_axis_and_the_inverse()
    {
        // The largest component picks the direction: x = 10 is largest and positive, so E.
        Assert.Equal(ROT_DIR.E, TileRotation3D.rot_dir_by_vec_to(new Vector3(10, 5, 1)));
        // y = -5 is the largest in size and negative, so DN.
        Assert.Equal(ROT_DIR.DN, TileRotation3D.rot_dir_by_vec_to(new Vector3(1, -5, 2)));
        // z = -2 is the largest in size and negative, so S.
        Assert.Equal(ROT_DIR.S, TileRotation3D.rot_dir_by_vec_to(new Vector3(-1, 0.5f, -2)));
        // x = -3 is the largest in size and negative, so W.
        Assert.Equal(ROT_DIR.W, TileRotation3D.rot_dir_by_vec_to(new Vector3(-3, 2, 2)));
        Assert.Equal(ROT_DIR.N, TileRotation3D.rot_dir_inverse(ROT_DIR.S));
        Assert.Equal(ROT_DIR.UP, TileRotation3D.rot_dir_inverse(ROT_DIR.DN));
        // NONE has no opposite and maps to itself.
        Assert.Equal(ROT_DIR.NONE, TileRotation3D.rot_dir_inverse(ROT_DIR.NONE));
    }
}
