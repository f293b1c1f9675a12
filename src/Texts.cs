/*
 * Turns battle enums and damage effects into display strings for the UI, with damage icons written
 * as TextMeshPro sprite tags. The name lookups fall back to the enum's name for values they don't
 * list, while the icon and area lookups throw. GetDamageEffectText builds on GetOneDamageText and
 * GetDamageTypeIcon to describe an effect's damage for a given unit.
 */
using static BattleAction;

public class Texts
{
    public static string GetDamageTypeText(DamageTypes damageType)
    {
        switch (damageType)
        {
            case DamageTypes.Slashing:
                return "Рубящий";
            case DamageTypes.Piercing:
                return "Колющий";
            case DamageTypes.Crushing:
                return "Дробящий";
            case DamageTypes.Poison:
                return "Ядовитый";
            case DamageTypes.Fire:
                return "Огненный";
            case DamageTypes.Energy:
                return "Электрический";
            case DamageTypes.Ice:
                return "Ледяной";
            case DamageTypes.Saint:
                return "Святой";
            case DamageTypes.Dark:
                return "Тёмный";
            default:
                // Unlisted damage types show their enum name rather than failing.
                return damageType.ToString();
        }
    }
    public static string GetDeliveryText(Delivery delivery)
    {
        switch (delivery)
        {
            case Delivery.Strike:
                return "Удар";
            case Delivery.Projectile:
                return "Снаряд";
            case Delivery.Bolt:
                return "Магический снаряд";
            case Delivery.Field:
                return "Поле";
            case Delivery.Counter:
                return "Контратака";
            case Delivery.Power:
                return "Мощный удар";
            case Delivery.Debuff:
                return "Дебаф";
            case Delivery.Inner:
                return "Внутренний";
            default:
                return delivery.ToString();
        }
    }
    public static string GetOneDamageText(OneDamage oneDamage)
    {
        // Produces the number, a space and the type's sprite tag, so an unlisted type throws from
        // GetDamageTypeIcon.
        return $"{oneDamage.Value} {GetDamageTypeIcon(oneDamage.DamageType)}";
    }
    public static string GetStaminaCostText(int value)
    {
        return $"{value} <sprite name=\"Stamina\">";
    }
    public static string GetDamageTypeIcon(DamageTypes type)
    {
        switch (type)
        {
            case DamageTypes.Slashing:
                return $"<sprite name=\"Slashing\">";
            case DamageTypes.Piercing:
                return $"<sprite name=\"Piercing\">";
            case DamageTypes.Crushing:
                return $"<sprite name=\"Crushing\">";
            case DamageTypes.Fire:
                return $"<sprite name=\"Fire\">";
            case DamageTypes.Energy:
                return $"<sprite name=\"Energy\">";
            case DamageTypes.Ice:
                return $"<sprite name=\"Ice\">";
            case DamageTypes.Poison:
                return $"<sprite name=\"Poison\">";
            case DamageTypes.Saint:
                return $"<sprite name=\"Saint\">";
            case DamageTypes.Dark:
                return $"<sprite name=\"Dark\">";
            default:
                throw new System.Exception("Тип урона не задан");
        }
    }
    /// <summary>
    /// Only Target and TargetLine are handled, with TargetLine giving an empty string; every other
    /// area throws.
    /// </summary>
    public static string GetAreaText(Area area)
    {
        switch (area)
        {
            case Area.Target:
                return "одной цели";
            case Area.TargetLine:
                return "";
            default:
                throw new System.Exception("Область действия эффекта не задана");
        }
    }
    public static string GetDamageEffectText(DamageEffect damageEffect, Unit unit)
    {
        // Main damage comes from Formula for this unit; extra-target damage is derived from that
        // main value and the effect's ExtraTargetModifier.
        OneDamage oneDamage = new OneDamage(damageEffect.DamageType, Formula.CalcActionOneDamage(damageEffect, unit), damageEffect.Delivery);
        OneDamage extraDamage = new OneDamage(damageEffect.DamageType, Formula.CalcExtraTargetActionDamage(oneDamage.Value, damageEffect.ExtraTargetModifier), damageEffect.Delivery);
        switch (damageEffect.Area)
        {
            case Area.Target:
                return GetOneDamageText(oneDamage) + " одной цели";
            case Area.TargetLine:
                // Equal values give one phrase for all targets; differing values name both, so
                // with main 10 and extra 5 the text shows 10 for the target and 5 for the rest of
                // the line.
                if (extraDamage.Value == oneDamage.Value)
                    return GetOneDamageText(oneDamage) + " всем целям на одной линии";
                else
                    return GetOneDamageText(oneDamage) + " цели и "+ GetOneDamageText(extraDamage) +" целям на одной линии";
            case Area.TargetAndNear:
                if (extraDamage.Value == oneDamage.Value)
                    return GetOneDamageText(oneDamage) + " цели и её соседям";
                else
                    return GetOneDamageText(oneDamage) + " цели и " + GetOneDamageText(extraDamage) + " её соседям";
            case Area.TargetAndBehind:
                if (extraDamage.Value == oneDamage.Value)
                    return GetOneDamageText(oneDamage) + " цели и за ней";
                else
                    return GetOneDamageText(oneDamage) + " цели и " + GetOneDamageText(extraDamage) + " позади";
            case Area.All:
                if (extraDamage.Value == oneDamage.Value)
                    return GetOneDamageText(oneDamage) + " всем целям";
                else
                    return GetOneDamageText(oneDamage) + " цели и " + GetOneDamageText(extraDamage) + " всем остальным";
            // Target and OneRandom never use the extra value.
            case Area.OneRandom:
                return GetOneDamageText(oneDamage) + " случайной цели";
                    
            default:
                // Areas without a case give an empty description rather than throwing, unlike
                // GetAreaText.
                return "";
        }
    }
}
