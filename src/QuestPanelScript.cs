using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class QuestPanelScript : MonoBehaviour
{
    TextMeshProUGUI Title;
    TextMeshProUGUI Description;

    void Awake()
    {
        Title = transform.Find("Title").GetComponent<TextMeshProUGUI>();
        Description = transform.Find("DescriptionView").GetChild(0).GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>();
        transform.Find("Close").GetComponent<Button>().onClick.AddListener(Close);
    }

    /// <summary>
    /// Listeners on "Button" accumulate across calls, so after several quests are shown a press
    /// starts each of them.
    /// </summary>
    public void ShowStartQuest(Quest quest)
    {
        gameObject.SetActive(true);
        Title.text = quest.Name;
        Description.text = quest.Text;
        transform.Find("Button").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                GlobalMapMainScript.Instance.StartQuest(quest);
            }
        );
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
