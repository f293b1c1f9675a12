using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows one value per damage type in a grid of text widgets. Awake maps nine damage types to child
/// text components found by each type's name. SetFormat picks the numeric format string, and either
/// Set overload writes the formatted values. SetFormat should come before Set, since a null Format
/// falls back to the default float formatting.
/// </summary>
public class ModifiersPanelScript : MonoBehaviour
{

    private Dictionary<DamageTypes, TextMeshProUGUI> Texts;

    private string Format;

    private void Awake()
    {
        Texts = new Dictionary<DamageTypes, TextMeshProUGUI>();
        Texts.Add(DamageTypes.Slashing, this.transform.Find("Slashing").transform.Find("Text").GetComponent<TextMeshProUGUI>());
        Texts.Add(DamageTypes.Piercing, this.transform.Find("Piercing").transform.Find("Text").GetComponent<TextMeshProUGUI>());
        Texts.Add(DamageTypes.Crushing, this.transform.Find("Crushing").transform.Find("Text").GetComponent<TextMeshProUGUI>());
        Texts.Add(DamageTypes.Fire, this.transform.Find("Fire").transform.Find("Text").GetComponent<TextMeshProUGUI>());
        Texts.Add(DamageTypes.Energy, this.transform.Find("Energy").transform.Find("Text").GetComponent<TextMeshProUGUI>());
        Texts.Add(DamageTypes.Ice, this.transform.Find("Ice").transform.Find("Text").GetComponent<TextMeshProUGUI>());
        Texts.Add(DamageTypes.Poison, this.transform.Find("Poison").transform.Find("Text").GetComponent<TextMeshProUGUI>());
        Texts.Add(DamageTypes.Saint, this.transform.Find("Saint").transform.Find("Text").GetComponent<TextMeshProUGUI>());
        Texts.Add(DamageTypes.Dark, this.transform.Find("Dark").transform.Find("Text").GetComponent<TextMeshProUGUI>());
    }

    public void SetFormat(string format)
    {
        Format = format;
    }

    /// <summary>
    /// Only the keys present in values are updated; a key outside the nine registered in Awake
    /// makes the indexer throw.
    /// </summary>
    public void Set(Dictionary<DamageTypes, float> values)
    {
        foreach (var item in values)
        {
            Texts[item.Key].text = item.Value.ToString(Format);
        }
    }

    /// <summary>
    /// Writes every type that Common.GetDamageTypes returns, so each one must be among the nine
    /// keys added in Awake.
    /// </summary>
    public void Set(System.Func<DamageTypes, float> getFunc)
    {
        foreach (var item in Common.GetDamageTypes())
        {
            Texts[item].text = getFunc(item).ToString(Format);
        }
    }
}
