/// <summary>
/// Declares the shared enumerations and small interfaces that name equipment kinds and slots,
/// action slots, targeting and area choices, buff statuses, damage types and delivery modes, races,
/// locations and log levels. It holds no logic of its own; other code refers to these names.
/// </summary>
public enum EquipmentCategory
{
    LongSword, Bow, Shield, Jar, HealPotion, Scroll
}

public enum EquipmentGroup
{
    PrimaryWeapon, SecondaryWeapon, TwoHandedWeapon, Consumables
}

/// <summary>
/// Members take implicit values from zero in declaration order (Rest is 0, Dodge is 1), so
/// inserting or reordering entries changes the number behind every later slot.
/// </summary>
public enum ActionSlot
{
    Rest, Dodge,
    SwordStrike, SwordDoubleStrike, SwordParry,
    Bow1, Bow2, Bow3,
    Staff1, Staff2, Staff3,
    HealPotion, ThrowingJar, Scroll,
    EmptyConsume1, EmptyConsume2, EmptyConsume3, EmptyConsume4,
    EmptyMagic1, EmptyMagic2,
    Shield, Move, Mob
}

public enum ActionTarget
{
    Self,
    FreePositionSelfSide,
    Friend,
    FirstLineEnemy,
    AnyEnemy
}

public enum Area
{
    Target,
    TargetLine,
    TargetAndNear,
    TargetAndBehind,
    OneRandom,
    All
}

public enum BuffStatus
{
    Dodge,
    Block,
    Parry,
    DecreaseAmplifiers
}

public enum Class
{
    Knight,
    Mage
}

public enum CreatureRace
{
    Human,
    Rat,
    Wolf,
    Wasp
}

public enum BuffTypes
{
    Dodge
}

/// <summary>
/// Builds a buff instance from the given equipment.
/// </summary>
public interface IBuffTemplate
{
    IBuff CreateBuff(Equipment equipment);
}

public enum DamageTypes
{
    Slashing, Piercing, Poison, Crushing,
    Fire, Energy, Ice, Saint, Dark
}

public enum Delivery
{
    Strike,
    Projectile,
    Bolt,
    Field,
    Counter,
    Power,
    Debuff,
    Inner
}

public enum EdgeType
{
    Left, Right, Top, Bottom,
    TopRight, BottomRight, TopLeft, BottomLeft
}

/// <summary>
/// The four consumable slots follow the weapon slots, so Consumable1 has value 3.
/// </summary>
public enum EquipmentSlot
{
    PrimaryWeapon,
    SecondaryWeapon,
    TwoHandedWeapon,
    Consumable1,
    Consumable2,
    Consumable3,
    Consumable4
}

public enum EquipmentStat
{
    SlashingDamage, PiercingDamage, CrushingDamage, PoisonDamage,
    FireDamage, EnergyDamage, IceDamage, SaintDamage, DarkDamage,
    BasicDamage, BasicDelivery, ParryPower, ParryChance, DodgeChance,
    Price
}

/// <summary>
/// No is the zero value, so an unassigned EvasionReason field or a default value reads as no
/// evasion.
/// </summary>
public enum EvasionReason
{
    No,
    Dodge,
    Block,
    Parry
}

public enum LocationId
{
    Capital, GrainField, Cemetery, Ruins
}

public enum LogLevel
{
    Start,
    Actions,
    Events,
    Stamina,
    Select,
    Calculating,
    Splitter
}

public enum Sex
{
    Male,
    Female
}

/// <summary>
/// Adds an integer chance to the status buff contract.
/// </summary>
public interface IStatusChanceBuff : IStatusBuff
{
    int Chance { get; }
}

public interface ITemplateEffect
{
    int Order { get; }
}

public enum UnitStat
{
    Hp, Stamina
}
