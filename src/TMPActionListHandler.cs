/*
 * Renders a unit's actions as clickable TextMeshPro links that expand or collapse. SetUnit resets
 * one open flag per action index and draws the text. DrawText rebuilds the whole text from those
 * flags. A click on a link toggles that action's flag and redraws. An expanded entry shows an up
 * arrow followed by three fixed extra lines.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class TMPActionListHandler : MonoBehaviour, IPointerClickHandler
{
    private TMPro.TextMeshProUGUI Text;

    private Unit Unit;

    /// <summary>
    /// Keyed by each action's position in Unit.Actions, so the indexes used here must match those
    /// in DrawText.
    /// </summary>
    private Dictionary<int, bool> ActionStates;
    private void Awake()
    {
        Text = GetComponent<TMPro.TextMeshProUGUI>();
    }

    public void SetUnit(Unit unit) 
    {
        Unit = unit;
        ActionStates = new Dictionary<int, bool>();
        var actions = Unit.Actions.ToList();
        for (int i = 0;  i< actions.Count; i++)
        {
            ActionStates.Add(i, false);
        }
        DrawText();
    }

    private void DrawText()
    {
        var actions = Unit.Actions.ToList();
        var list = new List<string>();
        for (int i = 0; i < actions.Count; i++)
        {
            if (!ActionStates[i])
            {
                list.Add($"<link=\"action{i}\">{actions[i].Template.Name} <sprite name=\"DownArrow\"></link>");
            }
            else
            {
                list.Add($"<link=\"action{i}\">{actions[i].Template.Name} <sprite name=\"UpArrow\"></link>");
                list.Add($"Описание1");
                list.Add($"Описание2");
                list.Add($"Описание3");
            }
        }
        Text.text = string.Join('\n', list);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Returns -1 when the pointer is over no link, so clicks elsewhere on the text are
        // ignored.
        var linkIndex = TMPro.TMP_TextUtilities.FindIntersectingLink(Text, Input.mousePosition, Camera.main);
        if (linkIndex != -1)
        {
            var linkInfo = Text.textInfo.linkInfo[linkIndex];

            var linkId = linkInfo.GetLinkID();

            // Link ids are "action" plus the index, so skipping the six-letter prefix turns
            // "action2" into 2.
            int actionIndex = int.Parse(linkId.Substring(6));

            ActionStates[actionIndex] = !ActionStates[actionIndex];

            DrawText();
        }
    }
}
