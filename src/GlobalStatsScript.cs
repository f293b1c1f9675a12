/*
 * Shows a panel with a row of player buttons: the main player first, then one button for each
 * member of UserData.Team. Show activates the panel and rebuilds the whole row each time. Clicking
 * a button moves the enlarged "selected" look onto it and passes its Player to SelectPlayer.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalStatsScript : MonoBehaviour
{
    List<PlayerButtonScript> PlayersButtons = new List<PlayerButtonScript>();
    Transform Players;
    PlayerButtonScript SelectedPlayerButton;

    void Awake()
    {
        // Every button that CreatePlayersButtons makes is parented under this "Players" child.
        Players = transform.Find("Players").transform;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        CreatePlayersButtons();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }


    void SelectPlayer(Player player)
    {

    }

    void CreatePlayersButtons()
    {
        // Buttons from an earlier Show are destroyed first, so showing the panel again does not
        // stack a second row.
        foreach (var p in PlayersButtons)
        {
            Destroy(p.gameObject);
        }
        PlayersButtons.Clear();

        var prefab = Resources.Load<GameObject>("Global/Stats/Button");
        var playerBtnObj = Instantiate(prefab, Players);
        var btn = playerBtnObj.GetComponent<PlayerButtonScript>();
        PlayersButtons.Add(btn);
        // Position -1 marks the main player's slot, and PlayerButtonScript places it apart at x
        // -570. Team members get their list index instead.
        btn.Set(UserData.MainPlayer, -1, ClickOnPlayerButton);
        // The main player starts selected. SelectedPlayerButton must be set before any click,
        // because ClickOnPlayerButton calls Select(false) on it.
        btn.Select(true);
        SelectedPlayerButton = btn;

        for (int i = 0; i < UserData.Team.Count; i++)
        {
            var player = UserData.Team[i];
            var memberBtnObj = Instantiate(prefab, Players);
            var memberBtn = memberBtnObj.GetComponent<PlayerButtonScript>();
            PlayersButtons.Add(memberBtn);
            memberBtn.Set(player, i, ClickOnPlayerButton);
        }
    }

    void ClickOnPlayerButton(PlayerButtonScript btn)
    {
        // Clicking the button that is already selected does nothing, so SelectPlayer is not called
        // again for the same player.
        if (SelectedPlayerButton != btn)
        {
            SelectedPlayerButton.Select(false);
            SelectedPlayerButton = btn;
            SelectedPlayerButton.Select(true);
            SelectPlayer(SelectedPlayerButton.Player);
        }
    }
}
