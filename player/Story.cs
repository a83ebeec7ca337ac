/*
 * Creates the story's states as ScriptableObjects and links them through their choice buttons.
 * States are made leaf first, because each choice captures its next-state objects when constructed
 * and Buttons stores the array as given. The main path runs from Start through Hall to Quiet,
 * Noticed or Glance, then through the shared Remember choice to Dream, Fog, Wake and Finale; Scarf
 * leads to Return. Four states are kept in static fields for the scene builder: the opening, the
 * finale, the scarf memory and the credits music state.
 */
using UnityEngine;
using Type = LocStoryState.ButtonType;

/// <summary>
/// The story assets, made as the engine would load them: each state with its serialized fields set.
/// </summary>
public static class Story
{
    public static LocStoryState first, finale, scarf, creditsMusic;

    public static void Create()
    {
        const string ward = "event:/Music/Ward", dream = "event:/Music/Dream";
        var returning = State("Return", "The memory fades.", null, switchEpochMode: true);
        scarf = State("Scarf", "A girl in a purple scarf waves from across the street.", "event:/Music/Memory");
        Buttons(scarf, Choice(Type.generic, null, returning));
        creditsMusic = State("Credits music", "", "event:/Music/Credits");
        finale = State("Finale", "You stay until the light fills the room.", "event:/Music/Finale", 0.6f);
        Buttons(finale, Choice(Type.end, null));
        var wake = State("Wake", "Morning comes through the blinds.", ward, switchEpochMode: true);
        Buttons(wake, Choice(Type.unique, "Stay a while", finale), Choice(Type.end, null));
        var fog = State("Fog", "The room drifts like fog.", dream);
        Buttons(fog, Choice(Type.generic, null, wake), Choice(Type.end, null));
        var turn = State("Dream", "Everything turns over.", dream, switchEpochMode: true);
        Buttons(turn, Choice(Type.generic, null, fog), Choice(Type.falseButton, "Wake up"));
        // This one NextStateButton object serves Quiet, Noticed and Glance, so a change to it
        // changes the choice in all three states.
        var remember = Choice(Type.unique, "Remember the scarf", turn);
        remember.nextStateTriggerModifier = Epochs.EPOCH0;
        remember.modifierValue = 1;
        var quiet = State("Quiet", "Nobody looks in.", null);
        var noticed = State("Noticed", "The nurse stops at the door and smiles.", "event:/Music/Smile");
        var glance = State("Glance", "The nurse glances in.", ward);
        noticed.isTrigger = glance.isTrigger = true;
        // Noticed and Glance are keyed to the same parameter and threshold. Only Noticed sets
        // triggerPriority; Glance keeps whatever a new TriggerVariables holds.
        noticed.triggerVariables = new LocStoryState.TriggerVariables { triggerParam = "betStaffWouldNotice", triggerThreshold = 1, triggerPriority = 1 };
        glance.triggerVariables = new LocStoryState.TriggerVariables { triggerParam = "betStaffWouldNotice", triggerThreshold = 1 };
        Buttons(quiet, remember);
        Buttons(noticed, remember);
        Buttons(glance, remember);
        var hall = State("Hall", "A nurse walks down the hall.", ward);
        // Hall's single Next button lists three possible next states, including both triggers.
        Buttons(hall, Choice(Type.generic, null, quiet, noticed, glance));
        first = State("Start", "The night shift begins. The ward is quiet.", ward, 0.8f, color: new Color(1, 0.9f, 0.6f));
        var bet = Choice(Type.unique, "Bet the staff will notice", hall);
        // The bet raises betStaffWouldNotice by 1, the parameter that the Noticed and Glance
        // triggers are keyed to with threshold 1.
        bet.nextStateTriggerModifier = "betStaffWouldNotice";
        bet.modifierValue = 1;
        Buttons(first, bet, Choice(Type.generic, null, hall));
    }

    static LocStoryState State(string name, string text, string music, float volume = 1, bool switchEpochMode = false, Color? color = null)
    {
        var state = ScriptableObject.CreateInstance<LocStoryState>();
        state.name = name;
        Scenes.Set(state, "storyText", text);
        // endState and triggerVariables get fresh objects here for every state, so no state is
        // left with either of them null.
        Scenes.Set(state, "textColor", color ?? Color.white);
        Scenes.Set(state, "endState", new LocStoryState.EndState());
        state.switchEpochMode = switchEpochMode;
        state.triggerVariables = new LocStoryState.TriggerVariables();
        // hasMusic follows from the path: State("Quiet", ..., null) gets hasMusic false, a null
        // event and musicVolume 1.
        state.stateMusic = new LocStoryState.StateMusic { hasMusic = music != null, musicStateEvent = music, musicVolume = volume };
        return state;
    }

    static void Buttons(LocStoryState state, params LocStoryState.NextStateButton[] buttons)
    {
        Scenes.Set(state, "storyButtons", buttons);
    }

    static LocStoryState.NextStateButton Choice(Type type, string text, params LocStoryState[] nextStates)
    {
        // When no states are given, params makes nextStates an empty array rather than null, as
        // with Choice(Type.end, null).
        return new LocStoryState.NextStateButton { buttonType = type, buttonText = text, nextStates = nextStates };
    }
}
