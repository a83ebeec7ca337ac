/*
 * Plays the game through its text player and checks what each screen shows, what was saved and the
 * state of scene objects. Each test starts a fresh game: Begin wipes a shared temp folder, starts
 * the player on it, loads both master banks and returns the first screen. From there, Click
 * presses buttons by their shown labels, Wait sends empty inputs, and Saved reads back the saved
 * state name. The order of the clicks in a test is the path taken through the story. A test that
 * calls Begin(keepSave: true) depends on a save written earlier in that same test.
 */
using System.IO;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using Xunit;

/// <summary>
/// The game played through the player's own scenes. The engine's state is static, so
/// these tests run one at a time, each from a fresh game.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Every test uses this one folder, so a test sees only the saves it made itself, as long as it
    /// starts with Begin().
    /// </summary>
    static readonly string folder = Path.Combine(Path.GetTempPath(), "player-tests");

    /// <summary>
    /// With keepSave false, the folder and everything in it is deleted and then recreated. With
    /// true, the earlier save stays in place so that Continue can load it.
    /// </summary>
    static string Begin(bool keepSave = false)
    {
        if (!keepSave && Directory.Exists(folder))
        {
            Directory.Delete(folder, true);
        }
        Directory.CreateDirectory(folder);
        // The banks load only after Start; LoaderOpensGameOnceMasterBankLoads shows that the
        // Loader scene waits for "Master", and the empty input at the end then moves on to the
        // menu screen.
        Player.Start(folder);
        RuntimeManager.LoadBank("Master");
        RuntimeManager.LoadBank("Master.strings");
        return Player.Input("");
    }

    /// <summary>
    /// Labels are pressed one after another, and only the screen after the last press is returned.
    /// With no labels, the result is null.
    /// </summary>
    static string Click(params string[] labels)
    {
        string screen = null;
        foreach (string label in labels)
        {
            // On-screen numbers start at 1. A missing label gives FindIndex -1, which becomes 0
            // and fails the assertion with the current screen in the message. If two buttons share
            // a label, the first one is pressed.
            int number = Player.buttons.FindIndex(b => Player.Label(b) == label) + 1;
            Assert.True(number > 0, label + " is not shown:\n" + Player.Screen());
            screen = Player.Input(number.ToString());
        }
        return screen;
    }

    /// <summary>
    /// The loop runs times-1 times, so Wait(0) and Wait(1) both send exactly one empty input.
    /// Wait(3) sends three and returns the last screen.
    /// </summary>
    static string Wait(int times)
    {
        for (int i = 1; i < times; i++)
        {
            Player.Input("");
        }
        return Player.Input("");
    }

    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    /// <summary>
    /// Load returns null when there is no save (see the next test), so this throws
    /// NullReferenceException in that case.
    /// </summary>
    static string Saved() => SaveSystem.Load().currentStateName;

    [Fact]
    public void SavedGameLoadsBackAndMissingSaveIsReported()
    {
        Begin();
        // Begin has just deleted the folder, so Load finds nothing and logs the not-found message.
        Assert.Null(SaveSystem.Load());
        Assert.Contains(Debug.logs, l => l.StartsWith("Save file not found"));
        Click("New Game");
        var data = Find<GameDataUpdater>();
        data.ChangeStoryParamValue(Epochs.EPOCH0, 2);
        data.SaveData();
        PlayerData loaded = SaveSystem.Load();
        Assert.Equal("Start", loaded.currentStateName);
        Assert.Equal(data.storyParamsLookup, loaded.storyParams);
        Assert.Equal(2, loaded.storyParams[Epochs.EPOCH0]);
        // With currentState cleared, SaveData throws, and the file still reads "Start". The failed
        // save left the earlier save as it was.
        data.currentState = null;
        Assert.Throws<System.NullReferenceException>(data.SaveData);
        Assert.Equal("Start", Saved());
    }

    [Fact]
    public void LoaderOpensGameOnceMasterBankLoads()
    {
        // Begin is not called here, so the main banks are not loaded yet. The test checks only the
        // scene flow and the music.
        Player.Start(folder);
        // The engine runs for 2 with no bank loaded, and the scene stays at Loader.
        Engine.Run(2);
        Assert.Equal("Loader", Engine.sceneName);
        RuntimeManager.LoadBank("Master");
        string screen = Player.Input("");
        Assert.Equal("Game", Engine.sceneName);
        Assert.Contains("[1] New Game", screen);
        Assert.EndsWith("music: event:/Music/Menu at 1.00", screen);
        // The next input must keep the same event instance, so the menu music is not started a
        // second time.
        EventInstance menuMusic = Find<MusicUpdater>().currentMusicState;
        Player.Input("");
        Assert.Equal(menuMusic, Find<MusicUpdater>().currentMusicState);
    }

    [Fact]
    public void NewGameShowsFirstStateWithChoicesInOrder()
    {
        Begin();
        string screen = Click("New Game");
        Assert.DoesNotContain("New Game", screen);
        Assert.Contains("    The night shift begins. The ward is quiet.  (#FFE699)\n[1] Bet the staff will notice  (#FFFFFF / #000000)\n[2] Next  (#FFFFFF / #000000)\nmusic: event:/Music/Ward at 0.80", screen);
    }

    [Fact]
    public void ChoicesApplyFlagsFollowTriggersMusicAndSave()
    {
        Begin();
        Click("New Game");
        EventInstance music = Find<MusicUpdater>().currentMusicState;
        Assert.Contains("A nurse walks down the hall.", Click("Next"));
        Assert.Equal(music, Find<MusicUpdater>().currentMusicState);
        string screen = Click("Next");
        Assert.Contains("Nobody looks in.", screen);
        Assert.EndsWith("music: none", screen);
        Assert.Equal("Quiet", Saved());

        // The Quiet path is played to The End, and one more input returns to the menu. The second
        // run picks the bet, which stores betStaffWouldNotice = 1. Next then leads to Noticed
        // instead of Quiet.
        Click("Remember the scarf", "Next", "Next", "The End");
        Wait(1);
        screen = Click("New Game", "Bet the staff will notice", "Next");
        Assert.Contains("The nurse stops at the door and smiles.", screen);
        Assert.EndsWith("music: event:/Music/Smile at 1.00", screen);
        Assert.Equal("Noticed", Saved());
        Assert.Equal(1, SaveSystem.Load().storyParams["betStaffWouldNotice"]);
    }

    [Fact]
    public void ContinueRestoresSaveOrLeavesMenu()
    {
        Begin();
        // With no save yet, Continue logs the miss and leaves the menu showing, with Continue
        // still at [2].
        string screen = Click("Continue");
        Assert.Contains(Debug.logs, l => l.StartsWith("Save file not found"));
        Assert.Contains("[2] Continue", screen);
        Click("New Game", "Bet the staff will notice");

        // The save written by the bet click is kept. Continue restores the state after that click
        // along with the flag value 1.
        Begin(keepSave: true);
        screen = Click("Continue");
        Assert.DoesNotContain("Continue", screen);
        Assert.Contains("A nurse walks down the hall.", screen);
        Assert.Equal(1, Find<GameDataUpdater>().ReturnStoryParamValue("betStaffWouldNotice"));
        Assert.EndsWith("music: event:/Music/Ward at 1.00", screen);
    }

    [Fact]
    public void EpochModeInvertsColoursAndPausesSaving()
    {
        Begin();
        Click("New Game", "Next", "Next", "Remember the scarf");
        Assert.True(Find<EpochMode>().inEpochMode);
        // Three empty inputs are sent before the colours are checked.
        string screen = Wait(3);
        Assert.Contains("[Backdrop]  (#FFFFFF)\n    Everything turns over.  (#000000)\n[1] Next  (#000000 / #FFFFFF)\n[2] Wake up  (#808080 / #FFFFFF)", screen);
        Assert.Contains("[1] Next  (#000000 / #FFFFFF)", Click("Next"));
        // While epoch mode is on, the save still names Quiet, even though two more choices have
        // been made since then.
        Assert.Equal("Quiet", Saved());

        Click("Next");
        Assert.False(Find<EpochMode>().inEpochMode);
        screen = Wait(3);
        Assert.Contains("[Backdrop]  (#000000)\n    Morning comes through the blinds.  (#FFFFFF)\n[1] Stay a while  (#FFFFFF / #000000)", screen);
        Click("Stay a while");
        Assert.Equal("Finale", Saved());
    }

    [Fact]
    public void NewGameTurnsEpochModeOffAndRestoresColours()
    {
        Begin();
        Click("New Game", "Next", "Next", "Remember the scarf", "Next", "The End");
        Wait(1);
        Assert.True(Find<EpochMode>().inEpochMode);
        string screen = Click("New Game");
        Assert.False(Find<EpochMode>().inEpochMode);
        Assert.Contains("[Backdrop]  (#000000)", screen);
        Assert.Contains("[1] Bet the staff will notice  (#FFFFFF / #000000)", screen);
    }

    [Fact]
    public void MemoryListOpensMemoryAndReturns()
    {
        Begin();
        Assert.DoesNotContain("Memories", Click("New Game", "Next", "Next", "Remember the scarf"));
        // Memories appears only after the memory has been seen and the player has returned to the
        // normal states.
        string screen = Click("Next", "Next");
        Assert.Contains("[3] Memories", screen);
        screen = Click("Memories");
        Assert.DoesNotContain("Morning comes", screen);
        Assert.Contains("[1] The Girl in the Purple Scarf", screen);

        screen = Click("The Girl in the Purple Scarf");
        Assert.Contains("A girl in a purple scarf waves", screen);
        Assert.EndsWith("music: event:/Music/Memory at 1.00", screen);
        Assert.True(Find<EpochMode>().inEpochMode);
        Assert.DoesNotContain("Memories", screen);
        screen = Click("Next");
        Assert.Contains("Morning comes through the blinds.", screen);
        Assert.Contains("The Girl in the Purple Scarf", screen);
        Assert.EndsWith("music: event:/Music/Ward at 1.00", screen);
        Assert.Equal("Quiet", Saved());

        // Leaving and reopening Memories twice still lists the memory only once, so reopening the
        // list adds no duplicates.
        screen = Click("Back", "Memories", "Back", "Memories");
        Assert.Single(Player.buttons, b => Player.Label(b) == "The Girl in the Purple Scarf");
        screen = Click("Back");
        Assert.DoesNotContain("Purple Scarf", screen);
        Wait(3);
        Click("Stay a while");
        Assert.Equal("Finale", Saved());
    }

    [Fact]
    public void EndingRollsCreditsThenMenu()
    {
        Begin();
        string screen = Click("New Game", "Next", "Next", "Remember the scarf", "Next", "Next", "The End");
        Assert.Contains("Credits", screen);
        Assert.DoesNotContain("New Game", screen);
        // After 2.5 the menu is back but the credits are still shown. After 1 more the credits are
        // gone.
        Engine.Run(2.5f);
        screen = Player.Screen();
        Assert.Contains("New Game", screen);
        Assert.Contains("Credits", screen);
        Assert.EndsWith("music: event:/Music/Menu at 1.00", screen);
        Engine.Run(1);
        screen = Player.Screen();
        Assert.DoesNotContain("Credits", screen);
        Assert.DoesNotContain("Morning comes", screen);

        screen = Click("New Game");
        Assert.Contains("The night shift begins.", screen);
        Assert.DoesNotContain("Memories", screen);
        // The new game starts with EPOCH0 at 0, so nothing carries over from the finished run.
        Assert.Equal(0, Find<GameDataUpdater>().ReturnStoryParamValue(Epochs.EPOCH0));
    }

    [Fact]
    public void SpecialEndingFadesMusicTwice()
    {
        Begin();
        Click("New Game");
        // The ending is played twice so that the second run, reached from the menu after the
        // first, must fade and show the same way.
        for (int ending = 0; ending < 2; ending++)
        {
            Click("Next", "Next", "Remember the scarf", "Next", "Next", "Stay a while");
            string screen = Click("The End");
            Assert.EndsWith("music: event:/Music/Finale at 0.40", screen);
            Assert.DoesNotContain("Begin again", screen);
            Engine.Run(2);
            screen = Player.Screen();
            Assert.EndsWith("music: event:/Music/Credits at 1.00", screen);
            Assert.Equal("ButtonFadeIn", Find<FadeInOnEnable>().GetComponent<Animator>().playing);
            screen = Click("Begin again");
            Assert.EndsWith("music: event:/Music/Menu at 1.00", screen);
            Engine.Run(1);
            Assert.DoesNotContain("Credits", Click("New Game"));
        }
    }

    [Fact]
    public void FullscreenButtonTogglesAndShowsSprite()
    {
        Begin();
        Assert.Contains("[3] Windowed", Click("Fullscreen"));
        Assert.True(Screen.fullScreen);
        Assert.Contains("[3] Fullscreen", Click("Windowed"));
        Assert.False(Screen.fullScreen);
    }

    [Fact]
    public void QuitEndsThePlayer()
    {
        var output = new StringWriter();
        System.Console.SetOut(output);
        // Each input line is read as a button number. The check below counts the "-- " markers in
        // the captured output and expects 2.
        System.Console.SetIn(new StringReader("4\n1\n"));
        Player.Main();
        // Standard output is restored so later tests print to the console again instead of into
        // the discarded writer.
        System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.True(Application.quitRequested);
        Assert.Equal(2, output.ToString().Split("-- ").Length - 1);
    }

    [Fact]
    public void MusicParametersAndMasterBanks()
    {
        // Only "Master" is loaded at first. ReturnMasterBanksHaveLoaded stays false until
        // "Master.strings" is loaded as well.
        Player.Start(folder);
        RuntimeManager.LoadBank("Master");
        Player.Input("");
        var music = Find<MusicUpdater>();
        Assert.False(music.ReturnMasterBanksHaveLoaded());
        RuntimeManager.LoadBank("Master.strings");
        Assert.True(music.ReturnMasterBanksHaveLoaded());
        // The value set on the parameter is read straight back from the current music instance.
        music.UpdateMusicEventParam("Intensity", 0.5f);
        music.currentMusicState.getParameterByName("Intensity", out float value);
        Assert.Equal(0.5f, value);
    }

    [Fact]
    public void LerpColorTestNudgesFrameTowardWhite()
    {
        Begin();
        // By the first screen after New Game, the frame colour has moved one small step toward
        // white.
        Assert.Contains("[Frame]  (#030303)", Click("New Game"));
    }
}
