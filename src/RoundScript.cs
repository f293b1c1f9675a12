/*
 * Shows the current round number in the child text at Canvas/RoundText, which stays blank until
 * SetRound is called.
 */
using Assets;
using TMPro;
using UnityEngine;

public class RoundScript : MonoBehaviour
{
    TextMeshProUGUI RoundText;

    void Awake()
    {
        var canvas = transform.Find("Canvas");

        RoundText = canvas.transform.Find("RoundText").GetComponent<TextMeshProUGUI>();
        RoundText.text = "";
    }

    public void SetRound(int round)
    {
        RoundText.text = round.ToString();
    }
}
