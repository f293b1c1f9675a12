/// <summary>
/// Один удар: тип урона, величина и способ доставки.
/// </summary>
public struct OneDamage
{
    public DamageTypes DamageType { get; private set; }
    public int Value { get; private set; }
    public Delivery Delivery { get; private set; }

    public OneDamage(DamageTypes damageType, int value, Delivery delivery)
    {
        DamageType = damageType;
        Value = value;
        Delivery = delivery;
    }
}

/// <summary>
/// Одно восстановление характеристики. InOver: можно ли подняться выше максимума.
/// </summary>
public struct OneRestore
{
    public UnitStat Stat { get; private set; }
    public int Value { get; private set; }
    public bool InOver { get; private set; }

    public OneRestore(UnitStat stat, int value, bool inOver)
    {
        Stat = stat;
        Value = value;
        InOver = inOver;
    }
}

/// <summary>
/// Одна характеристика снаряжения и её значение.
/// </summary>
public struct OneStat
{
    public EquipmentStat Stat { get; private set; }
    public int Value { get; private set; }

    public OneStat(EquipmentStat stat, int value)
    {
        Stat = stat;
        Value = value;
    }
}
