/*
 * Runs the game from a console: Main loads Home through Scenes.start, then passes each input line
 * to run until input ends or a line reads 'quit'. run hands the line to command, advances time in
 * fixed 0.05 s frames through Engine.frame, and appends the text view that screen builds from
 * whatever Home and BlockLayer objects the current scene holds. Commands reach the game the way
 * the engine would deliver them: pointer messages go through Engine.pointer and keys through
 * Input.inputString, while play, share and rate call the Home script directly.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using BaPK;
using Object = UnityEngine.Object;

/// <summary>
/// The start: does the engine's part around the game. It loads the scenes that Scenes builds,
/// runs frames, turns lines of input into pointer and keyboard input, and prints the screen.
/// </summary>
public static class Program
{
    public const string help = "commands: press NAME (mute, settings, a panel's button) | drag PIECE ROW COLUMN | type TEXT"
        + " | play | share | rate (Home) | wait SECONDS | quit";

    public static void Main()
    {
        Scenes.start("Home");
        // 'wait 0' itself runs no frames, but run still lets 2.5 s pass, so the new scene's Start
        // and first Updates run before the first screen is printed.
        Console.WriteLine(run("wait 0"));
        Console.WriteLine(help);
        for (string line = Console.ReadLine(); line != null && line.Trim() != "quit"; line = Console.ReadLine())
        {
            Console.WriteLine(run(line));
        }
    }

    /// <summary>
    /// Carries out one command, lets 2.5 s pass so that actions and coroutines finish, and returns
    /// what the screen shows.
    /// </summary>
    public static string run(string line)
    {
        string said = command(line);
        passTime(2.5f);
        return said + screen();
    }

    /// <summary>
    /// Carries out one command at once; returns a message for the player, empty when all went well.
    /// </summary>
    public static string command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "press" when words.Length == 2:
                return press(words[1]);
            case "drag" when words.Length == 4 && int.TryParse(words[1], out int piece)
                && int.TryParse(words[2], out int row) && int.TryParse(words[3], out int column):
                return drag(piece, row, column);
            case "type" when words.Length > 1:
                if (Object.FindObjectOfType<BInputField>() == null)
                    return "the name field is not open\n";
                // Trim and Substring(5) remove 'type' plus one space, so 'type ab cd' yields 'ab
                // cd' with its inner space kept; extra spaces after the verb stay in the text.
                Input.inputString = line.Trim().Substring(5);
                // Exactly one frame sees the text: Engine.frame empties Input.inputString at its
                // end, so BInputField.Update adds it once and the frames run afterwards see
                // nothing.
                Engine.frame(0.05f);
                return "";
            case "play":
            case "share":
            case "rate":
                Home home = Object.FindObjectOfType<Home>();
                if (home == null)
                    return "that button is on the Home screen\n";
                if (words[0] == "play")
                    home.OnClickPlay();
                else if (words[0] == "share")
                    home.Share();
                else
                    home.Rate();
                return "";
            case "wait" when words.Length == 2 && float.TryParse(words[1], out float seconds):
                passTime(seconds);
                return "";
            default:
                return "unknown command; " + help + "\n";
        }
    }

    private static void passTime(float seconds)
    {
        // Frames are a fixed 0.05 s and the float sum makes the count approximate, about 50 frames
        // for 2.5 s; a zero or negative time runs none.
        for (float passed = 0; passed < seconds; passed += 0.05f)
        {
            Engine.frame(0.05f);
        }
    }

    private static string press(string name)
    {
        GameObject target = GameObject.Find(name);
        Vector3 at = target == null ? Vector3.zero : target.transform.position;
        if (!Engine.pointer(target, "OnMouseDown", at))
            return "nothing to press called " + name + "\n";
        Engine.pointer(target, "OnMouseUp", at);
        return "";
    }

    /// <summary>
    /// Presses tray piece N, drags it so that its first shown cell is over the board's row and
    /// column (the piece follows 1.4 above the pointer), says whether the shadow showed, releases.
    /// </summary>
    private static string drag(int piece, int row, int column)
    {
        // Only tray pieces have a Collider2D; the board's shadow is also a Block but Scenes gives
        // it none, so it cannot be picked here.
        Block block = Object.FindObjectsOfType<Block>().FirstOrDefault(b => b.blockIndex == piece && b.GetComponent<Collider2D>() != null);
        if (block == null)
            return "no piece " + piece + " in the tray\n";
        // Skip(1) drops the piece's own Transform, which comes first; of the child cells the first
        // active one in row-major order is taken, and First throws if none is active.
        Transform first = block.gameObject.GetComponentsInChildren<Transform>(true).Skip(1).First(t => t.gameObject.activeSelf);
        // Worked example: with the first shown cell at local (0.68, 0) and a collider offset x of
        // 1.36, the pointer goes to the board cell's position plus (0.68, -1.4).
        Vector3 pointer = Block.MatrixToPosition(row, column) - first.localPosition
            + new Vector3(block.GetComponent<BoxCollider2D>().offset.x, -1.4f);
        Engine.pointer(block.gameObject, "OnMouseDown", block.transform.position);
        Engine.pointer(block.gameObject, "OnMouseDrag", pointer);
        bool shadow = Object.FindObjectOfType<BlockLayer>().shadow.gameObject.activeSelf;
        Engine.pointer(block.gameObject, "OnMouseUp", pointer);
        return shadow ? "the shadow showed where it lands\n" : "the shadow stayed hidden: it does not fit there\n";
    }

    private static string screen()
    {
        StringBuilder screen = new StringBuilder("== " + Engine.scene + " ==\n");
        Home home = Object.FindObjectOfType<Home>();
        if (home != null)
        {
            HomeFix intro = Object.FindObjectOfType<HomeFix>();
            screen.Append($"music {playing(home.bgMusic)}, mute icon: {GameObject.Find("mute").GetComponent<SpriteRenderer>().sprite.name}, "
                + $"intro at {intro.transform.position}, animator {(intro.GetComponent<Animator>().enabled ? "on" : "off")}\n");
        }
        BlockLayer layer = Object.FindObjectOfType<BlockLayer>();
        if (layer != null)
        {
            screen.Append($"score {text(layer.scoreLabel)}  best {text(layer.bestLabel)}  music {playing(layer.bgMusic)}\n  0123456789\n");
            for (int i = 0; i < 10; i++)
            {
                screen.Append(i + " " + string.Concat(Enumerable.Range(0, 10).Select(j => layer.cells[i, j].gameObject.activeSelf ? '#' : '.')) + "\n");
            }
            Block[] tray = Object.FindObjectsOfType<Block>().Where(b => b != layer.shadow).OrderBy(b => b.blockIndex).ToArray();
            // Each index is followed by six spaces, seven characters in all for a one-digit index,
            // matching the five cells plus two spaces each piece prints below.
            screen.Append("tray: " + string.Concat(tray.Select(b => b.blockIndex + "      ")) + "\n");
            for (int i = 0; i < Block.rows; i++)
            {
                screen.Append("      " + string.Concat(tray.Select(b => string.Concat(Enumerable.Range(0, Block.cols)
                    .Select(j => b.getMatrix()[i, j] == 1 ? '#' : '.')) + "  ")) + "\n");
            }
            // Only active panels print, with their visible texts and button names; those names are
            // what 'press' accepts.
            foreach (Component panel in new Component[] { layer.settingLayer, layer.leaderBoard, layer.bInputField, layer.gameOver })
            {
                if (panel.gameObject.activeSelf)
                {
                    screen.Append("[" + panel.gameObject.name + "] "
                        + string.Concat(panel.gameObject.GetComponentsInChildren<TextMesh>(false).Select(t => t.gameObject.name + ": " + t.text + "  "))
                        + "buttons: " + string.Join(" ", panel.gameObject.GetComponentsInChildren<PKButton>(false).Select(b => b.gameObject.name)) + "\n");
                }
            }
        }
        if (Engine.openedURL != null)
        {
            screen.Append("opened URL: '" + Engine.openedURL + "'\n");
            Engine.openedURL = null;
        }
        return screen.ToString();
    }

    private static string playing(AudioSource music) => music.isPlaying ? "playing" : "paused";
    private static string text(LabelGui label) => label.GetComponent<TextMesh>().text;
}
