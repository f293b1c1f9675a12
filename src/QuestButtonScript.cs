/*
 * Turns a button into an entry for either an available quest or an ended quest. Each mode sets the
 * label and icon and adds a click handler that asks GlobalMapMainScript.Instance to open the start
 * or end panel for that quest.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class QuestButtonScript : MonoBehaviour
{
    TextMeshProUGUI Text;
    Image Image;

    void Awake()
    {
        Text = transform.Find("Text").GetComponent<TextMeshProUGUI>();
        Image = transform.Find("Image").GetComponent<Image>();
    }

    public void SetAvailableQuest(Quest quest)
    {
        Text.text = quest.StartButtonText;
        Image.sprite = Resources.Load<Sprite>("Images/Atlas/AtlasImages/Quest");
        // The lambda captures the quest, so the click opens the panel for the quest given here.
        // Listeners are added, not cleared, on each call.
        GetComponent<Button>().onClick.AddListener(
            () =>
        {
            GlobalMapMainScript.Instance.ShowQuestStartPanel(quest);
        }
        );
    }

    public void SetEndedQuest(Quest quest)
    {
        Text.text = quest.EndButtonText;
        Image.sprite = Resources.Load<Sprite>("Images/Atlas/AtlasImages/QuestEnded");
        GetComponent<Button>().onClick.AddListener(
            () =>
        {
            GlobalMapMainScript.Instance.ShowQuestEndPanel(quest);
        }
        );
    }
}
