/*
 * Copies the current state's story text into this TextMeshProUGUI every LateUpdate, and its text
 * colour too except in epoch mode, when the colour is left as it is.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StoryTextUpdater : MonoBehaviour
{
    private TextMeshProUGUI storyTextUGUI;
    private LocStoryState state;
    private GameDataUpdater dataUpdater;
    private EpochMode epochMode;

    private void Awake()
    {
        dataUpdater = FindObjectOfType<GameDataUpdater>();
        storyTextUGUI = GetComponent<TextMeshProUGUI>();
        epochMode = FindObjectOfType<EpochMode>();
    }

    private void LateUpdate()
    {
        // Nothing is written until GameDataUpdater has a current state.
        if (dataUpdater.currentState == null)
        {
            return;
        }
        state = dataUpdater.currentState;
        if (epochMode.inEpochMode == false)
        {
            storyTextUGUI.color = state.ReturnStoryTextColor();
        }
        storyTextUGUI.text = state.ReturnStoryText();
    }
}
