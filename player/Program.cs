/*
 * Runs the game from the console. Main makes a save folder and Start builds a fresh game and runs
 * one frame; only then are the FMOD banks loaded. Each line read from standard input then goes
 * through Input, which either clicks a numbered button and lets one second pass or lets five
 * seconds pass. Screen then prints every shown element from top to bottom, with the clock and the
 * music line. Screen refills the shared buttons list each time it prints, so a typed number picks
 * from the last screen shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FMOD.Studio;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The console player: does the host's part. It starts the game, runs the frames, prints the screen
/// top to bottom and clicks the buttons it numbered.
/// </summary>
public static class Player
{
    /// <summary>
    /// Starts empty, so no number can click anything before the first screen is printed; index n-1
    /// holds the button printed as [n].
    /// </summary>
    public static List<Button> buttons = new List<Button>();

    public static void Main()
    {
        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "story-player");
        Directory.CreateDirectory(folder);
        Start(folder);
        RuntimeManager.LoadBank("Master");
        RuntimeManager.LoadBank("Master.strings");
        // An empty line parses as no number, so this first screen comes after five more seconds:
        // Start's frame 1 plus 250 frames gives frame 251 and a header of 5.02 s.
        Console.WriteLine(Input(""));
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Input(line));
        }
    }

    /// <summary>
    /// A fresh game: the story assets, the scenes and the loader scene's first frame. FMOD's banks
    /// are not loaded yet.
    /// </summary>
    public static void Start(string saveFolder)
    {
        Engine.Reset();
        Application.persistentDataPath = saveFolder;
        // Must follow Reset, which clears the asset list these states join, and must come before
        // the Game scene is built, because its builder reads Story's static states.
        Story.Create();
        Scenes.Register();
        Engine.LoadScene("Loader");
        // LoadScene has only run Awake and OnEnable; this frame runs the queued Start calls and
        // then the first Update.
        Engine.Frame();
    }

    /// <summary>
    /// A number clicks that button, then a second passes; anything else lets five seconds pass.
    /// </summary>
    public static string Input(string line)
    {
        // Run turns seconds into 0.02 s frames: one second is 50 frames and five are 250. Input
        // such as "0", "next" or a number above the button count takes the five-second branch.
        if (int.TryParse(line.Trim(), out int number) && number >= 1 && number <= buttons.Count)
        {
            Engine.Click(buttons[number - 1]);
            Engine.Run(1);
        }
        else
        {
            Engine.Run(5);
        }
        return Screen();
    }

    public static string Screen()
    {
        // Objects below a button, such as its label, are skipped because the button's own line
        // already shows the label's text.
        var shown = Engine.objects.Where(o => o.activeInHierarchy && !Parents(o).Any(p => p.GetComponent<Button>() != null)).ToList();
        var items = new List<(float y, Button button, string line)>();
        foreach (GameObject o in shown)
        {
            var button = o.GetComponent<Button>();
            var image = o.GetComponent<Image>();
            var text = o.GetComponent<TextMeshProUGUI>();
            if (button != null)
            {
                var label = o.GetComponentInChildren<TextMeshProUGUI>();
                string colours = label == null ? Hex(image.color) : Hex(image.color) + " / " + Hex(label.color);
                items.Add((o.transform.position.y, button, Label(button) + "  (" + colours + ")"));
            }
            else if (text != null)
            {
                items.Add((o.transform.position.y, null, text.text + "  (" + Hex(text.color) + ")"));
            }
            else if (image != null)
            {
                items.Add((o.transform.position.y, null, "[" + o.name + "]  (" + Hex(image.color) + ")"));
            }
        }
        // Higher y prints first. OrderByDescending is stable, so items at the same height keep
        // their order in Engine.objects.
        items = items.OrderByDescending(i => i.y).ToList();
        buttons = items.Where(i => i.button != null).Select(i => i.button).ToList();
        var lines = items.Select(i => i.button == null ? "    " + i.line : "[" + (buttons.IndexOf(i.button) + 1) + "] " + i.line);
        return "-- " + Engine.time.ToString("0.00") + " s --\n" + string.Join("\n", lines) + "\n" + Music();
    }

    public static string Label(Button button)
    {
        var label = button.GetComponentInChildren<TextMeshProUGUI>();
        // A button with no active label child shows its sprite's name, taking the override sprite
        // first, or null when it has neither.
        return label != null ? label.text : (button.image.overrideSprite ?? button.image.sprite)?.name;
    }

    static string Music()
    {
        var music = UnityEngine.Object.FindObjectOfType<MusicUpdater>();
        if (music == null || music.currentMusicState.getPlaybackState(out PLAYBACK_STATE state) != FMOD.RESULT.OK || state != PLAYBACK_STATE.PLAYING)
        {
            return "music: none";
        }
        music.currentMusicState.getDescription(out EventDescription description);
        description.getPath(out string path);
        music.currentMusicState.getVolume(out float volume);
        return "music: " + path + " at " + volume.ToString("0.00");
    }

    static IEnumerable<GameObject> Parents(GameObject o)
    {
        for (Transform t = o.transform.parent; t != null; t = t.parent)
        {
            yield return t.gameObject;
        }
    }

    static string Hex(Color c)
    {
        // Each channel is clamped to 0..1, scaled to 0..255 and rounded to even: 0.5 gives 127.5,
        // then 128, "80". Alpha is appended only below 1, so white prints #FFFFFF and clear prints
        // #00000000.
        string Byte(float v) => ((int)Math.Round(Math.Clamp(v, 0, 1) * 255)).ToString("X2");
        return "#" + Byte(c.r) + Byte(c.g) + Byte(c.b) + (c.a < 1 ? Byte(c.a) : "");
    }
}
