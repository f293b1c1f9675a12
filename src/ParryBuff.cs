/*
 * Implements a parry buff made of a chance, a counter-damage Power and a duration. The duration
 * drops by one at each StartMove, and the buff is finished at 0 or below. Applying it where a
 * ParryBuff already exists overwrites the old buff's duration, power and chance, so a unit keeps
 * one instance. The nested ParryTemplate computes both the chance and the counter-damage amount
 * from the equipment's ParryChance and ParryPower stats using Formula.CalculateValue.
 */
using System.Linq;
using static Equipment;

/// <summary>
/// Баф парирования. У одного юнита одновременно может быть только один такой бафф. 
/// </summary>
public class ParryBuff : IBuff, IStatusChanceBuff, IStatusBuff
{
    public BuffStatus Status { get; private set; }
    public int Chance { get; private set; }
    public int Duration { get; private set; }
    /// <summary>
    /// The damage returned on a successful parry. It is built with Delivery.Counter by
    /// ParryTemplate.
    /// </summary>
    public OneDamage Power { get; private set; }

    public override string Text => Duration.ToString();
    public override bool IsFinished => Duration <= 0;
    public ParryBuff(int chance, OneDamage power, int duration)
    {
        Status = BuffStatus.Parry;
        Name = "Парирование";
        Image = "Icon/Parry";
        IsBuff = true;

        Chance = chance;
        Duration = duration;
        Power = power;
    }

    public override IBuff Copy()
    {
        return new ParryBuff(Chance, Power, Duration);
    }

    public override void StartMove(Unit unit)
    {
        Duration -= 1;
    }

    public override void AddBuff(Unit unit)
    {
        var oldBuff = unit.BuffList.OfType<ParryBuff>().FirstOrDefault();
        if (oldBuff != null)
        {
            // All three values are replaced by the newer buff, even when the new chance or power
            // is lower.
            oldBuff.Duration = Duration;
            oldBuff.Power = Power;
            oldBuff.Chance = Chance;
        }
        else
        {
            unit.BuffList.Add(this);
        }
    }
    /// <summary>
    /// Шаблон для парирования
    /// </summary>
    public class ParryTemplate : IBuffTemplate
    {
        public DamageTypes DamageType { get; private set; }
        public float PowerModifier { get; private set; }
        public int PowerValue { get; private set; }

        public float ChanceModifier { get; private set; }
        public int ChanceValue { get; private set; }
        public int Duration { get; private set; }

        public ParryTemplate(DamageTypes damageType, float powerModifier, int powerValue, float chanceModifier, int chanceValue, int duration)
        {
            DamageType = damageType;
            PowerModifier = powerModifier;
            PowerValue = powerValue;
            ChanceModifier = chanceModifier;
            ChanceValue = chanceValue;
            Duration = duration;
        }

        public IBuff CreateBuff(Equipment equipment)
        {
            //Считает шанс парирования исходя из шаблона и снаряжения.
            int equipPower = 0;
            int equipChance = 0;
            // Without equipment both bases stay 0. With equipment, TryGetValue also sets a missing
            // stat to 0.
            if (equipment != null)
            {
                equipment.Stats.TryGetValue(EquipmentStat.ParryPower, out equipPower);
                equipment.Stats.TryGetValue(EquipmentStat.ParryChance, out equipChance);
            }                
            int power = Formula.CalculateValue(equipPower, PowerModifier, PowerValue);
            // The damage type comes from the template rather than the equipment, and the delivery
            // is always Counter.
            return new ParryBuff(Formula.CalculateValue(equipChance, ChanceModifier, ChanceValue), new OneDamage(DamageType, power, Delivery.Counter), Duration);
        }
    }
}
