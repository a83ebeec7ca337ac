/*
 * Holds the scene builders that Engine.LoadScene calls by name: Loader is a single object, and
 * Game builds the whole interface in code. The Game builder makes a root carrying the game's
 * updaters, an inactive Prefabs root of button templates, and four views. The main menu is active
 * from the start; the story, memory-list and credits views are built inactive. Builders run while
 * the engine is building, so no Awake or OnEnable fires until every object, field and listener is
 * in place. Fields are filled by name through Set and Add, so each name must match a field on the
 * component exactly.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the scenes and prefabs that the editor would hold, and registers them with the
/// engine.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Loader's builder makes one root holding StartGameWhenMusicReady; Game's builder runs
        // only when that scene is loaded.
        Engine.scenes["Loader"] = () => Node("Loader", null, 0).AddComponent<StartGameWhenMusicReady>();
        Engine.scenes["Game"] = BuildGame;
    }

    static void BuildGame()
    {
        var game = Node("Game", null, 0);
        var data = game.AddComponent<GameDataUpdater>();
        Set(data, "firstState", Story.first);
        game.AddComponent<MusicUpdater>().menuMusicEvent = "event:/Music/Menu";
        var view = game.AddComponent<ViewUpdater>();
        game.AddComponent<EpochMode>();
        var manageListButton = game.AddComponent<ManageActivateEpochListButton>();
        var prefabs = Node("Prefabs", null, 0);
        // Because this root is inactive, the templates under it are never woken and Screen never
        // prints them. A copy that Instantiate places under an active parent takes the template's
        // own active flag and is woken when copied.
        prefabs.SetActive(false);

        view.nonMenuView = Node("Frame", null, 560);
        view.nonMenuView.AddComponent<Image>().color = Color.black;
        view.nonMenuView.AddComponent<LerpColorTest>();
        view.nonMenuView.SetActive(false);

        view.mainMenu = Node("Menu", null, 0);
        view.mainMenu.AddComponent<Animator>();
        var fade = Add<FadeOutToDisable>(view.mainMenu, "clip", Clip("MenuFadeOut", 0.5f));
        Text("Title", view.mainMenu, 450, "Main menu", Color.white);
        view.storyView = View("Story");
        view.epochListView = View("Memory list");
        view.credits = View("Credits");

        // New Game activates the first state, passes Story.first to the music updater, fades the
        // menu out and switches to the story view. Continue, below, loads saved data instead of
        // activating the first state and makes no music call.
        var newGame = MakeButton("New Game", view.mainMenu, 300).onClick;
        newGame.AddPersistentListener(data.ActivateFirstState);
        newGame.AddPersistentListener(game.GetComponent<MusicUpdater>().UpdateMusicEvent, Story.first);
        newGame.AddPersistentListener(fade.FadeOutDisable);
        newGame.AddPersistentListener(view.SwitchView, view.storyView);
        var resume = MakeButton("Continue", view.mainMenu, 250).onClick;
        resume.AddPersistentListener(data.LoadData);
        resume.AddPersistentListener(fade.FadeOutDisable);
        resume.AddPersistentListener(view.SwitchView, view.storyView);
        var fullscreen = Node("Fullscreen", view.mainMenu, 200);
        fullscreen.AddComponent<Image>();
        // This button has an Image but no label, so the console names it by sprite. DoFullscreen
        // gets both sprites, named Fullscreen and Windowed.
        fullscreen.AddComponent<Button>().onClick.AddPersistentListener(
            Add<DoFullscreen>(fullscreen, "fullScreenImage", new Sprite { name = "Fullscreen" }, "reverseFullScreenImage", new Sprite { name = "Windowed" }).ChangeFullscreen);
        var quit = MakeButton("Quit", view.mainMenu, 150);
        quit.onClick.AddPersistentListener(quit.gameObject.AddComponent<ExitGame>().QuitGame);

        // Heights set the console order: backdrop 540, story text 400, the choice reference 200
        // and the Memories button -100.
        var backdrop = Node("Backdrop", view.storyView, 540);
        backdrop.AddComponent<Image>().color = Color.black;
        backdrop.AddComponent<InvertColor>();
        var storyText = Text("Story text", view.storyView, 400, "", Color.white);
        storyText.AddComponent<StoryTextUpdater>();
        Add<InvertColor>(storyText, "componentType", InvertColor.ComponentType.text);
        var choices = Node("Choices", view.storyView, 0);
        var generator = Add<ButtonGenerator>(choices, "buttonVectorReference", Node("Reference", choices, 200));
        // The four prefabs live under the inactive Prefabs root, but activateEpochList is a live
        // button in the story view.
        generator.buttonList = new ButtonGenerator.ButtonList
        {
            genericButtonPrefab = Choice(prefabs, "Next", true),
            uniqueButtonPrefab = Choice(prefabs, "", true),
            endStateButtonPrefab = Choice(prefabs, "The End", false),
            falseButtonPrefab = Choice(prefabs, "", false),
            activateEpochList = MakeButton("Memories", choices, -100),
        };
        // The end and false templates were built with triggersNextState false, so neither carries
        // a TriggerNextState listener.
        generator.buttonList.endStateButtonPrefab.gameObject.AddComponent<EndstateButton>();
        generator.buttonList.falseButtonPrefab.GetComponent<InvertColor>().falseButton = true;
        Set(manageListButton, "activateEpochListButton", generator.buttonList.activateEpochList);

        Text("Heading", view.epochListView, 450, "Memory list", Color.white);
        var entry = MakeButton("Memory", prefabs, 0);
        Set(entry.gameObject.AddComponent<EpochListButton>(), "epochFirstState0", Story.scarf);
        var list = Add<EpochListGenerator>(view.epochListView, "epochListVectorReference", Node("Reference", view.epochListView, 300), "epochListButton", entry);
        var open = generator.buttonList.activateEpochList.onClick;
        open.AddPersistentListener(list.EnabledFromOnClickAcivate);
        open.AddPersistentListener(view.SetDisable);
        open.AddPersistentListener(view.SwitchView, view.epochListView);
        var back = MakeButton("Back", view.epochListView, -200).onClick;
        back.AddPersistentListener(list.RememberingEpochFalse);
        back.AddPersistentListener(view.SetDisable);
        back.AddPersistentListener(view.SwitchView, view.storyView);

        Text("Roll", view.credits, 0, "Credits", Color.white);
        view.credits.AddComponent<Animator>();
        view.credits.AddComponent<CanvasGroup>();
        var specialEnd = MakeButton("Begin again", view.credits, -100);
        specialEnd.gameObject.AddComponent<Animator>();
        Add<FadeInOnEnable>(specialEnd.gameObject, "clip", Clip("ButtonFadeIn", 1));
        // During the build, SetActive only stores the flag. LoadScene's wake-up therefore skips
        // this button, and its FadeInOnEnable stays idle until something activates it.
        specialEnd.gameObject.SetActive(false);
        var credits = Add<Credits>(view.credits, "mainMenu", view.mainMenu, "fadeInAnim", Clip("CreditsFadeIn", 3), "fadeOutAnim", Clip("CreditsFadeOut", 1),
            "specialEndState", Story.finale, "creditsMusicState", Story.creditsMusic, "specialEndButton", specialEnd.gameObject);
        specialEnd.onClick.AddPersistentListener(credits.DoFadeOut);
        specialEnd.onClick.AddPersistentListener(specialEnd.gameObject.SetActive, false);
    }

    /// <summary>
    /// A choice prefab: a white button with a black label, each inverting its colour in epoch mode.
    /// </summary>
    static Button Choice(GameObject prefabs, string label, bool triggersNextState)
    {
        Button button = MakeButton(label, prefabs, 0);
        button.gameObject.AddComponent<InvertColor>();
        var trigger = button.gameObject.AddComponent<ButtonTrigger>();
        // GetChild(0) is the label, because MakeButton parents the Text child to the button before
        // anything else is added under it.
        Add<InvertColor>(button.transform.GetChild(0).gameObject, "componentType", InvertColor.ComponentType.text);
        if (triggersNextState)
        {
            button.onClick.AddPersistentListener(trigger.TriggerNextState);
        }
        return button;
    }

    static GameObject View(string name)
    {
        var view = Node(name, null, 0);
        view.SetActive(false);
        return view;
    }

    static Button MakeButton(string label, GameObject parent, float y)
    {
        var button = Node(label, parent, y);
        button.AddComponent<Image>();
        // The label sits at the button's height; Screen leaves it out and prints its text on the
        // button's line.
        Text("Label", button, y, label, Color.black);
        return button.AddComponent<Button>();
    }

    static GameObject Text(string name, GameObject parent, float y, string text, Color color)
    {
        var node = Node(name, parent, y);
        var label = node.AddComponent<TextMeshProUGUI>();
        label.text = text;
        label.color = color;
        return node;
    }

    static GameObject Node(string name, GameObject parent, float y)
    {
        var node = new GameObject(name);
        // A null parent makes a root; the position is a world height, with x and z at 0.
        node.transform.SetParent(parent?.transform);
        node.transform.position = new Vector3(0, y, 0);
        return node;
    }

    static AnimationClip Clip(string name, float length) => new AnimationClip { name = name, length = length };

    /// <summary>
    /// fields alternates names and values, so Add&lt;T&gt;(node, "clip", c) sets one field. An odd
    /// count throws IndexOutOfRangeException when the value for the last name is read.
    /// </summary>
    static T Add<T>(GameObject node, params object[] fields) where T : Component, new()
    {
        var component = node.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            Set(component, (string)fields[i], fields[i + 1]);
        }
        return component;
    }

    /// <summary>
    /// Sets a serialized field, private ones included, as the engine does when it loads an asset.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        // With these flags GetField finds public and inherited non-private fields, but a private
        // field only when it is declared on the target's own class. A name it cannot find leaves
        // it null, and SetValue then throws NullReferenceException; a value of the wrong type
        // throws ArgumentException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
