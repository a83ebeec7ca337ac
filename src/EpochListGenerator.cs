/*
 * Fills the epoch list with one EpochListButton per epoch key whose story param is above zero,
 * stacked downward from epochListVectorReference. Generation happens on enable only when
 * enabledFromOnClick or returningFromEpoch is set. The first is a one-shot flag cleared after each
 * enable, while returningFromEpoch is set by every generation and stays set until
 * RememberingEpochFalse clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public class EpochListGenerator : MonoBehaviour
{
    [SerializeField] private GameObject epochListVectorReference;
    [SerializeField] private Button epochListButton;
    [SerializeField] private float textMargin = 6;
    public bool enabledFromOnClick;
    public bool returningFromEpoch;
    private GameDataUpdater dataUpdater;

    private void Awake()
    {
        dataUpdater = FindObjectOfType<GameDataUpdater>();
    }

    private void OnEnable()
    {
        if (enabledFromOnClick == true || returningFromEpoch == true)
        {
            GenerateEpochList();
        }
        enabledFromOnClick = false;
    }

    public void GenerateEpochList()
    {
        var dataDictionary = dataUpdater.storyParamsLookup;
        Vector2 instantiateVector = new Vector2(0, 0);
        returningFromEpoch = true;

        // Entries follow the dictionary's enumeration order, and keys other than the epoch
        // constants are skipped.
        foreach (string key in dataDictionary.Keys)
        {
            if (key == Epochs.EPOCH0 || key == Epochs.EPOCH1 || key == Epochs.EPOCH2 || key == Epochs.EPOCH3 || key == Epochs.EPOCH4 || key == Epochs.EPOCH5 || key == Epochs.EPOCH6)
            {
                if (dataUpdater.ReturnStoryParamValue(key) > 0)
                {
                    float instantiateHeight = epochListVectorReference.transform.position.y - instantiateVector.y;
                    Vector2 instantiateCoords = new Vector2(epochListVectorReference.transform.position.x, instantiateHeight);
                    var epochListButtonInstance = Instantiate(epochListButton, instantiateCoords, Quaternion.identity, gameObject.transform).GetComponent<EpochListButton>();
                    epochListButtonInstance.epochListButtonName = key;
                    epochListButtonInstance.SetEpochListName();
                    
                    // Integer division: at a screen height of 720 this gives 7, so with textMargin
                    // 6 the entries sit 42 units apart.
                    float screenSize = Screen.height / 100;
                    instantiateVector.y += screenSize * textMargin;
                }
            }
        }
    }
    public void EnabledFromOnClickAcivate()
    {
        enabledFromOnClick = true;
    }

    public void RememberingEpochFalse()
    {
        returningFromEpoch = false;
    }
}
