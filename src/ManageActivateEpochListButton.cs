/*
 * Keeps the epoch-list activation button visible only while at least one epoch param is above zero
 * and EpochMode is not in epoch mode. Start hides it, and each LateUpdate shows or hides it when
 * its activeSelf disagrees with that rule. The dictionary it reads is the reference cached from
 * GameDataUpdater in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ManageActivateEpochListButton : MonoBehaviour
{
    [SerializeField] private Button activateEpochListButton;
    private Dictionary<string, int> dataDictionary;
    private GameDataUpdater dataUpdater;
    private EpochMode epochMode;

    private void Awake()
    {
        dataUpdater = FindObjectOfType<GameDataUpdater>();
        dataDictionary = dataUpdater.storyParamsLookup;
        epochMode = FindObjectOfType<EpochMode>();
    }

    private void Start()
    {
        activateEpochListButton.gameObject.SetActive(false);
    }

    private void LateUpdate()
    {
        // With no button assigned the check is skipped entirely.
        if (activateEpochListButton != null)
        {
            if (activateEpochListButton.gameObject.activeSelf)
            {
                if (!ReturnEpochsActive() || epochMode.inEpochMode == true)
                {
                    activateEpochListButton.gameObject.SetActive(false);
                }
                else
                {
                    return;
                }
            }
            else if (!activateEpochListButton.gameObject.activeSelf && ReturnEpochsActive() && epochMode.inEpochMode == false)
            {
                activateEpochListButton.gameObject.SetActive(true);
            }
        }
    }

    private bool ReturnEpochsActive()
    {
        // Returns true at the first epoch key with a positive value; an empty dictionary, or
        // epochs all at zero, gives false.
        foreach (string dataKey in dataDictionary.Keys)
        {
            if (dataKey == Epochs.EPOCH0 || dataKey == Epochs.EPOCH1 || dataKey == Epochs.EPOCH2 || dataKey == Epochs.EPOCH3 || dataKey == Epochs.EPOCH4 || dataKey == Epochs.EPOCH5 || dataKey == Epochs.EPOCH6)
            {
                if (dataUpdater.ReturnStoryParamValue(dataKey) > 0)
                {
                    return true;
                }
            }
        }

        return false;
    }

    


}
