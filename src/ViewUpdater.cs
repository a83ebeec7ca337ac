/*
 * Tracks which top-level UI view is current and toggles the shared non-menu view depending on
 * whether the main menu is showing.
 */
using UnityEngine;

public class ViewUpdater : MonoBehaviour
{
    [SerializeField]
    public GameObject mainMenu;
    [SerializeField]
    public GameObject nonMenuView;
    [SerializeField]
    public GameObject storyView;
    [SerializeField]
    public GameObject epochListView;
    [SerializeField]
    public GameObject credits;

    GameDataUpdater dataUpdater;

    public GameObject currentView;
    bool disableCurrent;

    private void Awake()
    {
        dataUpdater = FindObjectOfType<GameDataUpdater>();
    }

    void Start()
    {
        currentView = mainMenu;
    }
    public void SetDisable()
    {
        // SwitchView does not hide the previous view, so callers hide views through this or
        // directly.
        currentView.SetActive(false);
    }
    public void SwitchView(GameObject nextView)
    {
        currentView = nextView;
        currentView.SetActive(true);
        // Any view other than mainMenu turns nonMenuView on, and mainMenu turns it off.
        if (currentView == mainMenu)
            nonMenuView.SetActive(false);
        else if (currentView != mainMenu)
            nonMenuView.SetActive(true);
    }
}
