/*
 * Empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class ButtonBorder : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
