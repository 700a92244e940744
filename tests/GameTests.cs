using System;
using System.IO;
using System.Linq;
using UnityEngine;
using BaPK;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds its scene with the example's Scenes and plays through the example's commands.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so these resets run before every test. They undo
    /// audio switched off, the pause flag and a URL opened by an earlier test in the same static
    /// world.
    /// </summary>
    public GameTests()
    {
        SettingLayer.isAudio = true;
        AudioListener.pause = false;
        Engine.openedURL = null;
    }

    private static void scene(string name)
    {
        Scenes.start(name);
        Program.run("wait 0");
    }

    /// <summary>A game whose tray pieces come only from the given shapes of the pieces XML.</summary>
    private static BlockLayer game(params int[] shapes)
    {
        Scenes.start("GameScreen");
        BlockLayer layer = Object.FindObjectOfType<BlockLayer>();
        if (shapes.Length > 0)
            layer.blockPrefabs = shapes.Select(k => layer.blockPrefabs[k]).ToArray();
        Program.run("wait 0");
        return layer;
    }

    private static void fill(BlockLayer layer, Func<int, int, bool> where)
    {
        // Every cell is written, so cells that where rejects are cleared as well. where receives
        // the row i and then the column j, matching cells[i, j].
        for (int i = 0; i < 10; i++)
            for (int j = 0; j < 10; j++)
                layer.cells[i, j].gameObject.SetActive(where(i, j));
    }

    /// <summary>
    /// Pieces of five in a row on a checkerboard with row 0, columns 0-4 free (and row 2,
    /// columns 0-4, with a spare); the first piece goes into row 0.
    /// </summary>
    private static BlockLayer endGame(bool spare = false)
    {
        BlockLayer layer = game(8);
        // Cell (i, j) is filled when i + j is even, which leaves no five free cells in a row
        // except row 0, columns 0-4, and, with spare, row 2, columns 0-5. Column 5 is free there
        // because 2 + 5 is odd.
        fill(layer, (i, j) => (i + j) % 2 == 0 && !(j < 5 && (i == 0 || spare && i == 2)));
        // Shape 8 is five in a row, so the piece covers row 0, columns 0-4 and scores 5. Columns
        // 5, 7 and 9 of that row stay empty, so no line clears.
        Program.run("drag 0 0 0");
        return layer;
    }

    private static int filled(BlockLayer layer) => layer.cells.Cast<Cell>().Count(c => c.gameObject.activeSelf);
    private static string text(LabelGui label) => label.GetComponent<TextMesh>().text;
    /// <summary>
    /// Only Blocks that carry a Collider2D are counted as tray pieces.
    /// </summary>
    private static Block[] tray() => Object.FindObjectsOfType<Block>().Where(b => b.GetComponent<Collider2D>() != null).ToArray();
    /// <summary>
    /// Cells with an Actor attached are the ones these tests count as clearing.
    /// </summary>
    private static Cell[] eating() => Object.FindObjectsOfType<Cell>().Where(c => c.GetComponent<Actor>() != null).ToArray();

    [Fact]
    public void StartGame_EmptyBoardThreeHalfScalePiecesScoreZeroAndSavedBest()
    {
        PlayerPrefs.SetInt("BEST", 7);
        BlockLayer layer = game();
        Assert.Equal(0, filled(layer));
        Assert.Equal(new[] { 0, 1, 2 }, tray().Select(b => b.blockIndex).OrderBy(i => i));
        Assert.All(tray(), b => Assert.Equal(0.5f, b.transform.localScale.x));
        Assert.Equal("0", text(layer.scoreLabel));
        Assert.Equal("7", text(layer.bestLabel));
    }

    [Fact]
    public void DragPiece_ShadowShowsAndTheDropPlacesItsCellsForAPointEach()
    {
        BlockLayer layer = game(1);
        // Shape 1 covers two cells in a column: dropped at row 4, column 5, it fills (4, 5) and
        // (5, 5) for a score of 2.
        Assert.Contains("shadow showed", Program.command("drag 0 4 5"));
        Assert.True(layer.cells[4, 5].gameObject.activeSelf && layer.cells[5, 5].gameObject.activeSelf);
        Assert.Equal(2, filled(layer));
        Assert.Equal("2", text(layer.scoreLabel));
        Assert.DoesNotContain(tray(), b => b.blockIndex == 0);
    }

    [Theory]
    [InlineData(3, 5)]
    [InlineData(12, 0)]
    public void DropOnAFilledSlotOrOffTheBoard_ReturnsThePieceToItsTraySpot(int row, int column)
    {
        BlockLayer layer = game(1);
        Program.run("drag 0 4 5");
        Block piece = tray().Single(b => b.blockIndex == 1);
        // The position is compared as its two-decimal text, so float noise below 0.005 cannot fail
        // the check.
        string spot = piece.transform.position.ToString();
        Assert.Contains("stayed hidden", Program.command($"drag 1 {row} {column}"));
        Assert.Equal(spot, piece.transform.position.ToString());
        Assert.Equal(0.5f, piece.transform.localScale.x);
        Assert.Equal(2, filled(layer));
        Assert.Equal("2", text(layer.scoreLabel));
    }

    [Theory]
    [InlineData(true, 20, "42")]
    [InlineData(false, 19, "41")]
    public void FullLinesClear_BonusBySquareOfLines_EachCellSpinsShrinksAndGoes(bool twoRows, int cleared, string score)
    {
        BlockLayer layer = game(twoRows ? 1 : 0);
        // Both cases complete two lines. Two rows: 18 cells plus a two-cell piece at column 0
        // clear 20 cells and score 2 + 40 = 42. Row 0 and column 0: the single cell at (0, 0)
        // completes both, and sharing that cell they clear 19 cells and score 1 + 40 = 41.
        fill(layer, (i, j) => twoRows ? i < 2 && j > 0 : (i == 0) != (j == 0));
        Program.command("drag 0 0 0");
        Assert.Equal(0, filled(layer));
        Assert.Equal(score, text(layer.scoreLabel));
        Assert.Equal(cleared, eating().Length);
        // 12 frames of 0.05 s are 0.6 s. By then each clearing cell has spun to 360 degrees but is
        // still shrinking and present, until the next wait 0.
        for (int i = 0; i < 12; i++)
            Engine.frame(0.05f);
        Assert.All(eating(), c => Assert.True(c.transform.eulerAngles.z == 360 && c.transform.localScale.x < 1));
        Program.run("wait 0");
        Assert.Empty(eating());
    }

    [Fact]
    public void AfterAllThreeArePlaced_ANewThreeCome()
    {
        BlockLayer layer = game(0);
        Program.command("drag 0 0 0");
        Program.command("drag 1 0 2");
        // Shape 0 is a single cell, so after two drops exactly one piece is left in the tray.
        Assert.Single(tray());
        Program.command("drag 2 0 4");
        Assert.Equal(new[] { 0, 1, 2 }, tray().Select(b => b.blockIndex).OrderBy(i => i));
        Assert.Equal(3, filled(layer));
    }

    [Theory]
    [InlineData(3, false, true, 5)]
    [InlineData(9, false, true, 9)]
    [InlineData(3, true, false, 3)]
    public void GameEndsOnlyWhenNoPieceFits_BestSavedOnlyWhenBeaten(int best, bool spare, bool over, int bestAfter)
    {
        PlayerPrefs.SetInt("BEST", best);
        StringWriter log = new StringWriter();
        Console.SetError(log);
        BlockLayer layer = endGame(spare);
        Assert.Equal(over, layer.gameOver.gameObject.activeSelf);
        // With no spare, the score of 5 beats a best of 3 and is saved, but not a best of 9. With
        // a spare the game goes on and the best stays 3.
        Assert.Equal(bestAfter, PlayerPrefs.GetInt("BEST"));
        Assert.Equal(over ? 0 : 2, tray().Length);
        Assert.Equal(over ? 10 : 0, Object.FindObjectsOfType<Actor>().Count(a => a.GetComponent<SpriteRenderer>() != null));
        Assert.Equal(over, log.ToString().Contains("ad service"));
        if (over)
        {
            Assert.Equal("5", text(layer.gameOver.scoreLabel));
            Assert.Equal(bestAfter.ToString(), text(layer.gameOver.bestLabel));
        }
    }

    [Theory]
    [InlineData("over.replay", "GameScreen", false, false, null)]
    [InlineData("over.scores", "GameScreen", true, true, null)]
    [InlineData("over.home", "Home", false, false, null)]
    [InlineData("over.page", "GameScreen", true, false, "https://www.facebook.com/ExamplePage/?fref=ts")]
    public void GameOverButtons(string button, string scene, bool panelStays, bool leaderBoard, string url)
    {
        endGame();
        // Each press must print nothing; its effect is read from the scene, the remaining panels
        // and the opened URL.
        Assert.Equal("", Program.command("press " + button));
        Assert.Equal(scene, Engine.scene);
        Assert.Equal(panelStays, Object.FindObjectOfType<GameOver>() != null);
        Assert.Equal(leaderBoard, Object.FindObjectOfType<LeaderBoard>() != null);
        Assert.Equal(url, Engine.openedURL);
    }

    [Fact]
    public void Settings_PlayClosesAudioSwitchesMusicScoresOpensLeaderBoard()
    {
        BlockLayer layer = game();
        Program.run("press settings");
        Assert.True(layer.settingLayer.gameObject.activeSelf);
        Program.run("press setting.audio");
        Assert.False(SettingLayer.isAudio || layer.bgMusic.isPlaying);
        Program.run("press setting.audio");
        Assert.True(SettingLayer.isAudio && layer.bgMusic.isPlaying);
        Program.run("press setting.scores");
        Assert.True(layer.leaderBoard.gameObject.activeSelf);
        Program.run("press setting.play");
        Assert.False(layer.settingLayer.gameObject.activeSelf);
    }

    [Theory]
    [InlineData("Home")]
    [InlineData("GameScreen")]
    public void AudioOff_KeepsTheMusicPaused(string name)
    {
        SettingLayer.isAudio = false;
        scene(name);
        Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying);
    }

    [Fact]
    public void LeaderBoard_ShowsNameAndBest_RenameSavesTheTypedName()
    {
        PlayerPrefs.SetString("Name", "Ann");
        PlayerPrefs.SetInt("BEST", 12);
        BlockLayer layer = game();
        Program.run("press settings");
        Program.run("press setting.scores");
        HiScore row = layer.leaderBoard.hiScore;
        Assert.Equal(new[] { "1", "Ann", "12" }, new[] { row.sttLabel, row.nameLabel, row.scoreLabel }.Select(text));
        Program.run("press board.rename");
        Program.run("type Bob");
        Program.run("press name.ok");
        Assert.Equal("Bob", PlayerPrefs.GetString("Name"));
        Assert.Equal("Bob", text(row.nameLabel));
        Assert.False(layer.bInputField.gameObject.activeSelf);
        Program.run("press board.close");
        Assert.False(layer.leaderBoard.gameObject.activeSelf);
    }

    [Fact]
    public void Home_PlaysMusic_ShareAndRateOpenTheirLinks_PlayStartsAGame()
    {
        scene("Home");
        Assert.True(Object.FindObjectOfType<Home>().bgMusic.isPlaying);
        Program.command("share");
        Assert.Equal("", Engine.openedURL);
        // Reset to null so that the rate check cannot pass on the value left by share.
        Engine.openedURL = null;
        Program.command("rate");
        Assert.Equal("", Engine.openedURL);
        Program.command("play");
        Assert.Equal("GameScreen", Engine.scene);
        Assert.NotNull(Object.FindObjectOfType<BlockLayer>());
    }

    [Fact]
    public void HomeIntro_BouncesToPosDickInHalfASecond_ThenTheAnimatorRuns()
    {
        Scenes.start("Home");
        HomeFix intro = Object.FindObjectOfType<HomeFix>();
        // Six frames are 0.3 s, short of the half-second bounce, so the animator must still be off
        // and the height not yet 2. Ten more frames bring the total to 0.8 s.
        for (int i = 0; i < 6; i++)
            Engine.frame(0.05f);
        Assert.False(intro.GetComponent<Animator>().enabled);
        // The last argument is a precision of 3 decimal places, not a tolerance.
        Assert.NotEqual(2f, intro.transform.position.y, 3);
        for (int i = 0; i < 10; i++)
            Engine.frame(0.05f);
        Assert.True(intro.GetComponent<Animator>().enabled);
        Assert.Equal(2f, intro.transform.position.y, 3);
    }

    [Fact]
    public void MuteIcon_SwapsTheIconAndPausesAllSound()
    {
        scene("Home");
        SpriteRenderer icon = GameObject.Find("mute").GetComponent<SpriteRenderer>();
        Program.run("press mute");
        Assert.True(icon.sprite.name == "sound off" && AudioListener.pause);
        Program.run("press mute");
        Assert.True(icon.sprite.name == "sound on" && !AudioListener.pause);
    }

    [Fact]
    public void PieceBuilder_BuildsThePieceOfItsType_ThenRandomOnesOfTheParsedPieces()
    {
        scene("Home");
        // AddComponent sends no Awake to an object that is not yet in the scene, so these fields
        // are in place before Engine.add brings it in.
        BlockBlastCreater creater = new GameObject("creater").AddComponent<BlockBlastCreater>();
        creater.blockBlast = Scenes.pieces;
        creater.blockPrefab = Scenes.piece(new int[Block.rows, Block.cols]).gameObject;
        creater.blockSprites = new[] { new Sprite() };
        Engine.add(creater.gameObject);
        // Type 8 is the five-in-a-row shape, which is why the built piece's matrix equals "11111".
        creater.type = 8;
        creater.Build();
        Assert.Equal(Scenes.matrix("11111"), Assert.Single(Object.FindObjectsOfType<Block>()).getMatrix());
        // A second Block appears beside the built one, drawn at random from the parsed pieces.
        creater.CreateBlockRandom(null);
        Assert.Equal(2, Object.FindObjectsOfType<Block>().Length);
    }
}
