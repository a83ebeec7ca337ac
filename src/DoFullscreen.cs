/*
 * Shows a fullscreen-toggle button whose sprite follows the window mode, and flips that mode when
 * ChangeFullscreen is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class DoFullscreen : MonoBehaviour
{
    [SerializeField]
    Sprite fullScreenImage;
    [SerializeField]
    Sprite reverseFullScreenImage;
    Button thisButton;
    ViewUpdater viewUpdater;
    Image thisButtonImage;
    bool colorChangedToBlack;

    void Awake()
    {
        thisButton = GetComponent<Button>();
        viewUpdater = FindObjectOfType<ViewUpdater>();
        thisButtonImage = GetComponent<Image>();
    }
    void Start()
    {
        // Update sets the sprite again every frame from Screen.fullScreen, so this only covers the
        // time before the first Update.
        thisButton.image.overrideSprite = fullScreenImage;
    }

    // Update is called once per frame
    void Update()
    {
        if (Screen.fullScreen)
        {
            thisButton.image.overrideSprite = reverseFullScreenImage;
        }
        else
        {
            thisButton.image.overrideSprite = fullScreenImage;
        }
    }

    public void ChangeFullscreen()
    {
        // The icon changes on a later frame, when Update reads the new mode.
        Screen.fullScreen = !Screen.fullScreen;
    }
}
