/*
 * Stores and shows a battle's combat log. LogMessage pairs a text with a level and an optional
 * side. The static helpers build messages with bold and color rich-text tags and append them to
 * the current battle through BattleController.Instance, so they need an active battle. The panel
 * maps each level to a toggle under the Buttons child. Refresh rebuilds the whole text from the
 * levels whose toggles are on, newest entry first, whenever a toggle changes or the panel is
 * activated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One log entry; a null Side leaves the whole message uncolored when shown.
/// </summary>
public struct LogMessage
{
    public LogLevel Level;
    public string Message;
    public Side.Sides? Side;

    public LogMessage(LogLevel level, Side.Sides? side, string message)
    {
        Level = level;
        Side = side;
        Message = message;
    }
}

public class LogPanelScript : MonoBehaviour {

    private TextMeshProUGUI Text;

    /// <summary>
    /// One toggle per log level, filled in Awake; Refresh reads only these toggles.
    /// </summary>
    private Dictionary<LogLevel, Toggle> Buttons = new Dictionary<LogLevel, Toggle>();

    private void Awake()
    {
        Text = this.transform.Find("ScrollView").transform.Find("Viewport").transform.Find("Content").transform.Find("Text").GetComponent<TextMeshProUGUI>();
        AddLogToggle(LogLevel.Start);
        AddLogToggle(LogLevel.Actions);
        AddLogToggle(LogLevel.Events);
        AddLogToggle(LogLevel.Stamina);
        AddLogToggle(LogLevel.Select);
        AddLogToggle(LogLevel.Calculating);
        AddLogToggle(LogLevel.Splitter);
        this.transform.Find("CloseImage").GetComponent<Button>().onClick.AddListener(Close);
    }

    private void AddLogToggle(LogLevel logLevel)
    {
        // The toggle is found by the enum name, e.g. LogLevel.Stamina needs a child named
        // "Stamina"; Refresh relies on that same object name to parse the level back.
        var toggle = this.transform.Find("Buttons").transform.Find(logLevel.ToString()).GetComponent<Toggle>();
        // The new value is ignored because Refresh rereads the state of every toggle.
        toggle.onValueChanged.AddListener(isOn => { Refresh(); });
        Buttons.Add(logLevel, toggle);
    }

    private void Refresh()
    {
        // Enum.Parse throws if a toggle object's name is not a LogLevel name.
        var levels = Buttons.Values.Where(t => t.isOn).Select(t => (LogLevel)Enum.Parse(typeof(LogLevel), t.name)).ToList();
        // Entries are filtered by enabled level and then reversed, so the latest entry appears at
        // the top of the text.
        var items = BattleController.Instance.Battle.Logs
            .Where(t => levels.Contains(t.Level))
            .Select(t => 
            {
                // Left side is green and right side pink, the same colors ColorTag and ColorBySide
                // use.
                if (t.Side == Side.Sides.Left)
                {
                    return $"<color=green>{t.Message}</color>";
                }
                else if (t.Side == Side.Sides.Right)
                {
                    return $"<color=#FF77FF>{t.Message}</color>";
                }                
                return t.Message;
            })
            .Reverse();
        Text.text = string.Join('\n', items);
    }

    /// <summary>
    /// Refresh runs on activation so the text includes logs added while the panel was hidden.
    /// </summary>
    public void Activate()
    {
        this.gameObject.SetActive(true);
        Refresh();
    }

    /// <summary>
    /// Shared by BattleStartInfo and AddSplitter as the separator entry.
    /// </summary>
    static string Splitter = "-----------";

    /// <summary>
    /// Builds a single multi-line Start entry listing every unit of both sides with position and
    /// hp. Units are numbered from 1, so the third unit in a side's dictionary is shown as 3. Side
    /// is null, so the entry is not colored as a whole.
    /// </summary>
    public static void BattleStartInfo(Battle battle)
    {
        var result = new List<string>();

        result.Add(Splitter);
        result.Add("Подготовка к бою");        
        result.Add("Юниты зелёной команды:");
        for (int i = 0; i < battle.Sides[Side.Sides.Left].Units.Count; i++)
        {
            var unit = battle.Sides[Side.Sides.Left].Units.Values.ElementAt(i);
            result.Add($"Юнит {(i+1)}: {unit.Name}, Позиция {unit.Position.X}-{unit.Position.Y}, " +
                $"хп {unit.GetHp()}/{unit.GetMaxHp()}");
        }

        result.Add("Юниты красной команды:");
        for (int i = 0; i < battle.Sides[Side.Sides.Right].Units.Count; i++)
        {
            var unit = battle.Sides[Side.Sides.Right].Units.Values.ElementAt(i);
            result.Add($"Юнит {(i+1)}: {unit.Name}, Позиция {unit.Position.X}-{unit.Position.Y}, " +
                $"хп {unit.GetHp()}/{unit.GetMaxHp()}");
        }

        BattleController.Instance.Battle.AddLog(new LogMessage(LogLevel.Start, null, string.Join('\n', result)));
    }

    /// <summary>
    /// Unlike most helpers here, this and AddBattleStartLog append straight to Logs instead of
    /// going through AddLog.
    /// </summary>
    public static void AddSplitter()
    {
        BattleController.Instance.Battle.Logs.Add(new LogMessage(LogLevel.Splitter, null, Splitter));
    }

    public static void AddBattleStartLog()
    {
        BattleController.Instance.Battle.Logs.Add(new LogMessage(LogLevel.Events, null, $"Начало боя"));
    }

    public static void RoundStart(int roundId)
    {
        BattleController.Instance.Battle.AddLog(new LogMessage(LogLevel.Events, null, $"Начало раунда {roundId}"));
    }

    public static void UnitStartRound(Unit unit, int staminaBefore, int staminaAfter) 
    {
        BattleController.Instance.Battle.AddLog(new LogMessage(LogLevel.Stamina, unit.Position.Side,
        $"{B(unit.Name)} {unit.Position} Восстановление стамины в начале раунда: {staminaBefore}->{staminaAfter}"));
    }

    /// <summary>
    /// ColorTag opens a color tag that the closing tag after Target ends, so only the target text
    /// takes the target side's color.
    /// </summary>
    public static void UseTargetSkill(Unit unit, Position Target, Battle.UnitBattleAction action) 
    {
        BattleController.Instance.Battle.AddLog(new LogMessage(LogLevel.Actions, unit.Position.Side, 
            $"{B(unit.Name)} {unit.Position} использует навык {B(action.Action.Template.Name)} на цели {ColorTag(Target)}{Target}</color>"));
    }

    public static void UseNoTargetSkill(Unit unit, Battle.UnitBattleAction action)
    {
        BattleController.Instance.Battle.AddLog(new LogMessage(LogLevel.Actions, unit.Position.Side,
            $"{B(unit.Name)} {unit.Position} использует навык без цели {B(action.Action.Template.Name)}"));
    }

    public static void ChangeStamina(Unit unit, int staminaBefore)
    {
        BattleController.Instance.Battle.AddLog(new LogMessage(LogLevel.Stamina, unit.Position.Side, 
            $"{B(unit.Name)} {unit.Position} Стамина:{staminaBefore}->{unit.GetStamina()}"));
    }

    public static void CreateNonTargetSkill(Unit unit, Battle.UnitBattleAction action) 
    {
        BattleController.Instance.Battle.AddLog(new LogMessage(LogLevel.Select, unit.Position.Side,
            $"{B(unit.Name)} {unit.Position} планирует использовать навык без цели {B(action.Action.Template.Name)}\n" +
            $"Стоимость стамины: {action.Action.Template.Stamina}"));
    }

    public static void CreateTargetSkill(Unit unit, Position Target, Battle.UnitBattleAction action)
    {
        BattleController.Instance.Battle.AddLog(new LogMessage(LogLevel.Select, unit.Position.Side,
            $"{B(unit.Name)} {unit.Position} планирует использовать навык {B(action.Action.Template.Name)} на цели {ColorTag(Target)}{Target}</color>\n" +
            $"Стоимость стамины: {action.Action.Template.Stamina}"));
    }

    /// <summary>
    /// Produces one Calculating entry. When mainTarget is null, only the effect line and a note
    /// follow. Otherwise it lists the main target, any extra targets joined by ';', and the unit's
    /// amplifier for the damage type next to the final damage value.
    /// </summary>
    public static void StartUseDamageEffect(Unit unit, BattleAction.DamageEffect damageEffect, Unit mainTarget, List<Unit> extraTargets, OneDamage oneDamage) 
    {
        var result = new List<string>();
        result.Add("Применение эффекта: " + damageEffect.ToString());
        if (mainTarget == null)
        {
            result.Add("Цель былы уничтожена ранее");
        }
        else 
        {
            result.Add("Главная цель: " + ColorBySide(mainTarget.Position.Side, $"{mainTarget.Name} {mainTarget.Position}"));
            if (extraTargets.Count > 0)
            {
                result.Add("Дополнительные цели: " + string.Join(';', extraTargets.Select(t => ColorBySide(t.Position.Side, $"{t.Name} {t.Position}"))));
            }
            result.Add($"Модификатор урона: {unit.GetAmplifier(oneDamage.DamageType)}, итоговый урон: {oneDamage.Value}");
        }

        BattleController.Instance.Battle.AddLog(new LogMessage(LogLevel.Calculating, unit.Position.Side,
            string.Join('\n', result) ?? ""));
    }

    /// <summary>
    /// A null text is logged as an empty message.
    /// </summary>
    public static void CheckDamageHit(Unit unit, string text) 
    {
        BattleController.Instance.Battle.AddLog(new LogMessage(LogLevel.Calculating, unit.Position.Side,
            text ?? ""));
    }

    public static void RecieveDamage(Unit unit, OneDamage damage, int healthBefore, int healthAfter)
    {
        BattleController.Instance.Battle.AddLog(new LogMessage(LogLevel.Events, unit.Position.Side,
            $"{unit.Name} {unit.Position} получает урон {damage.DamageType} {damage.Value}. Здоровье: {healthBefore}->{healthAfter}"));
    }

    public static void RecieveBuff(Unit unit, IBuff buff)
    {
        // IsBuff chooses between the buff and debuff wording.
        BattleController.Instance.Battle.AddLog(new LogMessage(LogLevel.Events, unit.Position.Side,
            $"{unit.Name} {unit.Position} получает {(buff.IsBuff? "баф" : "дебаф")} {B(buff.ToString())}"));
    }

    public static void RemoveBuff(Unit unit, IBuff buff)
    {
        BattleController.Instance.Battle.AddLog(new LogMessage(LogLevel.Events, unit.Position.Side,
            $"{unit.Name} {unit.Position} теряет {(buff.IsBuff ? "баф" : "дебаф")} {B(buff.ToString())}"));
    }

    public static void RecieveRestore(Unit unit, OneRestore oneRestore)
    {
        // The suffix is added only when InOver is set.
        BattleController.Instance.Battle.AddLog(new LogMessage(LogLevel.Events, unit.Position.Side,
            $"{unit.Name} {unit.Position} восстанавливает {oneRestore.Stat} на {oneRestore.Value} единиц{(oneRestore.InOver?" в овер":"")}"));
    }

    public static void UnitDeath(Unit unit)
    {
        BattleController.Instance.Battle.AddLog(new LogMessage(LogLevel.Events, unit.Position.Side,
            $"{B(unit.Name)} {unit.Position} УМЕР"));
    }

    /// <summary>
    /// Opens a tag without closing it, so callers must append the closing tag. Any side other than
    /// Left gets the pink color.
    /// </summary>
    private static string ColorTag(Position position) 
    {
        if (position.Side == Side.Sides.Left)
        {
            return "<color=green>";
        }
        else
        {
            return "<color=#FF77FF>";
        }
    }

    /// <summary>
    /// Uses the same colors as ColorTag but wraps and closes the text itself.
    /// </summary>
    private static string ColorBySide(Side.Sides side, string text) 
    {
        if (side == Side.Sides.Left)
        {
            return $"<color=green>{text}</color>";
        }
        else 
        {
            return $"<color=#FF77FF>{text}</color>";
        }
    }

    /// <summary>
    /// Wraps the text in TextMeshPro bold tags.
    /// </summary>
    private static string B(string text) 
    {
        return $"<b>{text}</b>";
    }

    public void Close()
    {
        this.gameObject.SetActive(false);    
    }
}
