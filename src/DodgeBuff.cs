/*
 * Implements a dodge buff with a chance and a turn duration. The duration drops by one at each
 * StartMove, and the buff is finished at 0 or below. Applying it to a unit that already has a
 * DodgeBuff overwrites that buff's chance and duration rather than adding to them, so a unit keeps
 * one instance. The nested template turns the equipment's DodgeChance stat into the chance through
 * Formula.CalculateValue.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Баф уклонения. У одного юнита одновременно может быть только один такой бафф. 
/// </summary>
public class DodgeBuff : IBuff, IStatusChanceBuff, IStatusBuff
{
    public BuffStatus Status { get; private set; }
    public int Chance { get; private set; }
    public int Duration { get; private set; }

    public override string Text => Duration.ToString();
    public override bool IsFinished => Duration <= 0;
    public DodgeBuff(int chance, int duration)
    {
        Status = BuffStatus.Dodge;
        Name = "Уклонение";
        Image = "Icon/Dodge";
        IsBuff = true;

        Chance = chance;
        Duration = duration;
    }

    public override string ToString()
    {
        return $"{Name} длительностью: {Duration}";
    }

    public override IBuff Copy()
    {
        return new DodgeBuff(Chance, Duration);
    }

    public override void StartMove(Unit unit)
    {
        // The duration counts down at the start of the unit's move, so a duration of 1 is finished
        // as soon as that unit's next move begins.
        Duration -= 1;
    }

    public override void AddBuff(Unit unit)
    {
        var oldBuff = unit.BuffList.OfType<DodgeBuff>().FirstOrDefault();
        if (oldBuff != null)
        {
            // Values are replaced, not summed. An old buff with 1 turn left that receives a new
            // 3-turn buff ends with 3 turns, and takes the new chance even if it is lower.
            oldBuff.Duration = Duration;
            oldBuff.Chance = Chance;
        }
        else
        {
            unit.BuffList.Add(this);
        }
    }


    /// <summary>
    /// Шаблон для уклонения
    /// </summary>
    public class DodgeTemplate : IBuffTemplate
    {
        public float ChanceModifier { get; private set; }
        public int ChanceValue { get; private set; }
        public int Duration { get; private set; }
        public DodgeTemplate(int duration, float chanceModifier, int chanceValue)
        {
            Duration = duration;
            ChanceModifier = chanceModifier;
            ChanceValue = chanceValue;
        }

        public IBuff CreateBuff(Equipment equipment)
        {
            //Считает шанс уклонения исходя из шаблона и снаряжения.
            int equipChance = 0;
            // TryGetValue sets equipChance to 0 when the stat is missing, so a missing stat and
            // missing equipment both give a base of 0.
            if (equipment != null)
                equipment.Stats.TryGetValue(EquipmentStat.DodgeChance, out equipChance);
            return new DodgeBuff(Formula.CalculateValue(equipChance, ChanceModifier, ChanceValue), Duration);
        }
    }
}
