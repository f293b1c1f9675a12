/*
 * Lists the player's started quests in one text block. Each quest gets a numbered name line and,
 * if it has one, an indented progress line. With no started quests, a placeholder line is shown
 * instead.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestInfoPanel : MonoBehaviour
{
    TextMeshProUGUI Text;
    void Awake()
    {
        // The text sits three levels deep under "Quests", by the first child at each level, so
        // reordering that hierarchy breaks this lookup.
        Text = transform.Find("Quests").GetChild(0).GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>();
        transform.Find("Close").GetComponent<Button>().onClick.AddListener(Close);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        List<string> texts = new List<string>();
        if (!UserData.StartedQuests.Any())
        {
            texts.Add("Нет активных квестов");
        }
        else
        {
            for (int i = 0; i < UserData.StartedQuests.Count; i++)
            {
                // Each started-quest entry is used as a key into Quest.Quests, which is read by
                // position with ElementAt.
                var quest = Quest.Quests[UserData.StartedQuests.ElementAt(i)];

                // Numbering starts at 1, with a tab between the number and the name.
                texts.Add($"{i+1}\t{quest.Name}");
                // Indicator is optional. A null delegate, or one that returns null or an empty
                // string, adds no progress line.
                var indicatorStr = quest.Indicator?.Invoke();
                if (!string.IsNullOrEmpty(indicatorStr))
                {
                    texts.Add("\t"+indicatorStr);
                }
            }
        }
        
        // The list is rebuilt from scratch on every Show, so the text always reflects the current
        // started quests.
        Text.text = string.Join('\n', texts);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
