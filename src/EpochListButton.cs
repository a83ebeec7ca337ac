/*
 * One entry in the epoch list. EpochListGenerator sets epochListButtonName to an epoch key and
 * calls SetEpochListName, which picks the title shown and the serialized first state for that
 * epoch. Clicking saves GameDataUpdater's current state as the state to return to, marks
 * rememberingEpoch, and jumps to the epoch's first state with its music. It then requests an
 * EpochMode switch and shows the story view. The button destroys itself when disabled, so the list
 * is built anew each time it is generated.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EpochListButton : MonoBehaviour
{
    [SerializeField] private LocStoryState epochFirstState0;
    [SerializeField] private LocStoryState epochFirstState1;
    [SerializeField] private LocStoryState epochFirstState2;
    [SerializeField] private LocStoryState epochFirstState3;
    [SerializeField] private LocStoryState epochFirstState4;
    public string epochListButtonName;
    private TextMeshProUGUI myText;
    private LocStoryState nextState;
    private GameDataUpdater dataUpdater;
    private ViewUpdater viewUpdater;
    private EpochMode epochMode;
    private Button thisButton;
    private MusicUpdater musicUpdater;

    private void Awake()
    {
        dataUpdater = FindObjectOfType<GameDataUpdater>();
        epochMode = FindObjectOfType<EpochMode>();
        viewUpdater = FindObjectOfType<ViewUpdater>();
        myText = GetComponentInChildren<TextMeshProUGUI>();
        thisButton = GetComponent<Button>();
        musicUpdater = FindObjectOfType<MusicUpdater>();
    }

    private void Start()
    {
        thisButton.onClick.AddListener(SwitchToStoryObject);
    }

    private void SwitchToStoryObject()
    {
        SetNextStateByEpochList();
        viewUpdater.SetDisable();
        viewUpdater.SwitchView(viewUpdater.storyView);
    }
    
    /// <summary>
    /// Must run after epochListButtonName is set, as GenerateEpochList does, because the switch
    /// reads it to choose both the label and nextState.
    /// </summary>
    public void SetEpochListName()
    {
        switch (epochListButtonName)
        {
            case Epochs.EPOCH0:
                myText.text = "The Girl in the Purple Scarf";
                nextState = epochFirstState0;
                break;

            case Epochs.EPOCH1:
                myText.text = "The Dying Tree";
                nextState = epochFirstState1;
                break;

            case Epochs.EPOCH2:
                myText.text = "Flying Through the Air";
                nextState = epochFirstState2;
                break;

            case Epochs.EPOCH3:
                myText.text = "Seeing Cassie Again";
                nextState = epochFirstState3;
                break;

            case Epochs.EPOCH4:
                myText.text = "High Above The Cities";
                nextState = epochFirstState4;
                break;
        }
    }

    public void SetNextStateByEpochList()
    {
        dataUpdater.rememberingEpoch = true;
        // ButtonTrigger restores this saved state when a switchEpochMode state is reached while
        // rememberingEpoch is true.
        dataUpdater.currentStateWhileRememberingEpoch = dataUpdater.currentState;

        dataUpdater.currentState = nextState;
        musicUpdater.UpdateMusicEvent(nextState);

        // The actual mode flip happens later in EpochMode.LateUpdate, once the new state's buttons
        // are created.
        epochMode.activatingSwitch = true;
    }

    /// <summary>
    /// Deactivating this object or a parent removes the entry, so stale entries do not pile up
    /// across generations.
    /// </summary>
    private void OnDisable()
    {
        Destroy(gameObject);
    }
}
