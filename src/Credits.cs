/*
 * Plays the credits screen each time it is enabled, and picks one of two paths by comparing the
 * game's current story state with the special ending state. On the normal path a coroutine plays
 * the fade-in, switches to the main menu, and after the fade-out hides the story view and the
 * credits. On the special path, Update lowers the music volume during the fade-in, then the
 * credits music starts and the special-end button appears. FadeOut then runs the same closing
 * steps as the normal path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Credits : MonoBehaviour
{
    [SerializeField]
    GameObject mainMenu;
    [SerializeField]
    AnimationClip fadeInAnim;
    [SerializeField]
    AnimationClip fadeOutAnim;
    [SerializeField]
    LocStoryState specialEndState;
    [SerializeField]
    LocStoryState creditsMusicState;
    [SerializeField]
    GameObject specialEndButton;

    /// <summary>
    /// Components are looked up in Awake, so the scene must contain one ViewUpdater,
    /// GameDataUpdater and MusicUpdater before OnEnable runs.
    /// </summary>
    Animator animator;
    CanvasGroup canvasGroup;
    ViewUpdater viewUpdater;
    GameDataUpdater gameDataUpdater;
    MusicUpdater musicUpdater;

    bool hasCancelledStoryView;
    /// <summary>
    /// Set only by the special path, and while true Update changes the volume every frame.
    /// </summary>
    bool lerpingVolume;
    float time;

    void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        animator = GetComponent<Animator>();
        viewUpdater = FindObjectOfType<ViewUpdater>();
        gameDataUpdater = FindObjectOfType<GameDataUpdater>();
        musicUpdater = FindObjectOfType<MusicUpdater>();
    }

    private void OnEnable()
    {
        if (gameDataUpdater.currentState == specialEndState)
            StartCoroutine(DoSpecialFadeAnim());
        else
            StartCoroutine(DoFadeAnim());
    }

    IEnumerator DoFadeAnim()
    {
        animator.SetTrigger("start");
        hasCancelledStoryView = false;

        // The waits use the clip lengths, so changing a clip's duration also changes when the view
        // switch and hide happen.
        yield return new WaitForSeconds(fadeInAnim.length);
        animator.SetTrigger("fadeOut");
        viewUpdater.SwitchView(mainMenu);

        yield return new WaitForSeconds(fadeOutAnim.length);
        // Both views are hidden only after the fade-out clip has had time to finish.
        viewUpdater.storyView.SetActive(false);
        viewUpdater.credits.SetActive(false);
        animator.StopPlayback();
    }

    IEnumerator DoSpecialFadeAnim()
    {
        animator.SetTrigger("start");
        hasCancelledStoryView = false;
        lerpingVolume = true;
        time = 0;

        yield return new WaitForSeconds(fadeInAnim.length);
        lerpingVolume = false;
        // Volume goes back to full before the credits music starts, because the fade left it near
        // zero.
        musicUpdater.currentMusicState.setVolume(1);
        musicUpdater.UpdateMusicEvent(creditsMusicState);

        specialEndButton.SetActive(true);
    }

    private void Update()
    {
        if (lerpingVolume)
        {
            // The fraction is time / fadeInAnim.length, e.g. 1s into a 2s clip gives half the
            // state's volume.
            musicUpdater.currentMusicState.setVolume(Mathf.Lerp(gameDataUpdater.currentState.stateMusic.musicVolume, 0 ,time / fadeInAnim.length));
            // Time is advanced after setting the volume, so the first frame uses fraction 0 and
            // plays the state's full volume.
            time += Time.deltaTime;
        }
    }

    /// <summary>
    /// A public void wrapper, so a UI event can start the FadeOut coroutine.
    /// </summary>
    public void DoFadeOut()
    {
        StartCoroutine(FadeOut());
    }

    public IEnumerator FadeOut()
    {
        animator.SetTrigger("fadeOut");
        viewUpdater.SwitchView(mainMenu);

        yield return new WaitForSeconds(fadeOutAnim.length);
        viewUpdater.storyView.SetActive(false);
        viewUpdater.credits.SetActive(false);
        animator.StopPlayback();
    }
}
