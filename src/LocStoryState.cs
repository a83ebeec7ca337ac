/*
 * Defines one story node as an asset: its text and colour, the buttons leading onward, optional
 * music, and flags read by other components. isTrigger with triggerVariables makes the state a
 * conditional target chosen by ButtonGenerator. switchEpochMode makes ButtonTrigger request an
 * epoch-mode switch, and stateMusic drives MusicUpdater.
 */
using FMODUnity;
using Sirenix.OdinInspector;
using System;
using UnityEngine;


[CreateAssetMenu(fileName = "LocStoryState", menuName = "State", order = 0)]
public class LocStoryState : SerializedScriptableObject
{
    [TextArea(10,40)]
    [SerializeField] private string storyText;
    [SerializeField] private Color textColor = Color.white;

    [SerializeField] public bool switchEpochMode;

    [SerializeField] public bool isTrigger;

    [SerializeField] public TriggerVariables triggerVariables;

    [SerializeField] public StateMusic stateMusic;

    [SerializeField] private EndState endState;

    [SerializeField] private NextStateButton[] storyButtons;
    [TextArea(1,10)]
    [SerializeField] private string notes;
   

    public string ReturnStoryText()
    {
        return storyText;
    }

    public Color ReturnStoryTextColor()
    {
        return textColor;
    }

    public NextStateButton[] ReturnNextStateButtons()
    {
        return storyButtons;
    }

    public enum ButtonType
    {
        generic,
        unique,
        end, 
        falseButton
    }
    public enum Endings
    {
        end1,
        end2,
        end3
    }
    [Serializable]
    public class StateMusic
    {
        public bool hasMusic = false;
        [EventRef] public string musicStateEvent;
        [TextArea(1,2)]
        [SerializeField] private string trackNickName;
        public float musicVolume = 1f;

        public bool ReturnHasMusic()
        {
            return hasMusic;
        }
    }

    [Serializable]
    public class NextStateButton
    {
        public LocStoryState[] nextStates;
        public ButtonType buttonType;
        public string buttonText;
        /// <summary>
        /// Names the story param that the button's ButtonTrigger changes by modifierValue when
        /// pressed; a value of 0 means no change.
        /// </summary>
        public string nextStateTriggerModifier;
        public int modifierValue;

        public ButtonType ReturnButtonType()
        {
            return buttonType;
        }
    }

    [Serializable]
    public class TriggerVariables
    {
        [Tooltip("Don't make this negative")]
        public int triggerPriority;
        /// <summary>
        /// Inclusive: with a threshold of 2, a param value of 2 qualifies.
        /// </summary>
        public int triggerThreshold;
        /// <summary>
        /// Key into GameDataUpdater.storyParamsLookup that is compared against triggerThreshold.
        /// </summary>
        public string triggerParam;
        public string ReturnTriggerParam() 
        { 
            return triggerParam;
        }
    }

    [Serializable]
    public class EndState
    {
        public bool isEnding;
        public Endings endings;
    }
}
