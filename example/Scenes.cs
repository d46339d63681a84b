/*
 * Builds each scene in code when SceneManager loads it by name. Register maps four scene names to
 * builder methods, and each builder creates the objects, names, tags, layers, child order and
 * field values that the game scripts look up. Small helpers (Make, Ui, Text, Box, Add, Prefab) do
 * the creating, and the course and menu builders each add a main camera and a SoundManager. Drag
 * and Click feed the Input class one frame per phase. Their screen positions come from ToScreen,
 * which goes through whichever camera is main at the time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>
/// Unity's part: the scenes that the scripts load by name, built in code with the names, tags, child
/// order and inspector values that the scripts read; blank sprites and silent clips stand for the art.
/// Also the player's hands: touches and clicks fed to the stand-in's Input.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Layer numbers for the editor scene: grid cells, terrain pieces and placed wall tiles. Masks
    /// are built as 1 &lt;&lt; layer, so LayerCells gives 256 and LayerTiles gives 1024.
    /// </summary>
    public const int LayerCells = 8, LayerTerrain = 9, LayerTiles = 10;

    public static void Register()
    {
        // Builders are keyed by scene name, so calling Register again just overwrites the same
        // four entries.
        SceneManager.builders["MainMenu"] = BuildMainMenu;
        // Both courses share one builder. The course number changes only the hole names and the
        // MovingObstacle mode.
        SceneManager.builders["SP_1"] = () => BuildCourse(1);
        SceneManager.builders["SP_2"] = () => BuildCourse(2);
        SceneManager.builders["EditorScene"] = BuildEditor;
    }

    /// <summary>
    /// The parent is set with worldPositionStays false, so (x, y) is local to the parent, or world
    /// when parent is null. z is always 0.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x, float y, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>A UI element: its rect is centred on (x, y) in screen pixels.</summary>
    static GameObject Ui(string name, Transform parent, float x, float y, float w, float h, params Type[] types)
    {
        // RectTransform is appended to the requested types; the casts below need go.transform to
        // be that RectTransform.
        GameObject go = Make(name, parent, 0, 0, types.Append(typeof(RectTransform)).ToArray());
        ((RectTransform)go.transform).anchoredPosition = new Vector2(x, y);
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        return go;
    }

    static GameObject Text(string name, Transform parent, string text)
    {
        // Text objects get a zero-sized rect at the parent's origin, since only their text is ever
        // read.
        GameObject go = Ui(name, parent, 0, 0, 0, 0, typeof(TextMeshProUGUI));
        go.GetComponent<TextMeshProUGUI>().text = text;
        return go;
    }

    static T Add<T>(GameObject go, Action<T> set) where T : Component
    {
        // The callback runs right after AddComponent, so every field set in it is in place before
        // Add returns.
        T c = go.AddComponent<T>();
        set(c);
        return c;
    }

    /// <summary>
    /// Writes a non-public instance field by reflection. A wrong field name makes GetField return
    /// null, and SetValue then throws a NullReferenceException.
    /// </summary>
    static void SetPrivate(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Sound effects default to half a second; the two songs are built at 60 seconds.
    /// </summary>
    static AudioClip Clip(string name, float length = 0.5f) => new AudioClip(name, length);

    static GameObject Camera(float x, float y)
    {
        // Make places the camera at z 0, so its position is set again at z -10. The MainCamera tag
        // is what makes Camera.main find it.
        GameObject cam = Make("Main Camera", null, x, y, typeof(UnityEngine.Camera), typeof(CameraShake));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(x, y, -10);
        return cam;
    }

    static void SoundManagerObject()
    {
        GameObject go = new GameObject("SoundManager");
        // Source 0 becomes sfxSource, 1 sfx2Source and 2 the looping musicSource.
        AudioSource[] sources = { go.AddComponent<AudioSource>(), go.AddComponent<AudioSource>(), go.AddComponent<AudioSource>() };
        sources[2].loop = true;
        Add<SoundManager>(go, s =>
        {
            s.inHole = new[] { Clip("inHole1"), Clip("inHole2") };
            s.swings = new[] { Clip("swing1"), Clip("swing2") };
            s.bump = Clip("bump");
            s.hitWall = Clip("hitWall");
            s.waterSplash = Clip("waterSplash");
            s.gemCollect = Clip("gemCollect");
            s.song_world1 = Clip("song_world1", 60f);
            s.song_world2 = Clip("song_world2", 60f);
            s.sfxSource = sources[0];
            s.sfx2Source = sources[1];
            s.musicSource = sources[2];
        });
    }

    static GameObject Prefab(string name, params Type[] types) => Engine.Prefab(new GameObject(name, types));

    /// <summary>
    /// A sprite object with a box collider of the given size. With the defaults it is an untagged,
    /// solid wall; trigger true makes it an area the ball passes through.
    /// </summary>
    static GameObject Box(string name, Transform parent, float x, float y, float w, float h, string tag = "Untagged", bool trigger = false)
    {
        GameObject go = Make(name, parent, x, y, typeof(SpriteRenderer));
        go.tag = tag;
        Add<BoxCollider2D>(go, b => { b.size = new Vector2(w, h); b.isTrigger = trigger; });
        return go;
    }

    // ---------------------------------------------------------------- courses SP_1, SP_2

    /// <summary>Three holes, 20 units apart on x: walls around a 6 x 12 lane, start at (0, -4), cup at (0, 4).</summary>
    static void BuildCourse(int course)
    {
        // The camera starts at the origin, over hole 1, whose holes sit at x 0, 20 and 40.
        Camera(0, 0);
        SoundManagerObject();
        Sprite blank = new Sprite("blank");

        // Centred on (540, 960), the middle of the 1080 x 1920 screen.
        GameObject canvas = Ui("Canvas", null, 540, 960, 0, 0);
        Text("HoleName", canvas.transform, "");
        Text("Par", canvas.transform, "");
        GameObject strokes = Text("StrokesLeft", canvas.transform, "");
        GameObject shots = Text("CurrentShot", canvas.transform, "");
        GameObject menuButton = Ui("ButtonMenu", canvas.transform, 1000, 1840, 120, 120, typeof(Image));
        GameObject igmenu = Ui("IGMenu", canvas.transform, 540, 960, 600, 400, typeof(Image));
        GameObject buttonSfx = Ui("ButtonSFX", igmenu.transform, 440, 960, 120, 120, typeof(Image));
        GameObject buttonMusic = Ui("ButtonMusic", igmenu.transform, 640, 960, 120, 120, typeof(Image));
        // The in-game menu, reset text, fail panel and win panel start hidden; the scripts turn
        // them on.
        igmenu.SetActive(false);
        GameObject textReset = Text("TextReset", canvas.transform, "Reset");
        textReset.SetActive(false);
        GameObject fail = Ui("PanelFailBox", canvas.transform, 540, 960, 800, 600, typeof(Image), typeof(Animator));
        fail.SetActive(false);
        GameObject win = Ui("PanelWinLevel", canvas.transform, 540, 960, 800, 600, typeof(Image));
        // TextWin is child 0 of PanelWinLevel, the child that Program reads once the hole is won.
        Add<TextEffect>(Text("TextWin", win.transform, ""), t => { t.bigBong = true; t.min = 60; t.max = 80; t.speed = 20; });
        win.SetActive(false);

        GameObject line = Prefab("Line", typeof(LineRenderer));
        GameObject splash = Prefab("Splash", typeof(SpriteRenderer));
        Add<Destroyer>(splash, d => d.timeBeforeDestroy = 1f);

        // The ball starts on hole 1's StartPoint, (0, -4), and is tagged Player.
        GameObject ball = Make("Ball", null, 0, -4);
        ball.tag = "Player";
        Add<Rigidbody2D>(ball, r => r.drag = .75f);
        // DragShotMover2D sits on the root object, beside the Rigidbody2D, and draws with the Line
        // prefab.
        Add<DragShotMover2D>(ball, d => { d.magMultiplier = 250; d.maxDragDistance = 2; d.lineRenderer = line; });
        // The collider sits on the BallSprite child. attachedRigidbody walks up to Ball, so
        // contact messages reach both the child and the root.
        GameObject ballChild = Make("BallSprite", ball.transform, 0, 0, typeof(SpriteRenderer), typeof(BallScript), typeof(BallCollect));
        Add<CircleCollider2D>(ballChild, c => c.radius = .15f);

        List<GameObject> holes = new List<GameObject>();
        for (int i = 1; i <= 3; i++)
        {
            // Names follow course.hole_Hole, for example 1.2_Hole for course 1, hole 2, placed at
            // x = 20.
            GameObject hole = Make(course + "." + i + "_Hole", null, 20 * (i - 1), 0);
            // Hole 1 gets par 2 and at most 5 strokes; holes 2 and 3 get par 3 and 6. The lambda
            // runs inside Add, so it reads i as it is on this pass.
            HoleScript hs = Add<HoleScript>(hole, h => { h.par = i == 1 ? 2 : 3; h.maxStroke = i == 1 ? 5 : 6; });
            Make("StartPoint", hole.transform, 0, -4);
            // The cup is a trigger circle of radius .25 tagged hole, 8 units above the start
            // point.
            Add<CircleCollider2D>(Make("Cup", hole.transform, 0, 4), c => { c.radius = .25f; c.isTrigger = true; }).tag = "hole";
            // Side walls .5 wide at x ±3.25 have inner faces at ±3; end walls at y ±6.25 have
            // inner faces at ±6. Together they enclose a 6 x 12 lane.
            Box("WallLeft", hole.transform, -3.25f, 0, .5f, 13);
            Box("WallRight", hole.transform, 3.25f, 0, .5f, 13);
            Box("WallTop", hole.transform, 0, 6.25f, 7, .5f);
            Box("WallBottom", hole.transform, 0, -6.25f, 7, .5f);
            // Hole 1 adds a gem at the lane centre, registered on the HoleScript, and a bumper at
            // (-2, 2).
            if (i == 1)
            {
                GameObject gem = Make("Gem", hole.transform, 0, 0, typeof(SpriteRenderer));
                gem.tag = "collectible";
                Add<CircleCollider2D>(gem, c => { c.radius = .2f; c.isTrigger = true; });
                Add<GemScript>(gem, g => g.speed = .1f);
                hs.gem = gem;
                GameObject bumper = Make("Bumper", hole.transform, -2, 2, typeof(SpriteRenderer));
                bumper.GetComponent<SpriteRenderer>().sprite = blank;
                Add<CircleCollider2D>(bumper, c => c.radius = .4f);
                Add<Bumper>(bumper, b => { b.bumping = new Sprite("bumping"); b.force = 20; b.maxForce = 300; });
            }
            if (i == 2)
            {
                // Hole 2's surfaces are trigger boxes found by tag: pente, water and iceFloor.
                // Only the ice is listed in the hole's objects.
                Box("Slope", hole.transform, 2, -2, 1, 1, "pente", true);
                Box("Water", hole.transform, -2, -2, 1.5f, 1.5f, "water", true);
                GameObject ice = Box("Ice", hole.transform, 0, 2, 2, 2, "iceFloor", true);
                ice.AddComponent<Animator>();
                ice.AddComponent<IceCrack>();
                hs.objects.Add(ice);
            }
            if (i == 3)
            {
                // Three child points mark the obstacle's path. Course 1 runs it in Reverse mode
                // and course 2 in Loop mode.
                GameObject moving = Box("MovingObstacle", hole.transform, -1.5f, 0, .5f, .5f);
                Make("Point0", moving.transform, 0, 0);
                Make("Point1", moving.transform, 2, 0);
                Make("Point2", moving.transform, 2, 2);
                Add<MovingObstacle>(moving, m => { m.speed = 1; m.movingType = course == 1 ? MovingObstacle.Moving.Reverse : MovingObstacle.Moving.Loop; });
                Add<Swing>(Box("Swing", hole.transform, 1.5f, 2, 2, .3f), s => { s.swinging = true; s.minAngle = -45; s.maxAngle = 45; s.speed = 1; });
                Add<DetailScript>(Make("Detail", hole.transform, -2, 4, typeof(SpriteRenderer), typeof(Animator)), d => { d.min = 1; d.max = 3; });
            }
            holes.Add(hole);
        }

        // The holes are handed over in order 1 to 3, the order the list was filled.
        GameObject manager = new GameObject("GameManager");
        Add<GameManager>(manager, g =>
        {
            g.listLevels = holes;
            g.textStrokeLeft = strokes.GetComponent<TextMeshProUGUI>();
            g.textCurrentShot = shots.GetComponent<TextMeshProUGUI>();
            g.panelFailBox = fail;
            g.panelWinLevel = win;
            g.confettiDroite = Prefab("confettisDroite", typeof(SpriteRenderer));
            g.confettiGauche = Prefab("confettisGauche", typeof(SpriteRenderer));
            g.splash = splash;
            g.testMode = true;
            g.smoothTime = .3f;
        });
        // IGMenu sits on the same GameManager object, so both are found through one name.
        Add<IGMenu>(manager, m =>
        {
            m.igmenu = igmenu;
            m.buttonSFX = buttonSfx;
            m.buttonMusic = buttonMusic;
            m.textReset = textReset;
            m.spr_musicON = new Sprite("musicON");
            m.spr_musicOFF = new Sprite("musicOFF");
            m.spr_sfxON = new Sprite("sfxON");
            m.spr_sfxOFF = new Sprite("sfxOFF");
        });
    }

    // ---------------------------------------------------------------- MainMenu

    static void BuildMainMenu()
    {
        Camera(0, 0);
        SoundManagerObject();
        // The Canvas carries an Animator, whose last trigger Program prints after Play is pressed.
        GameObject canvas = Ui("Canvas", null, 540, 960, 1080, 1920, typeof(Animator));
        GameObject main = Ui("PanelMainMenu", canvas.transform, 540, 960, 0, 0);
        // Each world panel has Title (0) and Scroll (1), then Detail, which holds Levels (0) and
        // Totals (1). Each level has Number (0) and Medal (1); Totals has GemIcon, GemTotal,
        // MedalIcon and MedalTotal, in that order. PrintCourseOne reads this order by index.
        foreach (string panel in new[] { "PanelFirstWorld", "PanelSecondWorld" })
        {
            GameObject world = Ui(panel, canvas.transform, 540, 960, 0, 0);
            Text("Title", world.transform, panel);
            GameObject detail = Ui("Detail", Ui("Scroll", world.transform, 0, 0, 0, 0).transform, 0, 0, 0, 0);
            GameObject levels = Ui("Levels", detail.transform, 0, 0, 0, 0);
            for (int i = 1; i <= 18; i++)
            {
                GameObject level = Ui("Level" + i, levels.transform, 0, 0, 0, 0, typeof(Button), typeof(Image));
                Text("Number", level.transform, i.ToString());
                Ui("Medal", level.transform, 0, 0, 0, 0, typeof(Image));
            }
            GameObject totals = Ui("Totals", detail.transform, 0, 0, 0, 0);
            Ui("GemIcon", totals.transform, 0, 0, 0, 0, typeof(Image));
            Text("GemTotal", totals.transform, "");
            Ui("MedalIcon", totals.transform, 0, 0, 0, 0, typeof(Image));
            Text("MedalTotal", totals.transform, "");
        }
        Text("TextMusic", canvas.transform, "Music ON");
        Text("TextSFX", canvas.transform, "SFX ON");
        Text("TextFPS", canvas.transform, "FPS Counter ON");
        GameObject fps = Text("FPSCounter", canvas.transform, "60 FPS");
        GameObject signOut = Ui("ButtonSignOut", canvas.transform, 540, 200, 300, 100, typeof(Button), typeof(Image));
        Text("Text", signOut.transform, "Google Play");
        // The signed-in label starts hidden, beside the visible Text child.
        Text("SignedIn", signOut.transform, "Sign out").SetActive(false);

        // The object is named MainMenu, which is the name Program looks up.
        Add<MainMenu>(new GameObject("MainMenu"), m =>
        {
            m.panelMainMenu = main;
            m.goldMedal = new Sprite("gold");
            m.silverMedal = new Sprite("silver");
            m.bronzeMedal = new Sprite("bronze");
            m.noMedal = new Sprite("none");
            m.gemOnButton = Prefab("GemOnButton", typeof(RectTransform), typeof(Image));
            m.fPSCounter = fps;
        });
    }

    // ---------------------------------------------------------------- EditorScene

    /// <summary>The tilemap editor's Bloc cells are at x -2 to 2, y 4 to 7, the grid editor's cells at x -2 to 2, y -2 to 2.</summary>
    static void BuildEditor()
    {
        Camera(0, 0);
        GameObject canvas = Ui("Canvas", null, 540, 960, 0, 0);
        string[] buttons = { "ButtonGrounds", "ButtonWalls", "ButtonObjects", "ButtonDraw", "ButtonErase", "ButtonPlay", "ButtonItems" };
        // Seven buttons in a row at y 80, with x running from 80 in steps of 130 up to 860.
        for (int i = 0; i < buttons.Length; i++) Ui(buttons[i], canvas.transform, 80 + 130 * i, 80, 120, 120, typeof(Button), typeof(Image));

        // AutoWall's arrays, at the sizes that GetAutoTile indexes.
        GameObject manager = new GameObject("EditorManager");
        // Builds n tiles named name[k], each with a sprite named name plus k; Tiles("tab1", 4)
        // gives tab1[0] to tab1[3]. The counts match the array sizes that AutoWall indexes.
        Tile[] Tiles(string name, int n) => Enumerable.Range(0, n).Select(k => new Tile(name + "[" + k + "]") { sprite = new Sprite(name + k) }).ToArray();
        Add<AutoWall>(manager, a =>
        {
            a.tab4 = Tiles("tab4", 16);
            a.tab3Bot = Tiles("tab3Bot", 4); a.tab3Left = Tiles("tab3Left", 4); a.tab3Right = Tiles("tab3Right", 4); a.tab3Top = Tiles("tab3Top", 4);
            a.tab2BotLeft = Tiles("tab2BotLeft", 2); a.tab2BotRight = Tiles("tab2BotRight", 2);
            a.tab2TopRight = Tiles("tab2TopRight", 2); a.tab2TopLeft = Tiles("tab2TopLeft", 2);
            a.tab2 = Tiles("tab2", 2); a.tab1 = Tiles("tab1", 4);
        });
        // Builds the named panel, then ScrollView, Viewport and Content, and returns Content. The
        // panel is placed at x -1440, left of the 0 to 1080 screen.
        Transform TilePanel(string name) =>
            Ui("Content", Ui("Viewport", Ui("ScrollView", Ui(name, canvas.transform, -1440, 1440, 1080, 1000).transform, 0, 0, 0, 0).transform, 0, 0, 0, 0).transform, 0, 0, 0, 0).transform;
        // The ButtonTile prefab carries a child named Image.
        GameObject buttonTile = Prefab("ButtonTile", typeof(RectTransform), typeof(Image), typeof(ButtonTile));
        Ui("Image", buttonTile.transform, 0, 0, 0, 0, typeof(Image));
        Add<EditorTest>(manager, e =>
        {
            e.contentWallTiles = TilePanel("PanelWallTiles");
            e.contentGroundTiles = TilePanel("PanelGroundTiles");
            e.buttonTile = buttonTile;
            e.groundGreen = new Tile("groundGreen");
            e.wallMap = Make("WallMap", null, 0, 0, typeof(Tilemap)).GetComponent<Tilemap>();
            e.groundMap = Make("GroundMap", null, 0, 0, typeof(Tilemap)).GetComponent<Tilemap>();
        });
        // Twenty 1 x 1 Bloc boxes at root level, one for each whole-number point from x -2 to 2
        // and y 4 to 7.
        for (int x = -2; x <= 2; x++)
            for (int y = 4; y <= 7; y++)
                Box("Bloc", null, x, y, 1, 1).AddComponent<Bloc>();

        // Grid editor: cells on their own layer, terrain pieces on another, each piece's collider (ground
        // that the ball rolls over) covering the cell it was placed for, half a cell right and down.
        GameObject grid = new GameObject("GridPlacement");
        // Each piece's trigger box is offset by (.5, -.5), so it covers the cell that starts at
        // the piece's position.
        GameObject[] Pieces(string name, int n) => Enumerable.Range(0, n).Select(k =>
        {
            GameObject piece = Prefab(name + "[" + k + "]", typeof(SpriteRenderer));
            piece.layer = LayerTerrain;
            Add<BoxCollider2D>(piece, b => { b.offset = new Vector2(.5f, -.5f); b.isTrigger = true; });
            return piece;
        }).ToArray();
        // Built like the course ball, but the body keeps the default drag, since none is set here.
        GameObject ball2D = Prefab("Ball2D");
        ball2D.AddComponent<Rigidbody2D>();
        Add<DragShotMover2D>(ball2D, d => { d.magMultiplier = 250; d.maxDragDistance = 2; d.lineRenderer = Prefab("Line", typeof(LineRenderer)); });
        Add<CircleCollider2D>(Make("BallSprite", ball2D.transform, 0, 0, typeof(SpriteRenderer), typeof(BallScript)), c => c.radius = .15f);
        Add<EmplacementScript>(grid, e =>
        {
            e.ball = ball2D;
            // Bit masks of the two layers: 1 << 8 = 256 for cells and 1 << 9 = 512 for terrain.
            e.layermaskEmplacements = 1 << LayerCells;
            e.layermaskTerrain = 1 << LayerTerrain;
            e.tab4 = Pieces("tab4", 16);
            e.tab3Bot = Pieces("tab3Bot", 4); e.tab3Left = Pieces("tab3Left", 4); e.tab3Right = Pieces("tab3Right", 4); e.tab3Top = Pieces("tab3Top", 4);
            e.tab2BotLeft = Pieces("tab2BotLeft", 2); e.tab2BotRight = Pieces("tab2BotRight", 2);
            e.tab2TopRight = Pieces("tab2TopRight", 2); e.tab2TopLeft = Pieces("tab2TopLeft", 2);
            e.tab2 = Pieces("tab2", 2); e.tab1 = Pieces("tab1", 4);
        });
        // A 5 x 5 grid of cells under GridPlacement, all on LayerCells so the cell mask finds
        // them.
        for (int x = -2; x <= 2; x++)
            for (int y = -2; y <= 2; y++)
                Box("Cell", grid.transform, x, y, 1, 1).layer = LayerCells;

        GameObject panel = Ui("PanelAvailableObjects", canvas.transform, 540, 1500, 1000, 300, typeof(Image));
        Transform content = panel.transform;
        // Nests ScrollView, Viewport, Mask and Content under the panel, each under the one before.
        foreach (string level in new[] { "ScrollView", "Viewport", "Mask", "Content" }) content = Ui(level, content, 0, 0, 0, 0).transform;
        panel.SetActive(false);
        // Makes a button prefab whose PieceScript points at the given piece; the delete button
        // passes null.
        GameObject ItemButton(string name, GameObject piece)
        {
            GameObject b = Prefab(name, typeof(RectTransform), typeof(Button), typeof(Image));
            Add<PieceScript>(b, p => p.piece = piece);
            return b;
        }
        Add<PlacementScript>(new GameObject("PlacementManager"), p =>
        {
            p.panelObjects = panel;
            p.listAvailableObjects = new List<GameObject>
            {
                ItemButton("ButtonItem", Prefab("Obstacle", typeof(SpriteRenderer))),
                ItemButton("ButtonDelete", null),
                ItemButton("ButtonFlag", Prefab("flag", typeof(SpriteRenderer))),
                ItemButton("ButtonHole", Prefab("hole", typeof(SpriteRenderer))),
            };
        });
        new GameObject("EditorScript", typeof(EditorScript));

        // The wall tile placed by the template sits on LayerTiles with a 1 x 1 box collider.
        GameObject finalTile = Prefab("TileWall", typeof(SpriteRenderer));
        finalTile.layer = LayerTiles;
        finalTile.AddComponent<BoxCollider2D>();
        GameObject template = Prefab("Template", typeof(SpriteRenderer));
        TemplateScript ts = template.AddComponent<TemplateScript>();
        // These two fields are non-public, so they are set by reflection. The int mask converts to
        // LayerMask through its implicit operator: 1 << 10 = 1024.
        SetPrivate(ts, "finalObject", finalTile);
        SetPrivate(ts, "allTilesLayer", (LayerMask)(1 << LayerTiles));
        Add<SelectTemplate>(Ui("ButtonTemplate", canvas.transform, 1000, 80, 120, 120, typeof(Button), typeof(Image)), s => s.template = template);
    }

    // ---------------------------------------------------------------- the player's hands

    public static Vector3 ToScreen(Vector3 world) => UnityEngine.Camera.main.WorldToScreenPoint(world);

    /// <summary>A one-finger drag between two screen points: Began, Moved, Ended, a frame each.</summary>
    public static void Drag(Vector2 from, Vector2 to)
    {
        // Each phase is added to Input.touches and then a step runs, so the drag takes three
        // frames. The Moved and Ended touches are both at the end point.
        foreach (var (phase, at) in new[] { (TouchPhase.Began, from), (TouchPhase.Moved, to), (TouchPhase.Ended, to) })
        {
            Input.touches.Add(new Touch { phase = phase, position = at });
            Engine.Step();
        }
    }

    /// <summary>A mouse button pressed over a world point for one frame, then released for one.</summary>
    public static void Click(Vector3 world, int button = 0)
    {
        // The press and the release each get a frame of their own, at the same screen point.
        Input.SetMouse(ToScreen(world), button, true);
        Engine.Step();
        Input.SetMouse(ToScreen(world), button, false);
        Engine.Step();
    }
}
