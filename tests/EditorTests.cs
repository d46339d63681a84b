/*
 * Drives the EditorScene editors through simulated mouse input and direct button calls, then reads
 * back tilemaps, the GridPlacement cells and spawned objects. The tilemap editor on EditorManager
 * and its AutoWall component pick each wall tile from its 3 x 3 neighbourhood and re-pick
 * neighbours when a wall is added or erased. The grid editor does the same with pieces, and its
 * play mode turns the layout into a course with a ball. The static helpers look objects up by name
 * on every call, so they follow whichever scene was loaded last. The room test builds its own
 * scene after Engine.Reset.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>The editors of the example's EditorScene, and room generation.</summary>
public class EditorTests
{
    /// <summary>
    /// An expression-bodied property runs Find on each access, so it never holds on to an object
    /// from an earlier scene.
    /// </summary>
    static EditorTest Editor => Find("EditorManager").GetComponent<EditorTest>();
    /// <summary>
    /// An empty cell, where GetTile gives null, yields null instead of throwing.
    /// </summary>
    static string Tile(Tilemap map, int x, int y) => map.GetTile(new Vector3Int(x, y, 0))?.name;
    static bool Interactable(string button) => Find(button).GetComponent<Button>().interactable;
    /// <summary>
    /// Cells are matched by world position with the approximate Vector3 ==, and First throws when
    /// no child of GridPlacement sits there.
    /// </summary>
    static Transform Cell(int x, int y) => Find("GridPlacement").transform.Cast<Transform>().First(c => c.position == new Vector3(x, y, 0));
    /// <summary>
    /// Only the first child is named; a cell with no piece gives null.
    /// </summary>
    static string Piece(int x, int y) => Cell(x, y).childCount == 0 ? null : Cell(x, y).GetChild(0).name;

    /// <summary>The item buttons of the open panel.</summary>
    static PieceScript[] Items() => Find("PanelAvailableObjects").transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).Cast<Transform>().Select(b => b.GetComponent<PieceScript>()).ToArray();

    /// <summary>Holds the left button down over each cell in turn, a frame each, then lets go.</summary>
    static void Paint(params (int x, int y)[] cells)
    {
        foreach (var c in cells)
        {
            Input.SetMouse(Scenes.ToScreen(new Vector3(c.x, c.y, 0)), 0, true);
            Engine.Step();
        }
        // The release reuses the last mouse position, so the button comes up over the final
        // painted cell.
        Input.SetMouse(Input.mousePosition, 0, false);
        Engine.Step();
    }

    [Fact]
    public void TheTilemapEditorDrawsAutoAndPickedWallsErasesAndRecordsGround()
    {
        Load("EditorScene");
        Assert.False(Interactable("ButtonWalls") || Interactable("ButtonDraw"));
        Assert.True(Interactable("ButtonGrounds") && Interactable("ButtonObjects") && Interactable("ButtonErase"));
        // The wall palette holds 46 buttons with codes 0 to 45 in child order. The first carries
        // tile tab1[0] with sprite tab10, and the last carries tab4[15].
        Transform panel = Editor.contentWallTiles;
        Assert.Equal(46, panel.childCount);
        Assert.Equal(Enumerable.Range(0, 46), panel.Cast<Transform>().Select(b => b.GetComponent<ButtonTile>().code));
        Assert.Equal("tab1[0]", panel.GetChild(0).GetComponent<ButtonTile>().tile.name);
        Assert.Equal("tab10", panel.GetChild(0).GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Equal("tab4[15]", panel.GetChild(45).GetComponent<ButtonTile>().tile.name);

        Tilemap walls = Editor.wallMap;
        Editor.ClicOnAutoWallTile();
        Scenes.Click(new Vector3(-2, 5, 0));
        Assert.Equal("tab1[3]", Tile(walls, -2, 5));
        // Adding a neighbour re-picks the existing wall as well: the lone tab1[3] at (-2, 5)
        // becomes tab1[0], and the new wall at (-1, 5) becomes tab1[1].
        Scenes.Click(new Vector3(-1, 5, 0));
        Assert.Equal(new[] { "tab1[0]", "tab1[1]" }, new[] { Tile(walls, -2, 5), Tile(walls, -1, 5) });
        // At a walled cell, the object found by the point query has its sprite hidden; erasing
        // shows it again.
        Assert.False(Physics2D.OverlapPoint(new Vector2(-2, 5)).GetComponent<SpriteRenderer>().enabled);

        Editor.OpenPanelTiles();
        // Opening puts the panel's great-grandparent RectTransform at anchored (0, 0). Choosing
        // the button with code 5 moves it to (-1440, 1440).
        Assert.Equal(new Vector2(0, 0), ((RectTransform)panel.parent.parent.parent).anchoredPosition);
        panel.GetChild(5).GetComponent<ButtonTile>().ClicOnTile();
        Assert.Equal(new Vector2(-1440, 1440), ((RectTransform)panel.parent.parent.parent).anchoredPosition);
        // A picked tile is placed as chosen, tab2[1]. Later auto placements next to it re-pick
        // their own tiles but leave it as it is.
        Scenes.Click(new Vector3(0, 5, 0));
        Assert.Equal("tab2[1]", Tile(walls, 0, 5));
        Editor.ClicOnAutoWallTile();
        Scenes.Click(new Vector3(1, 5, 0));
        Assert.Equal(new[] { "tab1[1]", "tab2[1]", "tab1[1]" }, new[] { Tile(walls, -1, 5), Tile(walls, 0, 5), Tile(walls, 1, 5) });

        // Erasing (-2, 5) re-picks its remaining neighbour, so (-1, 5) goes from tab1[1] back to
        // tab1[0].
        Editor.ClicOnEraseButton();
        Scenes.Click(new Vector3(-2, 5, 0));
        Assert.Null(Tile(walls, -2, 5));
        Assert.Equal("tab1[0]", Tile(walls, -1, 5));
        Assert.True(Physics2D.OverlapPoint(new Vector2(-2, 5)).GetComponent<SpriteRenderer>().enabled);
        Assert.False(Physics2D.OverlapPoint(new Vector2(-1, 5)).GetComponent<SpriteRenderer>().enabled);

        Editor.ClicOnGroundButton();
        Editor.ClicOnDrawButton();
        Editor.ClicOnTile(Editor.groundGreen, ButtonTile.tileType.ground, 100);
        // A second click on the same cell is not recorded again. listGround ends with (-2, 6) and
        // (-1, 6) in click order, each with the code 100 passed to ClicOnTile.
        Scenes.Click(new Vector3(-2, 6, 0));
        Scenes.Click(new Vector3(-2, 6, 0));
        Scenes.Click(new Vector3(-1, 6, 0));
        Assert.Equal("groundGreen", Tile(Editor.groundMap, -2, 6));
        Assert.Equal(new[] { new Vector2(-2, 6), new Vector2(-1, 6) }, Editor.listGround.Select(g => g.localPos));
        Assert.All(Editor.listGround, g => Assert.Equal(100, g.code));
        // Erasing clears the ground tile, while listGround still has two entries.
        Editor.ClicOnEraseButton();
        Scenes.Click(new Vector3(-2, 6, 0));
        Assert.Null(Tile(Editor.groundMap, -2, 6));
        Assert.Equal(2, Editor.listGround.Count);
    }

    [Fact]
    public void TheGridEditorPaintsPiecesFromTheirNeighboursErasesPlacesItemsAndPlays()
    {
        Load("EditorScene");
        // A piece painted with no neighbours becomes tab1[1].
        Paint((-2, -2));
        Assert.Equal("tab1[1](Clone)", Piece(-2, -2));
        // The two strokes form a plus with (0, 0) painted twice. The centre, with four neighbours,
        // becomes tab4[13], and each arm end is re-picked from its one neighbour.
        Paint((0, 1), (0, 0), (0, -1));
        Paint((-1, 0), (0, 0), (1, 0));
        Assert.Equal("tab4[13](Clone)", Piece(0, 0));
        Assert.Equal(new[] { "tab1[0](Clone)", "tab1[3](Clone)", "tab1[1](Clone)" }, new[] { Piece(1, 0), Piece(0, 1), Piece(0, -1) });
        // The centre piece sits at (-.5, .5, 0), half a unit left and up from its cell.
        Assert.Equal(new Vector3(-.5f, .5f, 0), Cell(0, 0).GetChild(0).position);

        EditorScript buttons = Find("EditorScript").GetComponent<EditorScript>();
        // The erase button toggles: it shows green while on, and the second click turns it off
        // again.
        buttons.ClicOnEraseButton();
        Assert.Equal(Color.green, Find("ButtonErase").GetComponent<Image>().color);
        Paint((1, 0));
        Assert.Null(Piece(1, 0));
        buttons.ClicOnEraseButton();

        buttons.ClicOnItemsButton();
        Paint((1, 1));
        Assert.Equal(new[] { "ButtonItem(Clone)", "ButtonDelete(Clone)", "ButtonFlag(Clone)", "ButtonHole(Clone)" }, Items().Select(p => p.name));
        // The choice applies after one frame, when the panel is gone and the cell holds
        // Obstacle(Clone); PieceDelete below empties the cell the same way.
        Items()[0].ClicOnPiece();
        Engine.Step();
        Assert.Null(Find("PanelAvailableObjects"));
        Assert.Equal("Obstacle(Clone)", Piece(1, 1));
        Paint((1, 1));
        Items()[1].PieceDelete();
        Engine.Step();
        Assert.Null(Piece(1, 1));
        // The start flag is placed twice, first at (2, 2) and then at (0, 0), which leaves a
        // single flag at the latest cell at z -1.
        foreach (var c in new[] { (2, 2), (0, 0) })
        {
            Paint(c);
            Items()[2].PlaceFlagStart();
            Engine.Step();
        }
        Assert.Equal(new Vector3(0, 0, -1), Assert.Single(Object.FindObjectsOfType<SpriteRenderer>(), s => s.name == "flag(Clone)").transform.position);
        // The hole goes to (2, 2) at z 0, the cell the flag left.
        Paint((2, 2));
        Items()[3].PlaceHole();
        Engine.Step();
        Assert.Equal(new Vector3(2, 2, 0), Find("hole(Clone)").transform.position);
        buttons.ClicOnItemsButton();

        // Play spawns Ball2D at the flag's position and turns off the collider of the cell beneath
        // it. It also hides every empty cell and the flag's sprite.
        buttons.ClicOnPlayButton();
        Engine.Step(5);
        Assert.Equal(new Vector3(0, 0, -1), Find("Ball2D(Clone)").transform.position);
        Assert.False(Cell(0, 0).GetComponent<BoxCollider2D>().enabled);
        Assert.Null(Find("GridPlacement").transform.Cast<Transform>().FirstOrDefault(c => c.childCount == 0 && c.gameObject.activeSelf));
        Assert.False(Find("flag(Clone)").GetComponent<SpriteRenderer>().enabled);
        // Another mode's button leaves play first, so play starts again with one ball.
        buttons.ClicOnEraseButton();
        Engine.Step();
        Assert.Null(Find("Ball2D(Clone)"));
        Assert.Equal(Color.white, Find("ButtonPlay").GetComponent<Image>().color);
        // The second erase click switches erase off again before play restarts, and exactly one
        // DragShotMover2D exists afterwards.
        buttons.ClicOnEraseButton();
        buttons.ClicOnPlayButton();
        Engine.Step();
        Assert.Single(Object.FindObjectsOfType<DragShotMover2D>());
        // Pressing play while playing stops it: the ball is removed, every cell is active with its
        // collider on, and the flag shows again.
        buttons.ClicOnPlayButton();
        Engine.Step();
        Assert.Null(Find("Ball2D(Clone)"));
        Assert.True(Find("GridPlacement").transform.Cast<Transform>().All(c => c.gameObject.activeSelf && c.GetComponent<BoxCollider2D>().enabled));
        Assert.True(Find("flag(Clone)").GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void ASelectedTemplateFollowsTheMouseOnTheGridPlacesAndRemovesTiles()
    {
        Load("EditorScene");
        SelectTemplate button = Find("ButtonTemplate").GetComponent<SelectTemplate>();
        // Selecting twice still leaves exactly one preview object.
        button.onSelectTemplate();
        button.onSelectTemplate();
        Engine.Step();
        GameObject preview = Assert.Single(Object.FindObjectsOfType<TemplateScript>()).gameObject;
        // With no button held, the preview follows the mouse on the grid, so the point (3.4, -5.6)
        // lands it at (3, -6).
        Input.SetMouse(Scenes.ToScreen(new Vector3(3.4f, -5.6f, 0)), 0, false);
        Engine.Step();
        Assert.Equal(new Vector3(3, -6, 0), preview.transform.position);

        // Two left clicks on one cell leave a single TileWall at (3, -6).
        Scenes.Click(new Vector3(3.4f, -5.6f, 0));
        Scenes.Click(new Vector3(3.4f, -5.6f, 0));
        Assert.Equal(new Vector3(3, -6, 0), Assert.Single(Object.FindObjectsOfType<BoxCollider2D>(), b => b.name == "TileWall(Clone)").transform.position);
        // A right click, button 1, on the same spot removes it.
        Scenes.Click(new Vector3(3.4f, -5.6f, 0), 1);
        Assert.Null(Find("TileWall(Clone)"));

        // A left press at screen point (1000, 80) must not place a wall either.
        Input.SetMouse(new Vector3(1000, 80, 0), 0, true);
        Engine.Step();
        Assert.Null(Find("TileWall(Clone)"));
    }

    [Fact]
    public void RoomsSpawnWithTheirOpeningGiveWayAndDeadEndsCloseAfterTwoSeconds()
    {
        Engine.Reset();
        // Each room has Walls and SpawnPoints children in that order. GetChild(1) below therefore
        // reaches SpawnPoints, and prefab rooms go through Engine.Prefab so they can be spawned as
        // clones.
        GameObject Room(string name, bool prefab)
        {
            GameObject room = new GameObject(name);
            new GameObject("Walls").transform.SetParent(room.transform);
            new GameObject("SpawnPoints").transform.SetParent(room.transform);
            return prefab ? Engine.Prefab(room) : room;
        }
        GameObject Point(Transform parent, int direction, float x, float y)
        {
            GameObject point = new GameObject("SpawnPoint", typeof(Rigidbody2D), typeof(BoxCollider2D));
            point.tag = "SpawnPoint";
            point.GetComponent<BoxCollider2D>().isTrigger = true;
            point.transform.SetParent(parent, false);
            point.transform.position = new Vector3(x, y, 0);
            point.AddComponent<RoomSpawner>().openingDirection = direction;
            return point;
        }
        GameObject rooms = new GameObject("Rooms");
        rooms.tag = "Rooms";
        RoomTemplates templates = rooms.AddComponent<RoomTemplates>();
        templates.bottomRooms = new[] { Room("BottomRoom", true) };
        templates.leftRooms = new[] { Room("LeftRoom", true) };
        templates.topRooms = new[] { Room("TopRoom", true) };
        templates.rightRooms = new[] { Room("RightRoom", true) };
        (templates.T, templates.R, templates.B, templates.L) = (Room("T", true), Room("R", true), Room("B", true), Room("L", true));
        templates.closedRoom = Engine.Prefab(new GameObject("ClosedRoom"));
        GameObject start = Room("StartRoom", false);
        start.transform.SetParent(rooms.transform);
        // Directions 1 and 2 yield a BottomRoom at (0, 10) and a LeftRoom at (10, 0). Directions 3
        // and 4 both claim (-10, 0), which ends with a ClosedRoom there.
        Point(start.transform.GetChild(1), 1, 0, 10);
        Point(start.transform.GetChild(1), 2, 10, 0);
        // Two points that need a room on the same spot: a closed room fills it.
        Point(start.transform.GetChild(1), 3, -10, 0);
        Point(start.transform.GetChild(1), 4, -10, 0);

        Engine.Step(10);
        // Spawned rooms are parented under Rooms in spawn order; the points stay under StartRoom.
        Assert.Equal(new[] { "StartRoom", "ClosedRoom(Clone)", "BottomRoom(Clone)", "LeftRoom(Clone)" }, rooms.transform.Cast<Transform>().Select(t => t.name));
        Assert.Equal(new Vector3(-10, 0, 0), rooms.transform.GetChild(1).position);
        Assert.Equal(new Vector3(0, 10, 0), rooms.transform.GetChild(2).position);
        Assert.Equal(new Vector3(10, 0, 0), rooms.transform.GetChild(3).position);

        // A late point placed where LeftRoom already stands is destroyed within 10 frames without
        // adding a room. The Unity-style == null check treats the destroyed object as null.
        GameObject late = Point(rooms.transform, 3, 10, 0);
        Engine.Step(10);
        Assert.True(late == null);
        Assert.Equal(4, rooms.transform.childCount);

        // After 90 more frames, BottomRoom and LeftRoom have been swapped for the B and L rooms at
        // the same places, while ClosedRoom remains.
        Engine.Step(90);
        Assert.Equal(new[] { "StartRoom", "ClosedRoom(Clone)", "B(Clone)", "L(Clone)" }, rooms.transform.Cast<Transform>().Select(t => t.name));
        Assert.Equal(new Vector3(10, 0, 0), rooms.transform.GetChild(3).position);
    }

    [Fact]
    public void AutoWallPicksTheTileFromItsNeighbours()
    {
        Load("EditorScene");
        AutoWall auto = Find("EditorManager").GetComponent<AutoWall>();
        string For(string pattern)
        {
            // pattern: the 3 x 3 block around the cell, top row first, '#' for a wall.
            Tilemap map = new GameObject("Map", typeof(Tilemap)).GetComponent<Tilemap>();
            // Index i maps to x = i % 3 - 1 and y = 1 - i / 3. So i 0 is (-1, 1), the top-left
            // cell, i 4 is the cell itself, and i 8 is (1, -1). Every wall uses tab1[0].
            for (int i = 0; i < 9; i++)
                if (pattern[i] == '#') map.SetTile(new Vector3Int(i % 3 - 1, 1 - i / 3, 0), auto.tab1[0]);
            // wallMap is a non-public instance field, and reflection swaps in this fresh map so
            // each pattern is judged on its own.
            typeof(AutoWall).GetField("wallMap", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(auto, map);
            return auto.GetAutoTile(new Vector3Int(0, 0, 0))?.name;
        }
        Assert.Equal("tab4[15]", For("#########"));
        // A plus with empty corners gives tab4[3], while all eight neighbours give tab4[15]. Once
        // all four sides are walled, the corners change the choice too.
        Assert.Equal("tab4[3]", For(".#.###.#."));
        Assert.Equal("tab4[13]", For(".#######."));
        Assert.Equal("tab3Bot[2]", For("##.###..."));
        Assert.Equal("tab3Left[3]", For(".#..##.#."));
        Assert.Equal("tab2TopRight[0]", For(".##.##..."));
        Assert.Equal("tab2BotLeft[1]", For("...##..#."));
        Assert.Equal("tab2[1]", For(".#..#..#."));
        Assert.Equal("tab1[2]", For("....#..#."));
        // Corners alone add nothing: this gives tab1[3], the tile a lone wall gets in the tilemap
        // test.
        Assert.Equal("tab1[3]", For("#.#.#.#.#"));
    }
}
