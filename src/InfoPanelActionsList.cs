/*
 * Builds a row of tiles under Viewport/Content/Panel, either for a unit's actions or for its buffs
 * filtered by IsBuff, and tracks one selected tile of each kind. Each rebuild destroys the
 * previous tiles of that kind. A tile click toggles its selection and reports the chosen action or
 * buff, or null on deselect, through the callback given to the last Set call. Action tiles and
 * buff tiles share the same panel and the same positions.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class InfoPanelActionsList : MonoBehaviour
{
    private RectTransform PanelTransform;
    
    private List<InfoPanelOneActionScript> Actions = new List<InfoPanelOneActionScript>();
    private List<InfoPanelBuffScript> Buffs = new List<InfoPanelBuffScript>();

    private System.Action<BattleAction> ClickActionEvent;
    private InfoPanelOneActionScript LastClickedAction;
    
    private System.Action<IBuff> ClickBuffEvent;
    private InfoPanelBuffScript LastClickedBuff;

    private void Awake()
    {
        PanelTransform = transform.Find("Viewport").transform.Find("Content").transform.Find("Panel").GetComponent<RectTransform>();
    }

    /// <summary>
    /// Clears both selections without calling either callback.
    /// </summary>
    public void RemoveSelected()
    {
        if (LastClickedAction != null) {
            LastClickedAction.Select(false);
            LastClickedAction = null;
        }

        if (LastClickedBuff != null) {
            LastClickedBuff.Select(false);
            LastClickedBuff = null;
        }
    }
    
    public void SetActionsFromUnit(Unit unit, System.Action<BattleAction> clickActionEvent)
    {
        ClickActionEvent = clickActionEvent;
        
        foreach (var panelAction in Actions) {
            Destroy(panelAction.gameObject);
        }
        Actions.Clear();

        for (int i = 0; i < unit.Actions.Count; i++) {
            var action = unit.Actions[i];
            var actionGameObject = Instantiate(Prefabs.InfoPanelAction, PanelTransform);
            var actionScript = actionGameObject.GetComponent<InfoPanelOneActionScript>();

            actionScript.SetAction(action, i, ActionClicked);
            // Tile i sits at x = 50 + 105·i, leaving a 5-unit gap after each 100-wide slot.
            actionGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(50 + i*105, 0, 0);
            Actions.Add(actionScript);
        }

        // The width is count·100 plus (count−1)·5 for the gaps. Three actions give 310; with no
        // actions the −5 is clamped to 0.
        PanelTransform.sizeDelta = new Vector2(Mathf.Clamp(unit.Actions.Count * 100 + (unit.Actions.Count-1) * 5,0,float.MaxValue),100);
    }

    private void ActionClicked(int position)
    {
        // The index comes from the tile's closure. Values past the current list are ignored.
        if (position >= Actions.Count) {
            return;
        }
        
        var action = Actions[position];

        // Clicking the selected tile again deselects it and reports null.
        if (action == LastClickedAction) {
            LastClickedAction.Select(false);
            LastClickedAction = null;
            ClickActionEvent(null);
            return;
        }
        
        // Only one action tile is selected at a time.
        if (LastClickedAction != null) {
            LastClickedAction.Select(false);
        }
        
        action.Select(true);
        LastClickedAction = action;
        ClickActionEvent(action.Action);
    }

    public void SetBuffsFromUnit(Unit unit, bool buffs, System.Action<IBuff> clickBuffEvent)
    {
        ClickBuffEvent = clickBuffEvent;
        
        foreach (var panelBuff in Buffs) {
            Destroy(panelBuff.gameObject);
        }
        Buffs.Clear();

        // Keeps the entries whose IsBuff equals the buffs flag, so one call shows one of the two
        // groups, indexed from 0 within that group.
        var filteredBuffs = unit.BuffList.Where(t => t.IsBuff == buffs).ToList();
        for (int i = 0; i < filteredBuffs.Count; i++) {
            var buff = filteredBuffs[i];
            var buffGameObject = Instantiate(Prefabs.InfoPanelBuff, PanelTransform);
            var buffScript = buffGameObject.GetComponent<InfoPanelBuffScript>();

            buffScript.SetBuff(buff, i, BuffClicked);
            buffGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(50 + i*105, 0, 0);
            Buffs.Add(buffScript);
        }

        PanelTransform.sizeDelta = new Vector2(Mathf.Clamp(filteredBuffs.Count * 100 + (filteredBuffs.Count-1) * 5,0,float.MaxValue),100);
    }
    
    private void BuffClicked(int position)
    {
        if (position >= Buffs.Count) {
            return;
        }
        
        var buff = Buffs[position];

        // Follows the same toggle rules as ActionClicked, but reports IBuff values.
        if (buff == LastClickedBuff) {
            LastClickedBuff.Select(false);
            LastClickedBuff = null;
            ClickBuffEvent(null);
            return;
        }
        
        if (LastClickedBuff != null) {
            LastClickedBuff.Select(false);
        }
        
        buff.Select(true);
        LastClickedBuff = buff;
        ClickBuffEvent(buff.Buff);
    }
}
