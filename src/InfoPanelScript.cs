/*
 * Fills a unit detail panel. Awake resolves every widget by fixed child-object paths, and SetUnit
 * copies a unit's stats, damage and resist modifiers, actions, buffs and debuffs into those
 * widgets. The action, buff and debuff lists share one description text. Each selection callback
 * clears the selection in the other two lists and writes the picked item into that text, so only
 * one item is described at a time. SetUnit must run after Awake, since the widget references are
 * null until then.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InfoPanelScript : MonoBehaviour
{
    public Image UnitImage;
    public TextMeshProUGUI UnitName;

    public TextMeshProUGUI HealthText;
    public TextMeshProUGUI StaminaText;
    public TextMeshProUGUI SpeedText;

    public TextMeshProUGUI CritChanceText;
    public TextMeshProUGUI CritPowerText;

    private ModifiersPanelScript Damages;
    private ModifiersPanelScript Resists;

    private InfoPanelActionsList ActionsList;
    private InfoPanelActionsList BuffList;
    private InfoPanelActionsList DeBuffList;

    private TextMeshProUGUI InfoText;

    /// <summary>
    /// Kept so ActionSelected can ask an action for its description relative to the unit being
    /// shown.
    /// </summary>
    private Unit Unit;

    private void Awake()
    {
        // Lookups go by child name, so renaming any object in the hierarchy makes Find return null
        // and the following call throw; the public fields are overwritten here whatever the
        // Inspector held.
        UnitImage = this.transform.Find("ImagePanel").Find("Image").GetComponent<Image>();
        UnitName = this.transform.Find("NamePanel").Find("Text").GetComponent<TextMeshProUGUI>();

        var main = this.transform.Find("MainStats").transform;
        HealthText = main.Find("HealthPanel").transform.Find("Text").GetComponent<TextMeshProUGUI>();
        StaminaText = main.Find("StaminaPanel").transform.Find("Text").GetComponent<TextMeshProUGUI>();
        SpeedText = main.Find("SpeedPanel").transform.Find("Text").GetComponent<TextMeshProUGUI>();

        CritChanceText = main.Find("CritChancePanel").transform.Find("Text").GetComponent<TextMeshProUGUI>();
        CritPowerText = main.Find("CritPowerPanel").transform.Find("Text").GetComponent<TextMeshProUGUI>();

        var modifiers = this.transform.Find("ModifiersPanel").transform;
        Damages = modifiers.Find("DamagePanel").GetComponent<ModifiersPanelScript>();
        // Amplifiers are shown as plain multipliers, e.g. 1.5 becomes "1.50", while resists below
        // use a percent format, so 0.25 becomes "25%".
        Damages.SetFormat("0.00");
        Resists = modifiers.Find("ResistPanel").GetComponent<ModifiersPanelScript>();
        Resists.SetFormat("0%");

        ActionsList = this.transform.Find("ActionsPanel").transform.Find("ActionView").GetComponent<InfoPanelActionsList>();

        InfoText = this.transform.Find("InfoPanel").transform.Find("ActionView").transform.Find("Viewport").transform.Find("Content").transform.Find("Text").GetComponent<TextMeshProUGUI>();

        BuffList = this.transform.Find("BuffPanel").transform.Find("ActionView").GetComponent<InfoPanelActionsList>();
        DeBuffList = this.transform.Find("DebuffPanel").transform.Find("ActionView").GetComponent<InfoPanelActionsList>();
    }

    public void SetUnit(Unit unit)
    {
        this.Unit = unit;
        UnitImage.sprite = Images.GetSprite(unit.Image);
        UnitName.text = unit.Name;

        // Current and maximum values are split over two lines, e.g. 40 of 55 renders as 40 above
        // (55).
        HealthText.text = $"{unit.GetHp()}\n({unit.GetMaxHp()})";
        StaminaText.text = unit.GetStamina().ToString();
        SpeedText.text = $"{unit.CurrentSpeed}\n({unit.GetMaxSpeed()})";

        // Crit values are stored in thousandths: 125 divides to 0.125 and formats as "12.5%".
        CritChanceText.text = ((double)unit.CritChance / 1000).ToString("0.0%");
        CritPowerText.text = ((double)unit.CritPower / 1000).ToString("0.0%");

        Damages.Set(unit.GetAmplifier);
        Resists.Set(unit.GetResist);

        // The callbacks passed to the lists are how they report a selection back to this panel.
        ActionsList.SetActionsFromUnit(unit, ActionSelected);

        BuffList.SetBuffsFromUnit(unit, true, BuffSelected);
        DeBuffList.SetBuffsFromUnit(unit, false, DebuffSelected);

        // Cleared so a description from the previously shown unit does not stay on screen.
        InfoText.text = string.Empty;
    }

    private void ActionSelected(BattleAction action) 
    {
        DeBuffList.RemoveSelected();
        BuffList.RemoveSelected();
        
        // A null action means the list was deselected, which blanks the description.
        if (action == null)
        {
            InfoText.text = "";
            return;
        }
        InfoText.text = string.Join('\n', action.GetDescription(Unit));
    }

    private void DebuffSelected(IBuff buff)
    {
        ActionsList.RemoveSelected();
        BuffList.RemoveSelected();
        
        if (buff == null)
        {
            InfoText.text = "";
            return;
        }
        InfoText.text = buff.Name + " " + buff.Text;
    }

    private void BuffSelected(IBuff buff)
    {
        ActionsList.RemoveSelected();
        DeBuffList.RemoveSelected();
        
        if (buff == null)
        {
            InfoText.text = "";
            return;
        }
        InfoText.text = buff.Name + " " + buff.Text;
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }
}
