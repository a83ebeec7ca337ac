using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LerpColorTest : MonoBehaviour
{
    void Start()
    {
        // Runs once, moving the color only a fraction of one frame's step toward white.
        GetComponent<Image>().color = Color.Lerp(GetComponent<Image>().color, Color.white, .5f * Time.deltaTime);
    }
}
