/*
 * Shows the player's owned items as a clickable list next to the selected item's stats, and sells
 * items one unit at a time. The list text carries TextMeshPro link tags whose IDs are equipment
 * keys. ItemsTextClickHandler passes a clicked ID to ShowEquipment, which looks up Data.Equipments
 * and sets SelectedEquipment. SellItem acts on that selection: it lowers the count in
 * UserData.Equipments and pays out through GlobalMapMainScript.ChangeMoney, which animates the
 * header money.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InventoryScript : MonoBehaviour
{
    // Панель предметов.
    private TextMeshProUGUI ItemsText;
    // Панель описания.
    private TextMeshProUGUI DescrText;
    // Кнопка продажи.
    private Button SellBtn;
    private Equipment SelectedEquipment;
    private void Awake()
    {
        ItemsText = transform.Find("Items").GetChild(0).GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>();
        // The click handler on the list text sends the link ID of each clicked name to
        // ShowEquipment.
        ItemsText.GetComponent<ItemsTextClickHandler>().ClickHandler = ShowEquipment;

        DescrText = transform.Find("Description").GetChild(0).GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>();
        SellBtn = transform.Find("SellBtn").GetComponent<Button>();
        // Selling stays disabled until an item with a Price stat is shown.
        SellBtn.interactable = false;
        SellBtn.onClick.AddListener(SellItem);
    }

    public void Show()
    {
        gameObject.SetActive(true);       
        CreateItemsText();
        // An empty ID fails to parse, so each time the panel opens it starts with no selection and
        // an empty description.
        ShowEquipment("");
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    private void SellItem()
    {
        if (SelectedEquipment == null)
            return;
        // Items without a Price stat cannot be sold, matching the button state set in
        // ShowEquipment.
        if (!SelectedEquipment.Stats.ContainsKey(EquipmentStat.Price))
            return;
        int cost = SelectedEquipment.Stats[EquipmentStat.Price];
        UserData.Equipments[SelectedEquipment.Id] -= 1;
        // The key is removed once the count reaches zero. The item then disappears from the list,
        // and an empty dictionary shows the empty-list text.
        if (UserData.Equipments[SelectedEquipment.Id] == 0)
            UserData.Equipments.Remove(SelectedEquipment.Id);
        GlobalMapMainScript.Instance.ChangeMoney(cost);
        CreateItemsText();
        // While units remain, the same item stays selected and its description is rebuilt. After
        // the last unit, the selection is cleared.
        if (UserData.Equipments.ContainsKey(SelectedEquipment.Id))
            ShowEquipment(SelectedEquipment.Id.ToString());
        else
        {
            SelectedEquipment = null;
            DescrText.text = "";
            SellBtn.interactable = false;
        }
    }

    private void CreateItemsText()
    {
        if (UserData.Equipments.Count == 0)
        {
            ItemsText.text = "Пусто";
        }
        else
        {
            List<string> strings = new List<string>();
            strings.Add("Кол.\tНазвание");
            foreach (var item in UserData.Equipments)
            {
                Equipment equipment = Data.Equipments[item.Key];
                // Each row is the count, a tab, and the name wrapped in a link whose ID is the
                // equipment key. ShowEquipment parses that key back to an int.
                strings.Add($"{item.Value}\t<link={item.Key}>{equipment.Name}</link>");
            }
            ItemsText.text = string.Join('\n', strings);
        }
    }

    public void ShowEquipment(string id)
    {
        // The state is reset first, so each early return below leaves nothing selected and selling
        // disabled.
        DescrText.text = "";
        SellBtn.interactable = false;
        SelectedEquipment = null;
        if (!int.TryParse(id, out int idVal))
            return;
        Data.Equipments.TryGetValue(idVal, out Equipment equipment);
        if (equipment == null)
            return;
        SelectedEquipment = equipment;
        List<string> strings = new List<string>();
        strings.Add(equipment.Name);
        strings.Add("Параметры:");
        foreach (var stat in equipment.Stats)
        {
            // Stats outside these cases, including Price, are skipped in this loop. Price is added
            // last, below.
            switch (stat.Key) 
            {
                case EquipmentStat.SlashingDamage:
                    strings.Add($"Рубящий урон: {stat.Value}");
                    break;
                case EquipmentStat.PiercingDamage:
                    strings.Add($"Колющий урон: {stat.Value}");
                    break;
                case EquipmentStat.CrushingDamage:
                    strings.Add($"Дробящий урон: {stat.Value}");
                    break;
                case EquipmentStat.PoisonDamage:
                    strings.Add($"Урон ядом: {stat.Value}");
                    break;
                case EquipmentStat.FireDamage:
                    strings.Add($"Огненный урон: {stat.Value}");
                    break;
                case EquipmentStat.EnergyDamage:
                    strings.Add($"Энергетический урон: {stat.Value}");
                    break;
                case EquipmentStat.IceDamage:
                    strings.Add($"Ледяной урон: {stat.Value}");
                    break;
                case EquipmentStat.SaintDamage:
                    strings.Add($"Святой урон: {stat.Value}");
                    break;
                case EquipmentStat.DarkDamage:
                    strings.Add($"Тёмный урон: {stat.Value}");
                    break;
                case EquipmentStat.ParryPower:
                    strings.Add($"Сила парирования: {stat.Value}");
                    break;
                case EquipmentStat.ParryChance:
                    strings.Add($"Шанс парирования: {stat.Value}");
                    break;
                case EquipmentStat.DodgeChance:
                    strings.Add($"Шанс уклонения: {stat.Value}");
                    break;
            }
        }
        if (equipment.Stats.ContainsKey(EquipmentStat.Price))
        {
            strings.Add($"Стоимость: {equipment.Stats[EquipmentStat.Price]}");
            // Only priced items enable the sell button.
            SellBtn.interactable = true;
        }
        DescrText.text = string.Join('\n', strings);
    }
}
