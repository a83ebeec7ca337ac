/*
 * Rebuilds the story's choice buttons whenever GameDataUpdater's current state changes. Update
 * compares the state it last built for with currentState; on a change, RefreshButtons destroys the
 * old buttons, remembering the colour and inversion flags of the first one with an InvertColor
 * component. CreateButtons then instantiates one prefab per NextStateButton, stacks them downward
 * from buttonVectorReference, and copies the remembered colours onto each. It also wires each
 * ButtonTrigger with an optional param modifier and a chosen next state. buttonsFinishedCreating
 * is cleared when a rebuild starts and set after the last button, and EpochMode waits on it before
 * switching modes.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ButtonGenerator : MonoBehaviour
{
    [SerializeField] public ButtonList buttonList;
    [SerializeField] private GameObject buttonVectorReference;
    [SerializeField] private float textMargin = 4;
    private GameDataUpdater dataUpdater;
    private LocStoryState state;
    private LocStoryState.ButtonType nextStateButtonType;
    private Button buttonPrefab;
    private Color previousButtonColor = Color.white;
    private Color previousButtonTextColor = Color.black;
    private bool previousUsingFirstTargetColor;
    private bool previousTextUsingFirstTargetColor;
    private bool previousColorInverting;
    private LocStoryState.NextStateButton[] nextStateButtons;
    private List<LocStoryState> potentialTriggerNextStates = new List<LocStoryState>();
    /// <summary>
    /// Best trigger priority matched so far for the button being built; it is reset to -1 per
    /// button, so a trigger with priority 0 can still win.
    /// </summary>
    private int nextStatePriority = -1;
    private int nextStateStoryParamValue;
    /// <summary>
    /// Set once a trigger state has been chosen for the current button, after which non-trigger
    /// next states no longer overwrite it.
    /// </summary>
    private bool triggerStateSet;
    private int buttonsCreated; 
    /// <summary>
    /// Read by EpochMode to hold an epoch switch until the new buttons exist.
    /// </summary>
    public bool buttonsFinishedCreating;
    private bool previousBorderUsingFirstTargetColor;

    private void Awake()
    {
        dataUpdater = FindObjectOfType<GameDataUpdater>();
    }

    private void Update()
    {
        // Comparison is by reference, so only a move to a different state asset causes a rebuild;
        // because state starts null, the first non-null currentState triggers one.
        if (state != dataUpdater.currentState)
        {
            UpdateState();
        }
    }

    public void UpdateState()
    {
        RefreshButtons();
        state = dataUpdater.currentState;
    }

    public void RefreshButtons()
    {
        buttonsFinishedCreating = false;
        DestroyButtons();
        CreateButtons();
    }

    private void DestroyButtons()
    {
        // GetComponentsInChildren skips inactive objects by default, so an inactive child button
        // is neither read for colours nor destroyed.
        var buttons = GetComponentsInChildren<Button>();

        if (buttons.Length > 0)
        {
            Button firstInvertingButton = null;
            bool invertingButtonFound = false;
            // Only the first button with InvertColor is kept.
            foreach (Button button in buttons)
            {
                if (invertingButtonFound == false)
                {
                    if (button.GetComponent<InvertColor>() != null)
                    {
                        firstInvertingButton = button;
                        invertingButtonFound = true;
                    }
                }
            }

            // The captured values reach the next set of buttons through SetColorInversion, so the
            // inverted look carries across a rebuild; with no InvertColor button the last captured
            // values stay, starting as white, black and false.
            if (firstInvertingButton != null)
            {
                previousButtonColor = firstInvertingButton.GetComponent<Image>().color;
                previousUsingFirstTargetColor = firstInvertingButton.GetComponent<InvertColor>().usingFirstTargetColor;
                previousColorInverting = firstInvertingButton.GetComponent<InvertColor>().inverting;
                TextMeshProUGUI buttonText = firstInvertingButton.GetComponentInChildren<TextMeshProUGUI>();
                previousButtonTextColor = buttonText.color;
                previousTextUsingFirstTargetColor = buttonText.GetComponent<InvertColor>().usingFirstTargetColor;
            }
        }

        if (buttons != null)
        {
            foreach (Button instantiatedButton in buttons)
            {
                // The epoch-list activation button is excluded so it survives every rebuild.
                if (instantiatedButton != buttonList.activateEpochList)
                {
                    // Unity's Destroy takes effect after the current update, so the old buttons
                    // still exist while CreateButtons adds the new ones.
                    Destroy(instantiatedButton.gameObject);
                }               
            } 
        }

        

        potentialTriggerNextStates = null;
    }

    public void CreateButtons()
    {
        // A null button array returns here, and an empty one skips the loop; either way
        // buttonsFinishedCreating stays false after the reset in RefreshButtons.
        if (dataUpdater.currentState.ReturnNextStateButtons() == null)
        {
            return;
        }
        nextStateButtons = dataUpdater.currentState.ReturnNextStateButtons();
        Vector2 instantiateVector = new Vector2(0, 0);

        for (int i = 0; i < nextStateButtons.Length; i++)
        {
            triggerStateSet = false;
            nextStatePriority = -1;
            nextStateButtonType = nextStateButtons[i].buttonType;

            switch (nextStateButtonType)
            {
                case LocStoryState.ButtonType.generic:
                    buttonPrefab = buttonList.genericButtonPrefab;
                    break;

                case LocStoryState.ButtonType.unique:
                    buttonPrefab = buttonList.uniqueButtonPrefab;
                    break;

                case LocStoryState.ButtonType.end:
                    buttonPrefab = buttonList.endStateButtonPrefab;
                    break; 
                
                case LocStoryState.ButtonType.falseButton:
                    buttonPrefab = buttonList.falseButtonPrefab;
                    break;
            }

            // instantiateVector.y holds the accumulated offset, so button i sits i spacing steps
            // below the reference object.
            float instantiateHeight = buttonVectorReference.transform.position.y - instantiateVector.y;
            
            Vector2 instantiateCoords = new Vector2(buttonVectorReference.transform.position.x, instantiateHeight);
            Button buttonInstance = Instantiate(buttonPrefab, instantiateCoords, Quaternion.identity, gameObject.transform);

            SetColorInversion(buttonInstance);

            // Only unique and false buttons take their label from the data; generic and end
            // buttons keep the prefab's text.
            if (buttonPrefab == buttonList.uniqueButtonPrefab || buttonPrefab == buttonList.falseButtonPrefab)
            {
                buttonInstance.GetComponentInChildren<TextMeshProUGUI>().text = nextStateButtons[i].buttonText;
            }           

            ButtonTrigger triggerForInstantiatedButton = buttonInstance.GetComponent<ButtonTrigger>();

            // A zero modifierValue skips the call, and ButtonTrigger treats an unset value of 0 as
            // no modifier either way.
            if (nextStateButtons[i].modifierValue != 0)
            {
                triggerForInstantiatedButton.SetNextStateStoryParamModifier(nextStateButtons[i].nextStateTriggerModifier, nextStateButtons[i].modifierValue);
            }

            // Only generic and unique buttons get a next state. Non-trigger states are fallbacks:
            // each overwrites the target until a trigger has matched, and a matching trigger later
            // in the list still replaces an earlier fallback.
            foreach (LocStoryState nextState in nextStateButtons[i].nextStates)
            {
                if (buttonPrefab == buttonList.genericButtonPrefab || buttonPrefab == buttonList.uniqueButtonPrefab)
                {                   
                    if (nextState.isTrigger == true)
                    {
                        TestAgainstTriggerParams(triggerForInstantiatedButton, nextState);
                    }
                    else if (nextState.isTrigger == false && triggerStateSet == false)
                    {
                        triggerForInstantiatedButton.SetNextState(nextState);
                    }
                }
            }
                  
            // Screen.height / 100 is integer division: at a height of 1080 it gives 10, so with
            // textMargin 4 each button sits 40 units below the previous one.
            float screenSize = Screen.height / 100;
            instantiateVector.y += screenSize * textMargin;
            
            // Set only on the last iteration, after every button for the state exists.
            if (i == nextStateButtons.Length - 1)
            {
                buttonsFinishedCreating = true;
            }
        }
    }

    /// <summary>
    /// Applies the captured button colour and text colour, with the captured InvertColor flags, to
    /// the new button's Image and child text, so new buttons start in the same inversion phase as
    /// the ones they replace.
    /// </summary>
    private void SetColorInversion(Button instantiatedButton)
    {
        instantiatedButton.GetComponent<Image>().color = previousButtonColor;
        instantiatedButton.GetComponent<InvertColor>().usingFirstTargetColor = previousUsingFirstTargetColor;
        instantiatedButton.GetComponent<InvertColor>().inverting = previousColorInverting;

        TextMeshProUGUI buttonText = instantiatedButton.GetComponentInChildren<TextMeshProUGUI>();
        buttonText.color = previousButtonTextColor;
        buttonText.GetComponent<InvertColor>().usingFirstTargetColor = previousUsingFirstTargetColor;
        buttonText.GetComponent<InvertColor>().inverting = previousColorInverting;
    }

    /// <summary>
    /// Picks the qualifying trigger state with the highest priority: the param value must reach
    /// triggerThreshold and the priority must beat the best so far. For triggers with priorities 1
    /// and 3 that both pass, 3 wins in either order, because 1 &gt; 3 fails when 3 comes first.
    /// </summary>
    private void TestAgainstTriggerParams(ButtonTrigger buttonTrigger, LocStoryState storyState)
    {
        LocStoryState.TriggerVariables triggerVariables = storyState.triggerVariables;

        if (triggerVariables.ReturnTriggerParam() == null)
        {
            Debug.Log("No Param String");
        }
        
        // The param must be a key in storyParamsLookup, since GameDataUpdater reads it with the
        // dictionary indexer.
        nextStateStoryParamValue = dataUpdater.ReturnStoryParamValue(triggerVariables.ReturnTriggerParam());

        if (nextStateStoryParamValue >= triggerVariables.triggerThreshold && triggerVariables.triggerPriority > nextStatePriority)
        {
            buttonTrigger.SetNextState(storyState);
            nextStatePriority = triggerVariables.triggerPriority;
            triggerStateSet = true;
            return;
        }
    }

    /// <summary>
    /// Prefabs chosen per ButtonType, plus activateEpochList, the button DestroyButtons leaves in
    /// place.
    /// </summary>
    [System.Serializable]
    public class ButtonList
    {
        public Button uniqueButtonPrefab;
        public Button genericButtonPrefab;
        public Button endStateButtonPrefab;
        public Button falseButtonPrefab;
        public Button activateEpochList;
    }
}
