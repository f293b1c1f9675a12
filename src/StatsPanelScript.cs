/*
 * Caches the text fields for five main stats: health, stamina, speed, crit chance and crit power.
 * It also caches two ModifiersPanelScript panels, one for damage and one for resists, and gives
 * each its format string. All lookups go by child name, so renaming a panel in the hierarchy
 * breaks Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StatsPanelScript : MonoBehaviour
{
    TextMeshProUGUI HealthText;
    TextMeshProUGUI StaminaText;
    TextMeshProUGUI SpeedText;
    TextMeshProUGUI CritChanceText;
    TextMeshProUGUI CritPowerText;

    ModifiersPanelScript Damages;
    ModifiersPanelScript Resists;

    void Awake()
    {
        var mainStatsPanel = transform.Find("MainStats").transform;
        HealthText = mainStatsPanel.Find("HealthPanel").transform.Find("Text").GetComponent<TextMeshProUGUI>();
        StaminaText = mainStatsPanel.Find("StaminaPanel").transform.Find("Text").GetComponent<TextMeshProUGUI>();
        SpeedText = mainStatsPanel.Find("SpeedPanel").transform.Find("Text").GetComponent<TextMeshProUGUI>();
        CritChanceText = mainStatsPanel.Find("CritChancePanel").transform.Find("Text").GetComponent<TextMeshProUGUI>();
        CritPowerText = mainStatsPanel.Find("CritPowerPanel").transform.Find("Text").GetComponent<TextMeshProUGUI>();

        var additionStatPanel = transform.Find("ModifiersPanel").transform;
        Damages = additionStatPanel.Find("DamagePanel").GetComponent<ModifiersPanelScript>();
        // The damage panel gets a two-decimal format and the resist panel a percent format. Both
        // are set once here, before any values are shown.
        Damages.SetFormat("0.00");
        Resists = additionStatPanel.Find("ResistPanel").GetComponent<ModifiersPanelScript>();
        Resists.SetFormat("0%");
    }
}
