/*
 * Implements a stacking debuff whose Power doubles as its remaining turn count. Power drops by one
 * at each EndMove, and the debuff is finished once Power reaches 0. Applying it to a unit that
 * already carries one merges the two, capped at 9, instead of adding a second instance.
 */
using System.Linq;
using UnityEngine;
using static Equipment;

/// <summary>
/// Дебаф снижения множителя. Длится таким кол-во ходов, какова его сила
/// </summary>
public class DecreaseAmplifierDebuff : IBuff, IStatusBuff
{
    public BuffStatus Status { get; private set; }
    public float DecreaseValue;
    public int Power;
    public override string Text => Power.ToString();
    public override bool IsFinished => Power <= 0;
    public DecreaseAmplifierDebuff(int power)
    {
        // The decrease is fixed at -0.1 regardless of power.
        DecreaseValue = -0.1f;
        Power = power;

        Status = BuffStatus.DecreaseAmplifiers;
        Name = "Снижение урона";
        Image = "Icon/DecreaseAmplifiers";
        IsBuff = false;
    }

    public override IBuff Copy()
    {
        return new DecreaseAmplifierDebuff(Power);
    }

    public override void EndMove(Unit unit)
    {
        Power -= 1;
    }

    public override void AddBuff(Unit unit)
    {
        var oldBuff = unit.BuffList.OfType<DecreaseAmplifierDebuff>().FirstOrDefault();
        if(oldBuff != null)
        {
            // Example: an existing Power of 7 plus an incoming 4 gives 11, which is clamped to 9.
            // The incoming instance is then not added.
            oldBuff.Power = Mathf.Min(oldBuff.Power + Power, 9);
        }
        else
        {
            unit.BuffList.Add(this);
        }
    }
}
