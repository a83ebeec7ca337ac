/*
 * Plays one FMOD event instance at a time, held in currentMusicState. Update starts the menu music
 * once each time the main menu view becomes current. UpdateMusicEvent switches to a state's event
 * when it differs from the one playing or after music was stopped, and LoadMusicEvent restarts a
 * loaded state's event unconditionally. Each switch stops the old instance with fade-out, releases
 * it, then creates and starts a new one, setting the state's volume in the story paths.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicUpdater : MonoBehaviour
{
    [EventRef] public string menuMusicEvent;
    private string currentMusicEventRef;
    public EventInstance currentMusicState;
    private FMOD.Studio.System studioSystem;
    private ViewUpdater viewUpdater;
    private bool musicCancelled;
    bool menuMusicActivated;

    private void Awake()
    {
        viewUpdater = FindObjectOfType<ViewUpdater>();
    }

    

    private void Update()
    {
        if (viewUpdater.currentView == viewUpdater.mainMenu)
        {
            // The latch is cleared whenever another view is current, so coming back to the menu
            // restarts the menu event.
            if (menuMusicActivated == false)
            {
                currentMusicEventRef = menuMusicEvent;
                StopStoryMusic();
                // Release lets FMOD free the old instance once its fade-out has finished.
                currentMusicState.release();
                currentMusicState = RuntimeManager.CreateInstance(menuMusicEvent);
                currentMusicState.start();
                menuMusicActivated = true;
            }
        }
        else
        {
            menuMusicActivated = false;
        }
    }

    public void UpdateMusicEvent(LocStoryState state)
    {
        LocStoryState.StateMusic stateMusic = state.stateMusic;

        if (stateMusic.ReturnHasMusic())
        {
            if (stateMusic.musicStateEvent != null)
            {
                // If states A and B both use event X, moving from A to B keeps X playing. A, then
                // a state without music, then a state using X restarts X, because musicCancelled
                // forces it even though the reference is unchanged.
                if (stateMusic.musicStateEvent != currentMusicEventRef || musicCancelled == true)
                {
                    currentMusicEventRef = stateMusic.musicStateEvent;
                    StopStoryMusic();
                    currentMusicState.release();
                    currentMusicState = RuntimeManager.CreateInstance(stateMusic.musicStateEvent);
                    currentMusicState.setVolume(stateMusic.musicVolume);
                    currentMusicState.start();
                    musicCancelled = false;
                }
            }
        }
        else
        {
            // Stopping keeps currentMusicEventRef, which is why musicCancelled is needed to
            // restart the same event later.
            StopStoryMusic();
            musicCancelled = true;
        }
    }

    public void LoadMusicEvent(LocStoryState state)
    {
        LocStoryState.StateMusic stateMusic = state.stateMusic;

        if (stateMusic.ReturnHasMusic() == true)
        {
            if (stateMusic.musicStateEvent != null)
            {
                currentMusicEventRef = stateMusic.musicStateEvent;
                StopStoryMusic();
                currentMusicState.release();
                currentMusicState = RuntimeManager.CreateInstance(stateMusic.musicStateEvent);
                currentMusicState.setVolume(stateMusic.musicVolume);
                currentMusicState.start();
            }
        }
    }

    public void StopStoryMusic()
    {
        currentMusicState.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
    }
    

    public void UpdateMusicEventParam(string name, float value)
    {
        currentMusicState.setParameterByName(name, value);
    }

    public bool ReturnMasterBanksHaveLoaded()
    {
        // True only when both the Master bank and its strings bank are loaded.
        if (RuntimeManager.HasBankLoaded("Master") && RuntimeManager.HasBankLoaded("Master.strings"))
        {
            return true;
        }
        return false;
        
    }
}
