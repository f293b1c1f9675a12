/*
 * Lays out a horizontal row of action cards under this object and later clears them, with each
 * step run by a staggered coroutine. PlaceActions builds one card per UnitBattleAction and
 * registers it with CanvasClickScript. Two later passes then set each card's look. RemoveActions
 * switches actions off, then destroys every card whose action ended up disabled. The ActionScripts
 * list is the shared record of live cards that both coroutines read and change.
 */
using static Battle;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ActionListScript : MonoBehaviour
{
    private List<ActionScript> ActionScripts = new List<ActionScript>();

    public void PlaceActions(List<UnitBattleAction> actions)
    {
        StartCoroutine(PlaceActionsCoroutine(actions));
    }

    /// <summary>
    /// Every enabled action except the one passed (matched by reference) is switched off; with the
    /// default null, all of them are. Cards whose action was already disabled are removed as well.
    /// </summary>
    public void RemoveActions(UnitBattleAction unitActionNotRemove = null)
    {
        foreach(ActionScript actionScript in ActionScripts)
        {
            if (actionScript.UnitAction.IsEnabled && actionScript.UnitAction != unitActionNotRemove)
                actionScript.UnitAction.IsEnabled = false;
        }
        StartCoroutine(RemoveActionsCoroutine());
    }

    private IEnumerator RemoveActionsCoroutine()
    {
        // Click registration is cleared at once, before the staggered destruction starts.
        CanvasClickScript.Instance.ClearActions();
        // The loop removes entries from ActionScripts, so it walks a copy and the indices it reads
        // do not shift under it.
        List<ActionScript> actionsCopy = new List<ActionScript>(ActionScripts);
        for(int i = 0; i < actionsCopy.Count; i++)
        {
            ActionScript actionScript = actionsCopy[i];
            if (!actionScript.UnitAction.IsEnabled)
            {
                Destroy(actionScript.gameObject);
                ActionScripts.Remove(actionScript);
                yield return new WaitForSeconds(0.1f);
            }

        }
    }
    private IEnumerator PlaceActionsCoroutine(List<UnitBattleAction> actions)
    {
        for (int i = 0; i < actions.Count; i++)
        {
            UnitBattleAction unitAction = actions[i];
            GameObject obj = Instantiate(Prefabs.Action, transform);
            ActionScript actionScript = obj.GetComponent<ActionScript>();
            ActionScripts.Add(actionScript);
            CanvasClickScript.Instance.AddAction(actionScript);
            actionScript.SetAction(unitAction);
            // Centres the row on x = 0 with 2.5 units between cards; for 4 actions x goes -3.75,
            // -1.25, 1.25, 3.75.
            obj.transform.localPosition = new Vector2(i * 2.5f - (actions.Count - 1) * 1.25f, 0);
            yield return new WaitForSeconds(0.05f);
        }
        // Second pass: cards of actions lacking resources get their state first, 0.05 s apart; the
        // third pass then handles the rest, 0.1 s apart.
        for (int i = 0; i < actions.Count; i++)
        {
            UnitBattleAction action = actions[i];
            if (action.NoResources)
            {
                // First finds the card made in the first pass; if the same action object appears
                // twice in the list, both lookups return the earlier card.
                ActionScript actionScript = ActionScripts.First(t => t.UnitAction == action);
                actionScript.SetNoResources();
                yield return new WaitForSeconds(0.05f);
            }
        }
        for (int i = 0; i < actions.Count; i++)
        {
            UnitBattleAction action = actions[i];
            if (!action.NoResources)
            {
                ActionScript actionScript = ActionScripts.First(t => t.UnitAction == action);
                if (action.IsEnabled)
                    actionScript.SetActive();
                else
                    actionScript.SetDisabled();
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
