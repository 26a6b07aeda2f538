// The scenes that Unity would read from scene files, built in code and wired as the inspector would
// wire them. Art is a blank placeholder object.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pipemania;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Train = Pipemania.Train;

/// <summary>
/// Builds each scene's objects in code when SceneManager loads it; each scene builder below is
/// registered in Register, and the helpers make plain objects, prefabs and UI pieces with their
/// components already wired.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Adds the scenes in build order.
    /// </summary>
    public static void Register()
    {
        // Title is added first, so it gets build index 0, the scene that Host.Start loads with
        // LoadScene(0); LevelSelect follows at index 1.
        SceneManager.AddScene("Title", Title);
        SceneManager.AddScene("LevelSelect", LevelSelectScene);
        for (int world = 1; world <= 2; world++)
        {
            // Two worlds of nine levels give 18 route scenes, Level1-1 to Level2-9, at build
            // indices 2 to 19, all built by RouteLevel; world 2, level 3, for example, is named
            // Level2-3.
            for (int level = 1; level <= 9; level++)
            {
                SceneManager.AddScene("Level" + world + "-" + level, RouteLevel);
            }
        }
        // The two board levels come after the route levels, at indices 20 and 21; only Level2 gets
        // the track builder instead of the train scheduler.
        SceneManager.AddScene("Level1", () => BoardLevel(false));
        SceneManager.AddScene("Level2", () => BoardLevel(true));
    }

    /// <summary>
    /// The position is local to parent, set after SetParent with false, so with no parent it is the
    /// world position. Prefab pieces are made through GameObject.CreatePrefab instead of the
    /// constructor.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool prefab = false)
    {
        var go = prefab ? GameObject.CreatePrefab(name) : new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Prefab(string name, Transform parent = null) => Make(name, parent, prefab: true);

    static Text MakeText(string name, Transform parent, string text, bool prefab = false)
    {
        var label = Make(name, parent, prefab: prefab).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The label's Text, an Image and the Button all sit on one object, so Host.Show prints the
    /// label on the button's own line and Host's click command finds the Button under the object's
    /// name.
    /// </summary>
    static Button MakeButton(string name, Transform parent, string label, bool prefab = false)
    {
        var go = MakeText(name, parent, label, prefab).gameObject;
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    static Camera MakeCamera(string name, Vector3 position, float tilt, float size)
    {
        var go = Make(name, null, position.x, position.y, position.z);
        go.transform.rotation = Quaternion.Euler(tilt, 0, 0);
        var camera = go.AddComponent<Camera>();
        camera.orthographicSize = size;
        return camera;
    }

    /// <summary>
    /// The tag marks the camera that Camera.main finds in Unity; BoardLevel's UICamera is made
    /// through MakeCamera without it.
    /// </summary>
    static Camera MainCamera(Vector3 position, float tilt, float size)
    {
        var camera = MakeCamera("MainCamera", position, tilt, size);
        camera.tag = "MainCamera";
        return camera;
    }

    static Transform MakeCanvas(string name = "Canvas") => Make(name).AddComponent<Canvas>().transform;

    /// <summary>
    /// Wires UIController to its windows and buttons: PlayButton inside TitleWindow, and two level
    /// buttons labelled 1 and 2 under LevelButtons.
    /// </summary>
    static void Title()
    {
        MainCamera(new Vector3(0, 0, -10), 0, 5);
        var canvas = MakeCanvas();
        var ui = Make("UIController").AddComponent<UIController>();
        ui.titleWindow = Make("TitleWindow", canvas);
        ui.titleWindow.AddComponent<Animator>();
        ui.playButton = MakeButton("PlayButton", ui.titleWindow.transform, "Play");
        ui.levelSelectWindow = Make("LevelButtons", canvas);
        ui.levelButtons = new[]
        {
            MakeButton("Level1Button", ui.levelSelectWindow.transform, "1").gameObject,
            MakeButton("Level2Button", ui.levelSelectWindow.transform, "2").gameObject
        };
        Make("TitleBackButton").AddComponent<TitleBackButton>();
        var windmill = Make("Windmill", null, 4, 0, 2);
        // Standing upright, so its local z axis is the world's vertical.
        windmill.transform.rotation = Quaternion.Euler(-90, 0, 0);
        windmill.AddComponent<Windmill>().speed = 45;
        // PlayerData and LevelData are persistent singletons: the first copies survive later
        // scenes, and when Title is loaded again these new copies destroy themselves in Awake
        // while the first ones stay.
        Make("PlayerData").AddComponent<PlayerData>();
        Make("LevelData").AddComponent<LevelData>();
    }

    /// <summary>
    /// A text with a copy of itself as its first child.
    /// </summary>
    static Text TextWithCopy(string name, Transform parent)
    {
        var text = MakeText(name, parent, "");
        MakeText(name + "Copy", text.transform, "");
        return text;
    }

    /// <summary>
    /// The main camera starts at x -11, and both the LevelWindow and the half-transparent black
    /// Blende start inactive.
    /// </summary>
    static void LevelSelectScene()
    {
        var camera = MainCamera(new Vector3(-11, 0, -10), 0, 5);
        var canvas = MakeCanvas();
        var blende = Make("Blende", canvas);
        blende.AddComponent<Image>().color = new Color(0, 0, 0, 0.5f);
        blende.SetActive(false);
        var window = Make("LevelWindow", canvas);
        window.AddComponent<Animator>();
        var levelWindow = window.AddComponent<LevelWindow>();
        levelWindow.title = TextWithCopy("Title", window.transform);
        levelWindow.coins = TextWithCopy("Coins", window.transform);
        levelWindow.playButton = MakeButton("PlayButton", window.transform, "Play");
        levelWindow.cancelButton = MakeButton("CancelButton", window.transform, "Cancel");
        levelWindow.unlock = MakeText("Unlock", window.transform, "Play the level before this one").gameObject;
        window.SetActive(false);
        // Each world gets a LevelSelect with nine buttons named Button<world>-<level> and labelled
        // with the level number, so Button2-4 is world 2's fourth level; world 2 has requiredCoins
        // 30, world 1 has 0, and all share the one level window and Blende.
        for (int world = 1; world <= 2; world++)
        {
            var select = Make("World" + world, canvas).AddComponent<LevelSelect>();
            select.world = world;
            select.requiredCoins = world == 1 ? 0 : 30;
            select.levelWindow = levelWindow;
            select.blende = blende;
            select.buttons = Enumerable.Range(1, 9).Select(level => MakeButton("Button" + world + "-" + level, select.transform, level.ToString())).ToArray();
        }
        // Host's swipe command invokes whatever BeginDrag, Drag and EndDrag entries the
        // EventTrigger on Map holds; MapScroll on the same object is handed the main camera.
        var map = Make("Map");
        map.AddComponent<EventTrigger>();
        map.AddComponent<MapScroll>().camera = camera.gameObject;
    }

    static BoardEdge Edge(int x1, int y1, int x2, int y2) => new BoardEdge { p1 = new Point2D(x1, y1), p2 = new Point2D(x2, y2) };

    /// <summary>
    /// A train prefab on the train layer, with a BoxCollider and a SimpleTrain at speed 3; it gets
    /// two cars when car prefabs are given and none otherwise, so in RouteLevel Train has 2 cars
    /// and Car has 0.
    /// </summary>
    static GameObject Vehicle(string name, params GameObject[] cars)
    {
        var go = Prefab(name);
        go.layer = LayerMask.NameToLayer("train");
        go.AddComponent<BoxCollider>();
        var train = go.AddComponent<SimpleTrain>();
        train.speed = 3;
        train.carPrefabs = cars;
        train.numberOfCars = cars.Length > 0 ? 2 : 0;
        return go;
    }

    /// <summary>
    /// The three buttons are made as prefab pieces too, children of the SummaryWindow prefab.
    /// </summary>
    static GameObject SummaryWindowPrefab()
    {
        var window = Prefab("SummaryWindow");
        var summary = window.AddComponent<SummaryWindow>();
        summary.nextButton = MakeButton("NextButton", window.transform, "Next", true);
        summary.restartButton = MakeButton("RestartButton", window.transform, "Restart", true);
        summary.levelSelectButton = MakeButton("LevelSelectButton", window.transform, "Level select", true);
        return window;
    }

    /// <summary>
    /// The 5x5 board scaled 10 at the origin, seen from above; tile (x,y) has its centre at
    /// (2x+1, 0, 2y+1).
    /// </summary>
    static void RouteLevel()
    {
        // The camera stands 20 above (5, 5), the middle of the board, and looks straight down; the
        // scale of 10 on x and z spans five tiles of 2 units each, tile (4,4) having its centre at
        // (9, 0, 9).
        MainCamera(new Vector3(5, 20, 5), 90, 7);
        var board = Make("BoardMesh");
        board.tag = "board_mesh";
        board.transform.localScale = new Vector3(10, 1, 10);
        board.AddComponent<BoardMesh>();

        var sensor = Prefab("TileSensor");
        sensor.layer = LayerMask.NameToLayer("tile_sensor");
        // Turned 90 degrees about x, the sensor's thin z side of 0.1 becomes vertical, so its 1x1
        // face lies flat on the board.
        sensor.transform.rotation = Quaternion.Euler(90, 0, 0);
        sensor.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.1f);
        var grid = Make("Grid").AddComponent<Grid>();
        grid.tileSensorPrefab = sensor;
        var edges = Make("Edges").AddComponent<Edges>();
        // The edges join tile (1,3) to (2,3) and (3,1) to (3,2); with centres at 2x+1, the
        // stations at (3, 7) and (7, 3) stand on tiles (1,3) and (3,1), where these edges start.
        edges.edges = new List<BoardEdge> { Edge(1, 3, 2, 3), Edge(3, 1, 3, 2) };
        Make("TrainStation1", null, 3, 0.5f, 7).AddComponent<TrainStation>();
        Make("TrainStation2", null, 7, 0.5f, 3).AddComponent<TrainStation>();
        // Coins sit 0.1 above the centres of tiles (2,2), (1,1), (3,3) and (4,4); tile (2,2), for
        // example, gives (5, 0.1, 5). Each has the coin tag and a trigger collider.
        foreach (var (x, y) in new[] { (2, 2), (1, 1), (3, 3), (4, 4) })
        {
            var coin = Make("Coin", null, 2 * x + 1, 0.1f, 2 * y + 1);
            coin.tag = "coin";
            coin.AddComponent<BoxCollider>().isTrigger = true;
            coin.AddComponent<Coin>();
        }

        var canvas = MakeCanvas();
        // RewindButton starts hidden; InputController holds it through rewindButton.
        var rewind = MakeButton("RewindButton", canvas, ">>");
        rewind.gameObject.SetActive(false);
        var hand = Make("TutorialHand", canvas);
        hand.AddComponent<Image>();

        // LineDrawer sits on the InputController's own object. The Train prefab is the one from
        // Vehicle, with a Rigidbody added after it.
        var go = Make("InputController");
        var input = go.AddComponent<InputController>();
        input.lineDrawer = go.AddComponent<LineDrawer>();
        input.lineDrawer.color = new Color32(255, 255, 255, 255);
        input.edges = edges;
        input.grid = grid;
        input.rewindButton = rewind;
        input.tutorialHand = hand;
        var straight = Prefab("StraightRail");
        straight.AddComponent<Rails>().beamPrefab = Prefab("Beam");
        straight.AddComponent<RailEffect>();
        input.straightRailPrefab = straight;
        input.curveRailPrefab = Prefab("CurveRail");
        input.curveRailPrefab.AddComponent<RailEffect>();
        input.dustPrefab = Prefab("Dust");
        input.train = Vehicle("Train", Vehicle("Car"));
        input.train.AddComponent<Rigidbody>();
        input.summaryWindow = SummaryWindowPrefab();
    }

    /// <summary>
    /// The rails array must hold at least three objects, in the order RailStop, CurveRail,
    /// StraightRail, as BoardLevel's rails array does.
    /// </summary>
    static Track AddTrack(GameObject go, params GameObject[] rails)
    {
        var track = go.AddComponent<Track>();
        track.railStop = rails[0];
        track.curveRail = rails[1];
        track.straightRail = rails[2];
        return track;
    }

    /// <summary>
    /// Puts the object on the named layer with a flat 1 x 0.2 x 1 collider, one tile in size.
    /// </summary>
    static GameObject TileObject(GameObject go, string layer)
    {
        go.layer = LayerMask.NameToLayer(layer);
        go.AddComponent<BoxCollider>().size = new Vector3(1, 0.2f, 1);
        return go;
    }

    /// <summary>
    /// The bar's TimeProgress shrinks its Bar child's x scale from 1 towards 0 over time seconds;
    /// with time 3, after 1.5 s the scale is 0.5.
    /// </summary>
    static GameObject ProgressBar(float time)
    {
        var bar = Prefab("ProgressBar");
        var progress = bar.AddComponent<TimeProgress>();
        progress.time = time;
        progress.bar = Prefab("Bar", bar.transform).transform;
        progress.bar.gameObject.AddComponent<Image>();
        return bar;
    }

    /// <summary>
    /// With no car given, the train lists itself as its own prefab: Car's list holds Car, and
    /// Train, made with toSpawn 2, holds Car.
    /// </summary>
    static Train PipeTrain(string name, int toSpawn, Train car)
    {
        var train = Prefab(name).AddComponent<Train>();
        train.speed = 1.5f;
        train.toSpawn = toSpawn;
        train.trainPrefabs = new List<Train> { car ?? train };
        return train;
    }

    /// <summary>
    /// The 6x6 board of tiles one unit apart, its starting track along row 2 from column 0 to 3;
    /// the preview slots lie at x 100 to 102, z -1, seen by the second camera.
    /// </summary>
    static void BoardLevel(bool builder)
    {
        // The UI camera stands 100 units to the right of the main one, over the preview slots at x
        // 100 to 102, far outside the main camera's view of size 3.5.
        MainCamera(new Vector3(2.5f, 10, 2), 90, 3.5f);
        MakeCamera("UICamera", new Vector3(102.5f, 10, 2), 90, 3.5f);
        var canvas = MakeCanvas();
        var worldCanvas = MakeCanvas("WorldCanvas").GetComponent<Canvas>();
        var variables = Make("GlobalLevelVariables").AddComponent<GlobalLevelVariables>();
        var rails = new[] { Prefab("RailStop"), Prefab("CurveRail"), Prefab("StraightRail") };

        var tilePrefab = TileObject(Prefab("Tile"), "block");
        AddTrack(tilePrefab, rails);
        var board = Make("Board").AddComponent<Board>();
        board.tag = "board";
        board.width = 6;
        board.height = 6;
        board.tileScale = 1;
        board.tilePrefab = tilePrefab;
        // Tiles are added column by column, so board.tiles holds tile (c, r) at index 6c + r;
        // Tile2-3, for example, is at index 15 with local position (2, 0, 3).
        for (int c = 0; c < board.width; c++)
        {
            for (int r = 0; r < board.height; r++)
            {
                var tile = Object.Instantiate(tilePrefab, board.transform);
                tile.name = "Tile" + c + "-" + r;
                tile.transform.localPosition = new Vector3(c, 0, r) * board.tileScale;
                tile.GetComponent<Track>().column = c;
                tile.GetComponent<Track>().row = r;
                board.tiles.Add(tile);
            }
        }
        // Four editor tracks on tiles (0,2) to (3,2) lay out the starting track along row 2; they
        // exist before board.MakePortals runs.
        for (int c = 0; c <= 3; c++)
        {
            Make("EditorTrack", null, c, 0, 2).tag = "editor_track";
        }
        board.MakePortals();
        Make("NegativeTrack", null, 3, 0, 2).tag = "negative_track";
        Make("Obstacle", null, 4, 0, 4).AddComponent<Obstacle>();
        var bridge = Make("Bridge", null, 2, 0, 4);
        // The bridge's Track gets portals up and down added to its list.
        AddTrack(bridge, rails).portals.AddRange(new[] { Vector2.up, Vector2.down });
        bridge.AddComponent<Bridge>();

        var previews = new List<Track>();
        for (int k = 0; k < 3; k++)
        {
            var slot = TileObject(Make("Preview" + k, null, 100 + k, 0, -1), "UI");
            previews.Add(AddTrack(slot, rails));
            slot.AddComponent<GUITile>();
        }
        var randomizer = Make("TileRandomizer").AddComponent<TileRandomizer>();
        // trackPresentations is private, so it is set by reflection; if that field is renamed,
        // GetField returns null and this line throws NullReferenceException.
        typeof(TileRandomizer).GetField("trackPresentations", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(randomizer, previews);
        randomizer.variables = variables;
        var queue = Make("TileQueue").AddComponent<TileQueue>();
        // TileQueue gets the same three preview objects whose Tracks the randomizer holds.
        queue.trackThumbnails = previews.Select(p => p.gameObject).ToList();
        queue.variables = variables;
        var selector = Make("TileSelector").AddComponent<TileSelector>();
        selector.prefab = Prefab("Cursor");
        selector.randomizer = randomizer;
        selector.dustPrefab = Prefab("Dust");

        var clock = Make("GUIClock", canvas).AddComponent<GUIClock>();
        var slots = Make("ProgressBarSlot", canvas).AddComponent<ProgressBarSlot>();
        slots.progressBarPrefab = ProgressBar(3);
        slots.yOffset = 30;
        slots.clock = clock;
        var loader = Make("LevelLoader").AddComponent<LevelLoader>();
        // The listener captures loader, so a click on Menu asks that LevelLoader to load Title.
        MakeButton("MenuButton", canvas, "Menu").onClick.AddListener(() => loader.LoadScene("Title"));

        // Either branch places its component at (0, 0, 2), the first tile of the starting track.
        if (builder)
        {
            var trackBuilder = Make("TrackBuilder", null, 0, 0, 2).AddComponent<TrackBuilder>();
            trackBuilder.board = board;
            trackBuilder.speed = 2;
            trackBuilder.requiresTrack = false;
            trackBuilder.variables = variables;
            trackBuilder.worldCanvas = worldCanvas;
            trackBuilder.buttonPrefab = MakeButton("BuilderButton", null, "Go", true).gameObject;
        }
        else
        {
            var scheduler = Make("TrainScheduler", null, 0, 0, 2).AddComponent<TrainScheduler>();
            scheduler.trainPrefab = PipeTrain("Train", 2, PipeTrain("Car", 0, null));
            scheduler.worldCanvas = worldCanvas;
            scheduler.progressBarPrefab = ProgressBar(0);
            scheduler.timeToTrain = 8;
            scheduler.moveDirection = Direction.RIGHT;
        }
    }
}
