using System;

/// <summary>
/// Боевые и игровые формулы.
/// </summary>
public static class Formula
{
    /// <summary>
    /// Value of a template stat: the equipment's value × the template modifier (to the nearest
    /// whole) plus the template's own value. Iron sword parry: 20 × 1 + 0 = 20.
    /// </summary>
    public static int CalculateValue(int equipValue, float modifier, int value)
    {
        return (int)Math.Round(equipValue * (double)modifier, MidpointRounding.AwayFromZero) + value;
    }

    /// <summary>
    /// Damage of an action effect: sword strike with the iron sword, 30 × 1.2 + 0 = 36.
    /// </summary>
    public static int CalcActionDamage(int power, float modifier, int value)
    {
        return CalculateValue(power, modifier, value);
    }

    /// <summary>
    /// The effect's value scaled by the unit's amplifier for its damage type, rounded up.
    /// </summary>
    public static int CalcActionOneDamage(BattleAction.DamageEffect damageEffect, float amplifier)
    {
        return CeilToInt(damageEffect.Value * (double)amplifier);
    }

    public static int CalcActionOneDamage(BattleAction.DamageEffect damageEffect, Unit unit)
    {
        return CalcActionOneDamage(damageEffect, unit.GetAmplifier(damageEffect.DamageType));
    }

    /// <summary>
    /// critPower is in thousandths of the damage added: 500 makes 36 into 36 + 18 = 54.
    /// </summary>
    public static int CalcCritDamage(int value, int critPower)
    {
        return value + CeilToInt(value * critPower / 1000.0);
    }

    /// <summary>
    /// Damage for the extra targets of an area, rounded up: 36 × 0.5 = 18, 7 × 0.5 = 4.
    /// </summary>
    public static int CalcExtraTargetActionDamage(int value, float modifier)
    {
        return CeilToInt(value * (double)modifier);
    }

    /// <summary>
    /// Speed left shared over the moves made this round plus one: 11 speed before any move gives
    /// 11, 8 speed after one move gives 4. A unit with no speed left has 0.
    /// </summary>
    public static float CalcInitiative(int movesInRound, int currentSpeed)
    {
        return currentSpeed / (float)(movesInRound + 1);
    }

    /// <summary>
    /// Speed a move costs by its number in the round (0 for the first): 3, 6, 9... so a unit of
    /// speed 10 or 11 gets three moves a round.
    /// </summary>
    public static int MoveSpeedCost(int move)
    {
        return 3 * (move + 1);
    }

    public static int MoveSpeedCost(Unit unit)
    {
        return MoveSpeedCost(unit.MovesInRound);
    }

    /// <summary>
    /// Which deliveries an evasion can stop: a dodge avoids strikes, missiles, bolts and power
    /// blows; a block takes strikes, missiles and bolts; a parry only strikes. Debuffs, inner
    /// damage and counters are never stopped (so a parry's counter cannot be parried back).
    /// </summary>
    public static bool CheckEvasionDelivery(Delivery delivery, EvasionReason reason)
    {
        switch (reason)
        {
            case EvasionReason.Dodge:
                return delivery == Delivery.Strike || delivery == Delivery.Projectile
                    || delivery == Delivery.Bolt || delivery == Delivery.Power;
            case EvasionReason.Block:
                return delivery == Delivery.Strike || delivery == Delivery.Projectile
                    || delivery == Delivery.Bolt;
            case EvasionReason.Parry:
                return delivery == Delivery.Strike;
            default:
                return false;
        }
    }

    /// <summary>
    /// Experience that finishes a level: 100 for level 1, 200 for level 2...
    /// </summary>
    public static int GetLevelExperience(int level)
    {
        return 100 * level;
    }

    /// <summary>
    /// Rounds up after dropping float noise, so 10 × 1.1f gives 11 and not 12.
    /// </summary>
    private static int CeilToInt(double value)
    {
        return (int)Math.Ceiling(Math.Round(value, 4));
    }
}
