/*
 * Snapshot for saving: the current state's asset name and the story params. The first constructor
 * shares GameDataUpdater's dictionary rather than copying it.
 */
using System.Collections.Generic;

[System.Serializable]
public class PlayerData
{
    public string currentStateName;
    public Dictionary<string, int> storyParams;

    public PlayerData(GameDataUpdater dataUpdater)
    {
        currentStateName = dataUpdater.currentState.name;
        storyParams = dataUpdater.storyParamsLookup;
    }

    internal PlayerData(string stateName, Dictionary<string, int> parameters)
    {
        currentStateName = stateName;
        storyParams = parameters;
    }
}
