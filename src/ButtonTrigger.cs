/*
 * Holds the target state for one story button and performs the move when TriggerNextState is
 * called. ButtonGenerator fills nextState and an optional param modifier. TriggerNextState applies
 * the modifier, updates music and sets GameDataUpdater.currentState, which ButtonGenerator and
 * StoryTextUpdater pick up when they next poll it. States flagged switchEpochMode also request an
 * EpochMode switch, and reaching one while remembering an epoch restores the state saved before
 * the epoch and shows the epoch list view.
 */
using FMODUnity;
using UnityEngine;

public class ButtonTrigger : MonoBehaviour
{
    private LocStoryState nextState;
    private GameDataUpdater dataUpdater;
    private EpochListGenerator epochListGenerator;
    private ViewUpdater viewUpdater;
    private EpochMode epochMode;
    private string nextStateStoryParamModifier;
    private int valueIncrease;

    private void Awake()
    {
        dataUpdater = FindObjectOfType<GameDataUpdater>();
        epochListGenerator = FindObjectOfType<EpochListGenerator>();
        viewUpdater = FindObjectOfType<ViewUpdater>();
        epochMode = FindObjectOfType<EpochMode>();
    }

    public void SetNextState(LocStoryState state)
    {
        nextState = state;
    }

    public void SetNextStateStoryParamModifier(string storyParamModifier, int modifierValue)
    {
        nextStateStoryParamModifier = storyParamModifier;
        valueIncrease = modifierValue;
    }

    public void TriggerNextState()
    {
        // valueIncrease stays 0 unless ButtonGenerator set a modifier, so plain buttons change no
        // params.
        if (valueIncrease != 0)
        {
            dataUpdater.ChangeStoryParamValue(nextStateStoryParamModifier, valueIncrease);
        }

        if (nextState.switchEpochMode == true)
        {
            if (dataUpdater.rememberingEpoch == true)
            {
                // Returns to the state stored by EpochListButton before the epoch began, rather
                // than to nextState.
                dataUpdater.currentState = dataUpdater.currentStateWhileRememberingEpoch;
                dataUpdater.rememberingEpoch = false;
                FindObjectOfType<MusicUpdater>().UpdateMusicEvent(dataUpdater.currentState);
                epochMode.activatingSwitch = true;

                viewUpdater.SwitchView(viewUpdater.epochListView);

                return;
            }
            
            FindObjectOfType<MusicUpdater>().UpdateMusicEvent(nextState);
            dataUpdater.currentState = nextState;
            epochMode.activatingSwitch = true;

            return;
        }

        FindObjectOfType<MusicUpdater>().UpdateMusicEvent(nextState);
        dataUpdater.currentState = nextState;

        // Progress is saved only for ordinary moves outside epoch memory and epoch mode; neither
        // epoch-switch branch saves.
        if (dataUpdater.rememberingEpoch == false && epochMode.inEpochMode == false)
        {          
            dataUpdater.SaveData();
        }
    }

    
}
