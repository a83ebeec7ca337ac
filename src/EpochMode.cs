/*
 * Carries out a requested epoch-mode switch once buttons are ready. When activatingSwitch is set
 * and the ButtonGenerator reports buttonsFinishedCreating, LateUpdate raises switchEpochMode,
 * flips inEpochMode and clears the request, so it fires once. A new game resets inEpochMode
 * through GameDataUpdater.refreshGame.
 */
using UnityEngine;

public class EpochMode : MonoBehaviour
{
    public event System.Action switchEpochMode;
    public bool activatingSwitch;
    public bool inEpochMode;
    private GameDataUpdater gameDataUpdater;
    private void Awake()
    {
        gameDataUpdater = FindObjectOfType<GameDataUpdater>();
    }

    private void Start()
    {
        gameDataUpdater.refreshGame += newGameResetEpochMode;
    }

    private void LateUpdate()
    {
        if (activatingSwitch == true && FindObjectOfType<ButtonGenerator>() != null && FindObjectOfType<ButtonGenerator>().buttonsFinishedCreating == true)
        {
            switchEpochMode();
            inEpochMode = !inEpochMode;
            activatingSwitch = false;
        }
    }

    private void newGameResetEpochMode()
    {
        inEpochMode = false;
    }
}
