/*
 * Hooks this Button's click to ViewUpdater.SwitchView with the credits view; the listener is added
 * in Start, after Awake has cached both references.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndstateButton : MonoBehaviour
{
    private Button thisButton;
    private ViewUpdater viewUpdater;

    private void Awake()
    {
        thisButton = GetComponent<Button>();
        viewUpdater = FindObjectOfType<ViewUpdater>();
    }

    private void Start()
    {
        thisButton.onClick.AddListener(ActivateCredits);
    }

    private void ActivateCredits()
    {
        viewUpdater.SwitchView(viewUpdater.credits);
    }
}
