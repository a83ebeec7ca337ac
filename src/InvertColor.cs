/*
 * Fades an Image or a TextMeshPro text toward an inverted or restored color each time the epoch
 * mode switches. The switch event flips which target is used and starts a per-frame lerp in
 * Update. The lerp stops once the color equals the target. A game refresh puts back the original
 * color and resets every flag.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class InvertColor : MonoBehaviour
{
    [SerializeField]
    ComponentType componentType;
    [SerializeField]
    public float inversionRate = 0.5f;

    public enum ComponentType
    {
        image, text
    }

    Image imageToInvert;
    TextMeshProUGUI textToInvert;
    GameDataUpdater gameDataUpdater;
    EpochMode epochMode;
    public bool falseButton;

    public bool inverting;

    /// <summary>
    /// Captured in Awake, so the inversion depends on the color set in the editor, not on any later
    /// change.
    /// </summary>
    Color startingColor;
    public bool usingFirstTargetColor;
    Color targetColor;
    public bool targetColorConfirmed;

    void Awake()
    {
        if (componentType == ComponentType.image)
        {
            imageToInvert = GetComponent<Image>();
            startingColor = imageToInvert.color;
        }
        else if (componentType == ComponentType.text)
        {
            textToInvert = GetComponent<TextMeshProUGUI>();
            startingColor = textToInvert.color;
        }
        epochMode = FindObjectOfType<EpochMode>();
        gameDataUpdater = FindObjectOfType<GameDataUpdater>();
    }

    private void Start()
    {
        epochMode.switchEpochMode += ActivateInversionMode;
        gameDataUpdater.refreshGame += NewGameRefreshAssetColors;
    }

    private void Update()
    {
        if(inverting)
        {
            DoInversion();
        }
    }

    void ActivateInversionMode()
    {
        // Toggling gives alternate targets: the first switch goes to the opposite of the starting
        // color, and the second switch goes back to it.
        usingFirstTargetColor = !usingFirstTargetColor;
        targetColorConfirmed = false;
        inverting = true;
    }

    void DoInversion()
    {
        if (componentType == ComponentType.image)
            InvertImageColor();
        else if (componentType == ComponentType.text)
            InvertTextColor();
    }

    void InvertImageColor()
    {
        if (!targetColorConfirmed)
            DetermineTargetColor();
        if (imageToInvert.color != targetColor)
            imageToInvert.color = Color.Lerp(imageToInvert.color, targetColor, inversionRate * Time.deltaTime);
        else if (imageToInvert.color == targetColor)
            inverting = false;
    }

    void InvertTextColor()
    {
        if (textToInvert == null)
            return;
        if (!targetColorConfirmed)
            DetermineTargetColor();
        if (textToInvert.color != targetColor)
            textToInvert.color = Color.Lerp(textToInvert.color, targetColor, inversionRate * Time.deltaTime);
        else if (textToInvert.color == targetColor)
            inverting = false;
    }

    void DetermineTargetColor()
    {
        if(falseButton)
        {
            // falseButton takes priority, and gray is used whichever direction the switch goes.
            targetColor = Color.gray;
        }
        else if (usingFirstTargetColor)
        {
            // Only pure black or pure white starting colors get a new target here.
            if (startingColor == Color.black)
            {
                targetColor = Color.white;
            }
            else if (startingColor == Color.white)
            {
                targetColor = Color.black;
            }
        }
        else if (!usingFirstTargetColor)
        {
            if (startingColor == Color.black)
            { 
                targetColor = Color.black;
            }
            else if (startingColor == Color.white)
            {
                targetColor = Color.white;
            }
        }
        // Marked so the target is computed once per switch and not on every frame of the lerp.
        targetColorConfirmed = true;
    }

    void NewGameRefreshAssetColors()
    {
        if(componentType == ComponentType.image && imageToInvert != null)
        {
            imageToInvert.color = startingColor;
        }
        if(componentType == ComponentType.text && textToInvert != null)
        {
            textToInvert.color = startingColor;
        }
        // Clearing usingFirstTargetColor means the next epoch switch inverts again from the
        // restored color.
        inverting = false;
        usingFirstTargetColor = false;
        targetColorConfirmed = false;
    }
}
