/*
 * Shows a quest's title and description in a panel whose "Button" starts that quest through
 * GlobalMapMainScript. The Close button hides the panel.
 */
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
        // The description text is three levels down under "DescriptionView", by the first child at
        // each level.
        Description = transform.Find("DescriptionView").GetChild(0).GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>();
        transform.Find("Close").GetComponent<Button>().onClick.AddListener(Close);
    }

    /// <summary>
    /// The listener on "Button" is replaced on each call, so a press starts only the quest shown.
    /// </summary>
    public void ShowStartQuest(Quest quest)
    {
        gameObject.SetActive(true);
        Title.text = quest.Name;
        Description.text = quest.Text;
        transform.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("Button").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                // The closure keeps the quest passed to this call. It is the one
                // GlobalMapMainScript.StartQuest receives.
                GlobalMapMainScript.Instance.StartQuest(quest);
            }
        );
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
