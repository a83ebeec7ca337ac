/*
 * Polls FMOD each frame and loads the Game scene as soon as the Master bank is loaded.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartGameWhenMusicReady : MonoBehaviour
{
    private void Update()
    {
        if (RuntimeManager.HasBankLoaded("Master"))
        {
            Debug.Log("Master Bank Loaded");
            SceneManager.LoadScene("Game");
        }
    }
}
