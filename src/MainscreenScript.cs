/*
 * Runs the main menu. Awake finds the canvas, the settings and player-selection panels, and the
 * NewGame and Continue buttons by name, then wires NewGame to open player selection. Start hides
 * settings and disables Continue.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class MainscreenScript : MonoBehaviour
{
    Button NewGameButton;
    Button ContinueButton;
    Canvas MainCanvas;

    SettingsScript Settings;
    SelectPlayerScript SelectPlayer;

    private void Awake() 
    {
        MainCanvas = GameObject.Find("MainCanvas").GetComponent<Canvas>();
        Settings = MainCanvas.transform.Find("SettingsPanel").GetComponent<SettingsScript>();
        SelectPlayer = MainCanvas.transform.Find("SelectPlayerPanel").GetComponent<SelectPlayerScript>();
        NewGameButton = GameObject.Find("NewGame").GetComponent<Button>();
        // Only NewGame gets a listener in code. OpenSettings and Exit are public, so other objects
        // or scene events can call them.
        NewGameButton.onClick.AddListener(NewGame);
        ContinueButton = GameObject.Find("Continue").GetComponent<Button>();
    }

    private void Start()
    {
        // This runs in Start rather than Awake, so the panel references found in Awake are already
        // set when it is closed.
        Settings.Close();
        // Continue is disabled every time, with no check of saved state.
        ContinueButton.interactable = false;
    }

    public void NewGame()
    {
        SelectPlayer.Show();
    }

    public void OpenSettings()
    {
        Settings.Show();
    }

    public void Exit()
    {
        Application.Quit();
    }
}
