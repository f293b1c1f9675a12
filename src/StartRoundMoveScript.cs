/*
 * Shows a round-start entry in the queue, displaying the CommonInfo text, which the move queue
 * fills with the round number.
 */
using Assets;
using TMPro;
using UnityEngine;

public class StartRoundMoveScript : MonoBehaviour
{
    TextMeshProUGUI RoundText;

    void Awake()
    {
        var canvas = transform.Find("Canvas");

        var round = canvas.transform.Find("Round");

        RoundText = round.GetComponent<TextMeshProUGUI>();

    }

    public void SetUnitMove(MoveQueueScript.UnitMove unitMove)
    {
        RoundText.text = unitMove.CommonInfo;
    }
}
