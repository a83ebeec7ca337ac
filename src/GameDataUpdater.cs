/*
 * Owns the story's progress: the current LocStoryState, the state to return to after a remembered
 * epoch, and a dictionary of named integer story params. ActivateFirstState starts a fresh game by
 * raising refreshGame, rebuilding the params with each known key at 0, and moving to firstState.
 * LoadData instead restores the state by asset name and the params from SaveSystem, then restarts
 * that state's music. Other components read and write the public fields directly.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

public class GameDataUpdater: SerializedMonoBehaviour
{
    [SerializeField] private LocStoryState firstState;
    public LocStoryState currentState;
    public LocStoryState currentStateWhileRememberingEpoch;
    private MusicUpdater musicUpdater;
    private int numberOfStoryStates;
    public Dictionary<string, int> storyParamsLookup = new Dictionary<string, int>();
    public bool rememberingEpoch;
    public event System.Action refreshGame;

    private GameObject mode;

    private void Awake()
    {
        musicUpdater = FindObjectOfType<MusicUpdater>();
    }

    public int ReturnStoryParamValue(string storyParam)
    {
        // Uses the dictionary indexer, so a key missing from storyParamsLookup throws
        // KeyNotFoundException.
        return storyParamsLookup[storyParam];
    }
    public void ChangeStoryParamValue(string storyParam, int modifier)
    {
        storyParamsLookup[storyParam] += modifier;
        Debug.Log(storyParam + ": " + storyParamsLookup[storyParam]);
    }

    /// <summary>
    /// Dictionary.Add throws on an existing key, so callers run this only when the dictionary is
    /// empty.
    /// </summary>
    public void AddDataParams()
    {
        storyParamsLookup.Add(Epochs.EPOCH0, 0);
        storyParamsLookup.Add(Epochs.EPOCH1, 0);
        storyParamsLookup.Add(Epochs.EPOCH2, 0);
        storyParamsLookup.Add(Epochs.EPOCH3, 0);
        storyParamsLookup.Add(Epochs.EPOCH4, 0);
        storyParamsLookup.Add(Epochs.EPOCH5, 0);
        storyParamsLookup.Add(Epochs.EPOCH6, 0);
        storyParamsLookup.Add("askedCassieIfCatHasHerTongue", 0);
        storyParamsLookup.Add("betStaffWouldn'tNotice", 0);
        storyParamsLookup.Add("betStaffWouldNotice", 0);
        storyParamsLookup.Add("refusedEpochs", 0);
    }

    public void ActivateFirstState()
    {
        refreshGame();
        ClearDataDictionary();
        // Clearing first empties the dictionary, so this check passes and the new game starts from
        // freshly zeroed keys.
        if (storyParamsLookup.Count == 0)
        {
            AddDataParams();
        }
        currentState = firstState;
    }

    public void ClearDataDictionary()
    {
        storyParamsLookup.Clear();
    }

    public void ChangeState(LocStoryState state)
    {
        currentState = state;
    }

    public void SaveData()
    {
        SaveSystem.Save(this);
    }

    public void LoadData()
    {
        if (storyParamsLookup.Count == 0)
        {
            AddDataParams();
        }
        PlayerData data = SaveSystem.Load();
        numberOfStoryStates = Resources.FindObjectsOfTypeAll(typeof(LocStoryState)).Length;

        // Matches by asset name among loaded LocStoryState objects. With no match currentState
        // keeps its value, and with duplicate names the last one found wins.
        foreach (LocStoryState state in Resources.FindObjectsOfTypeAll(typeof(LocStoryState)))
        {
            if (state.name == data.currentStateName)
            {
                currentState = state;
            }
        }

        // The loaded dictionary replaces the seeded one, so only keys present in the save remain.
        storyParamsLookup = data.storyParams;

        musicUpdater.LoadMusicEvent(currentState);
    }

    
}
