using System;
using System.Collections.Generic;

/// <summary>
/// Снаряжение: характеристики по стату и урон, который оно добавляет действиям.
/// </summary>
public class Equipment
{
    public int Id { get; private set; }
    public string Name { get; private set; }
    public EquipmentCategory Category { get; private set; }
    public EquipmentGroup Group { get; private set; }
    public Dictionary<EquipmentStat, int> Stats { get; private set; } = new Dictionary<EquipmentStat, int>();

    /// <summary>
    /// One damage per positive *Damage stat, in stat order, all delivered the basic way.
    /// </summary>
    public List<OneDamage> Damages { get; private set; } = new List<OneDamage>();

    /// <summary>
    /// Damage type taken by inheritable effects; an item without BasicDamage counts as Slashing.
    /// </summary>
    public DamageTypes BasicType
    {
        get
        {
            Stats.TryGetValue(EquipmentStat.BasicDamage, out int type);
            return (DamageTypes)type;
        }
    }

    public Equipment(int id, string name, EquipmentCategory category, EquipmentGroup group, OneStat[] stats)
    {
        Id = id;
        Name = name;
        Category = category;
        Group = group;
        // Add throws on a repeated stat, so each stat is listed once.
        foreach (var stat in stats)
            Stats.Add(stat.Stat, stat.Value);

        Stats.TryGetValue(EquipmentStat.BasicDelivery, out int delivery);
        foreach (var stat in stats)
        {
            // The damage stats are matched to DamageTypes by name (SaintDamage -> Saint), since
            // the two enums list the types in different orders. BasicDamage names no type.
            string statName = stat.Stat.ToString();
            if (stat.Value > 0 && statName.EndsWith("Damage")
                && Enum.TryParse(statName.Substring(0, statName.Length - "Damage".Length), out DamageTypes type))
                Damages.Add(new OneDamage(type, stat.Value, (Delivery)delivery));
        }
    }
}
