/*
 * Assembles each scene in code: start registers empty audio clips under their sound names,
 * installs build as Engine.sceneLoader and asks Application.LoadLevel for the first scene. build
 * makes a root holding a sound object, fills in the Home or the game screen under it, and hands
 * the finished tree to Engine.add last, so Awake runs only once every field is set. Piece shapes
 * come from the pieces XML through matrix and piece; tray pieces get a BoxCollider2D and the
 * board's shadow gets none, which drag in Program relies on.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using BaPK;

/// <summary>
/// Builds the engine's two scenes, "Home" and "GameScreen", as their scene files would: the
/// objects, their components and every public field the scripts read, with blank placeholder
/// sprites and clips. The board spans x -3.06..3.06 and y 3.7..-2.42; the tray lies below it.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Reads the XML file next to the executable on every access; File.ReadAllText throws if it is
    /// missing.
    /// </summary>
    public static TextAsset pieces => new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "BlockBlast.xml")));

    public static void start(string scene)
    {
        // Keys must match the names given to SoundManager.PlaySound; a name missing here leaves
        // Resources.Load with nothing, and that sound is skipped.
        foreach (string clip in new[] { "put1", "put2", "erase", "appear", "newbest", "over", "btn" })
        {
            Engine.resources[clip] = new AudioClip { name = clip };
        }
        // Set before LoadLevel, which calls it to build the scene.
        Engine.sceneLoader = build;
        Application.LoadLevel(scene);
    }

    private static void build(string scene)
    {
        GameObject root = new GameObject(scene);
        GameObject sound = child("sound", root.transform);
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundManager>();
        if (scene == "Home")
        {
            home(root.transform);
        }
        else
        {
            gameScreen(root.transform);
        }
        Engine.add(root);
    }

    private static void home(Transform root)
    {
        Home home = child("home", root).AddComponent<Home>();
        home.bgMusic = home.gameObject.AddComponent<AudioSource>();

        HomeFix intro = child("intro", root).AddComponent<HomeFix>();
        intro.transform.position = new Vector3(0, 8);
        intro.gameObject.AddComponent<Animator>().enabled = false;
        intro.posDick = child("posDick", root).transform;
        intro.posDick.position = new Vector3(0, 2);

        // The name 'mute' is what Program finds for its screen and for 'press mute'; the
        // BoxCollider2D lets Engine.pointer deliver presses to it.
        CodeMusic mute = child("mute", root).AddComponent<CodeMusic>();
        mute.imgOn = new Sprite { name = "sound on" };
        mute.imgOff = new Sprite { name = "sound off" };
        mute.gameObject.AddComponent<SpriteRenderer>();
        mute.gameObject.AddComponent<BoxCollider2D>();
    }

    private static void gameScreen(Transform root)
    {
        BlockLayer layer = child("layer", root).AddComponent<BlockLayer>();
        layer.bgMusic = layer.gameObject.AddComponent<AudioSource>();
        layer.blockSprites = new[] { "red", "green", "blue" }.Select(name => new Sprite { name = name }).ToArray();

        // The shadow is the full block, parented to root so Engine.add takes it in, hidden, and
        // without a collider.
        layer.shadow = piece(matrix("11111,11111,11111,11111"));
        layer.shadow.transform.parent = root;
        layer.shadow.gameObject.SetActive(false);

        layer.act = child("act", root).AddComponent<Actor>();
        layer.act.transform.position = new Vector3(7, 0);

        // The prefab has no parent, so Engine.add leaves it out of the scene; it is also stored
        // under 'Cell' for Resources.Load.
        layer.cellPrefab = new GameObject("cell");
        layer.cellPrefab.AddComponent<SpriteRenderer>();
        layer.cellPrefab.AddComponent<Cell>();
        Engine.resources["Cell"] = layer.cellPrefab;

        // One tray prefab per child element of the XML root, in document order, built from its
        // Value attribute.
        layer.blockPrefabs = XElement.Parse(pieces.text).Elements().Select(e => trayPiece(matrix(e.Attribute("Value").Value))).ToArray();

        layer.scoreLabel = label("score", root);
        layer.bestLabel = label("best", root);
        layer.settingButton = button("settings", root);

        layer.gameOver = panel<GameOver>("game over", root);
        layer.gameOver.scoreLabel = label("over score", layer.gameOver.transform);
        layer.gameOver.bestLabel = label("over best", layer.gameOver.transform);
        // These names are what 'press' takes, and their order is the index the panel's Start
        // assigns to each button.
        layer.gameOver.pkButtons = buttons(layer.gameOver, "over.replay", "over.scores", "over.home", "over.3", "over.page", "over.5");

        layer.settingLayer = panel<SettingLayer>("settings panel", root);
        layer.settingLayer.pkButtons = buttons(layer.settingLayer, "setting.play", "setting.audio", "setting.scores");

        layer.leaderBoard = panel<LeaderBoard>("leaderboard", root);
        layer.leaderBoard.hiScore = child("row", layer.leaderBoard.transform).AddComponent<HiScore>();
        layer.leaderBoard.hiScore.sttLabel = label("rank", layer.leaderBoard.hiScore.transform);
        layer.leaderBoard.hiScore.nameLabel = label("name", layer.leaderBoard.hiScore.transform);
        layer.leaderBoard.hiScore.scoreLabel = label("best score", layer.leaderBoard.hiScore.transform);
        layer.leaderBoard.pkButtons = buttons(layer.leaderBoard, "board.rename", "board.close");

        layer.bInputField = panel<BInputField>("name field", root);
        layer.bInputField.textLabel = label("typed", layer.bInputField.transform);
        layer.bInputField.pkButtons = buttons(layer.bInputField, "name.ok", "name.cancel");
    }

    /// <summary>
    /// Rows of five 0/1 digits, comma-separated, as in the pieces XML.
    /// </summary>
    public static int[,] matrix(string rows)
    {
        // Rows past the last value stay 0; each value needs at least Block.cols characters, and
        // each character becomes its digit, so '10100' gives 1, 0, 1, 0, 0.
        int[,] matrix = new int[Block.rows, Block.cols];
        string[] values = rows.Split(',');
        for (int i = 0; i < values.Length; i++)
        {
            for (int j = 0; j < Block.cols; j++)
            {
                matrix[i, j] = values[i][j] - '0';
            }
        }
        return matrix;
    }

    /// <summary>
    /// The base piece: 4x5 child cells 0.68 apart in row-major order, shaped by Block.Init.
    /// </summary>
    public static Block piece(int[,] matrix)
    {
        Block block = new GameObject("piece").AddComponent<Block>();
        for (int i = 0; i < Block.rows; i++)
        {
            for (int j = 0; j < Block.cols; j++)
            {
                // Child index is i * Block.cols + j, so the cell at row 1, column 2 sits at (1.36,
                // -0.68).
                child("cell", block.transform).AddComponent<SpriteRenderer>().transform.localPosition = new Vector3(j * 0.68f, -i * 0.68f);
            }
        }
        block.Init(matrix);
        return block;
    }

    /// <summary>
    /// A piece prefab for the tray: half scale, at the tray's height, with a collider whose offset
    /// is the centre of its shown cells.
    /// </summary>
    private static GameObject trayPiece(int[,] matrix)
    {
        Block block = piece(matrix);
        // Only cells still active after Init count, since inactive children are left out, and
        // Skip(1) drops the piece itself.
        Vector3[] shown = block.gameObject.GetComponentsInChildren<Transform>(false).Skip(1).Select(t => t.localPosition).ToArray();
        // The offset is the middle of the shown cells' bounding box: cells spanning x 0..1.36 and
        // y 0..-0.68 give (0.68, -0.34).
        block.gameObject.AddComponent<BoxCollider2D>().offset =
            new Vector2((shown.Min(p => p.x) + shown.Max(p => p.x)) / 2, (shown.Min(p => p.y) + shown.Max(p => p.y)) / 2);
        block.transform.localScale = new Vector3(.5f, .5f, 1f);
        block.transform.position = new Vector3(0, -4.6f);
        return block.gameObject;
    }

    private static GameObject child(string name, Transform parent)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent;
        return child;
    }

    private static LabelGui label(string name, Transform parent)
    {
        GameObject label = child(name, parent);
        label.AddComponent<TextMesh>();
        return label.AddComponent<LabelGui>();
    }

    private static PKButton button(string name, Transform parent)
    {
        GameObject button = child(name, parent);
        button.AddComponent<BoxCollider2D>();
        return button.AddComponent<PKButton>();
    }

    private static PKButton[] buttons(Component panel, params string[] names)
    {
        // Created as the panel's children, so they hide and show with it.
        return names.Select(name => button(name, panel.transform)).ToArray();
    }

    /// <summary>
    /// A panel: hidden until the game shows it.
    /// </summary>
    private static T panel<T>(string name, Transform parent) where T : Component, new()
    {
        GameObject panel = child(name, parent);
        panel.SetActive(false);
        return panel.AddComponent<T>();
    }
}
