/*
 * Implements a poison debuff that deals its damage at the start of each move and then halves it
 * with integer division. It is finished once the value reaches 0. Applying it to a unit already
 * poisoned adds the two values together into the existing debuff.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Дебаф отравления. Наносит урон в начале хода. Сила падает в 2 раза с округлением вниз.
/// </summary>
public class PoisonDeBuff : IBuff, IInstantBuff
{
    public OneDamage Power { get; private set; }
    public override string Text => Power.Value.ToString();
    public override bool IsFinished => Power.Value <= 0;
    public PoisonDeBuff(OneDamage power)
    {
        Name = "Отравление";
        Power = power;
        Image = "Poison";
        IsBuff = false;
    }

    public override string ToString()
    {
        return $"{Name} силой: {Power.Value}";
    }
    public override IBuff Copy()
    {
        return new PoisonDeBuff(Power);
    }

    public override void AddBuff(Unit unit)
    {
        var oldBuff = unit.BuffList.OfType<PoisonDeBuff>().FirstOrDefault();
        if (oldBuff != null)
        {
            // Example: an existing value of 5 plus an incoming 3 gives 8. The damage type and
            // delivery are taken from the incoming poison.
            oldBuff.Power = new OneDamage(Power.DamageType, oldBuff.Power.Value + Power.Value, Power.Delivery);
        }
        else
        {
            unit.BuffList.Add(this);
        }
    }
    public override void StartMove(Unit unit)
    {
        unit.TakeDirectDamage(Power);
        // Damage is dealt before halving. Starting from 8, the unit takes 8, 4, 2 and 1 over four
        // moves, after which the value reaches 0.
        Power = new OneDamage(Power.DamageType, Power.Value / 2, Power.Delivery);
    }
}
