/*
 * Closes the running player through Application.Quit, which the editor ignores.
 */
using UnityEngine;

public class ExitGame : MonoBehaviour
{
    public void QuitGame()
    {
        Application.Quit();
    }
}
