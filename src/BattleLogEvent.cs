/*
 * Stores one battle log entry: a primary code, a random seed and a byte payload whose layout
 * depends on the code. The static factories build each kind of event, and all except the unit-move
 * factory also write a timestamped Debug.Log line. The accessor methods decode the payload back
 * into units, actions, target positions, round numbers or the battle result, resolving ids against
 * a Battle. GetUnitAndAction, GetUnitActionAndTarget, GetUnit and GetRoundNumber throw when the
 * code does not match the layout they expect. ToString renders each code as readable text.
 */
using System;
using static Battle;
using UnityEngine;
using System.Linq;

/// <summary>
/// As a struct, copies share the same Values array reference, so changing payload bytes through one
/// copy changes them for all.
/// </summary>
public struct BattleLogEvent
{
    public PrimaryCodes PrimaryCode { get; private set; }
    public ulong RandomSeed { get; private set; }
    public byte[] Values { get; private set; }
    /// <summary>
    /// The params array lets factories pass zero to three bytes. BattleStart stores an empty array.
    /// </summary>
    public BattleLogEvent(PrimaryCodes code, ulong seed, params byte[] values)
    {
        PrimaryCode = code;
        RandomSeed = seed;
        Values = values;
    }

    public override string ToString()
    {
        switch (PrimaryCode)
        {
            case PrimaryCodes.BattleStart:
                return "Начало боя";
            case PrimaryCodes.BattleEnd:
                // The payload byte is cast back to BattleEndResult. It was narrowed with a cast to
                // byte in GetEndBattleEvent.
                return "Бой закончился с результатом " + ((BattleEndResult)Values[0]).ToString();
            case PrimaryCodes.RoundStart:
                return $"Начало раунда {Values[0]}";
            case PrimaryCodes.RoundEnd:
                return $"Конец раунда {Values[0]}";
            case PrimaryCodes.UseNoTargetAction:
                return $"Юнит {Values[0]} использовал навык {Values[1]} без указания цели";
            case PrimaryCodes.UseTargetAction:
                return $"Юнит {Values[0]} использовал навык {Values[1]} по цели {Values[2]}";
            case PrimaryCodes.SkipTurn:
                return $"Юнит {Values[0]} пропустил ход";
            case PrimaryCodes.StartMove:
                return $"Юнит {Values[0]} начал ход";
            default:
                throw new Exception("Тип события не определён");
        }
    }

    /// <summary>
    /// Unit, action, target and round ids are all bytes in these factories, so each is limited to 0
    /// through 255.
    /// </summary>
    public static BattleLogEvent GetStartBattleEvent(ulong seed)
    {
        Debug.Log(DateTime.Now.ToShortTimeString() + " Добавлен лог BattleStart");
        return new BattleLogEvent(PrimaryCodes.BattleStart, seed);
    }

    public static BattleLogEvent GetEndBattleEvent(ulong seed, BattleEndResult result)
    {
        Debug.Log(DateTime.Now.ToShortTimeString() + " Добавлен лог BattleEnd " + result.ToString());
        return new BattleLogEvent(PrimaryCodes.BattleEnd, seed, (byte)result);
    }

    public static BattleLogEvent GetStartRoundEvent(ulong seed, byte roundId)
    {
        Debug.Log($"{DateTime.Now.ToShortTimeString()} Добавлен лог StartRound {roundId}");
        return new BattleLogEvent(PrimaryCodes.RoundStart, seed, roundId);
    }

    public static BattleLogEvent GetEndRoundEvent(ulong seed, byte roundId)
    {
        Debug.Log($"{DateTime.Now.ToShortTimeString()} Добавлен лог EndRound {roundId}");
        return new BattleLogEvent(PrimaryCodes.RoundEnd, seed, roundId);
    }

    public static BattleLogEvent GetNoTargetActionEvent(ulong seed, byte unitId, byte actionId)
    {
        Debug.Log($"{DateTime.Now.ToShortTimeString()} Добавлен лог NoTargetAction {unitId} {actionId}");
        return new BattleLogEvent(PrimaryCodes.UseNoTargetAction, seed, unitId, actionId);
    }

    public static BattleLogEvent GetTargetActionEvent(ulong seed, byte unitId, byte actionId, byte targetId)
    {
        Debug.Log($"{DateTime.Now.ToShortTimeString()} Добавлен лог TargetAction {unitId} {actionId} {targetId}");
        return new BattleLogEvent(PrimaryCodes.UseTargetAction, seed, unitId, actionId, targetId);
    }

    public static BattleLogEvent GetSkipTurnEvent(ulong seed, byte unitId)
    {
        Debug.Log($"{DateTime.Now.ToShortTimeString()} Добавлен лог SkipTurn {unitId}");
        return new BattleLogEvent(PrimaryCodes.SkipTurn, seed, unitId);
    }

    /// <summary>
    /// Unlike the other factories, this one writes no Debug.Log line.
    /// </summary>
    public static BattleLogEvent GetStartUnitMoveEvent(ulong seed, byte unitId)
    {
        return new BattleLogEvent(PrimaryCodes.StartMove, seed, unitId);
    }

    /// <summary>
    /// Получить юнита и используемый им навык. Только для PrimaryCodes.UseNoTargetAction
    /// </summary>
    /// <param name="battle"></param>
    /// <returns></returns>
    public (Unit, UnitBattleAction) GetUnitAndAction(Battle battle)
    {
        if (PrimaryCode != PrimaryCodes.UseNoTargetAction)
            throw new Exception("Неверный тип события");

        // Looks the id up on the left side first and then on the right. If both sides hold the id,
        // the left unit wins. If neither does, the right side's indexer throws
        // KeyNotFoundException.
        byte unitId = Values[0];
        if (!battle.Sides[Side.Sides.Left].Units.TryGetValue(unitId, out Unit unit))
            unit = battle.Sides[Side.Sides.Right].Units[unitId];

        var actionId = Values[1];
        // First throws InvalidOperationException when the unit has no action with the logged id.
        var usedAction = unit.GetActions().First(t => t.Id == actionId);
        return (unit, usedAction);
    }

    /// <summary>
    /// Получить юнита , его использованный навык и цель. Только для PrimaryCodes.UseTargetAction
    /// </summary>
    /// <param name="battle"></param>
    /// <returns></returns>
    public (Unit, UnitBattleAction, Position) GetUnitActionAndTarget(Battle battle)
    {
        if (PrimaryCode != PrimaryCodes.UseTargetAction)
            throw new Exception("Неверный тип события");

        byte unitId = Values[0];
        if (!battle.Sides[Side.Sides.Left].Units.TryGetValue(unitId, out Unit unit))
            unit = battle.Sides[Side.Sides.Right].Units[unitId];

        var actionId = Values[1];
        var usedAction = unit.GetActions().First(t => t.Id == actionId);
        // The third byte is a packed Position index. For example, 14 decodes to side value 1, X 1
        // and Y 2.
        Position target = new Position(Values[2]);
        return (unit, usedAction, target);
    }

    /// <summary>
    /// Получить юнита. Только для PrimaryCodes.SkipTurn и PrimaryCodes.StartMove
    /// </summary>
    /// <param name="battle"></param>
    /// <returns></returns>
    public Unit GetUnit(Battle battle)
    {
        if (PrimaryCode != PrimaryCodes.SkipTurn && PrimaryCode != PrimaryCodes.StartMove)
            throw new Exception("Неверный тип события");

        byte unitId = Values[0];
        // Both lookups use TryGetValue, so unlike the other getters this returns null when neither
        // side has the unit.
        if (!battle.Sides[Side.Sides.Left].Units.TryGetValue(unitId, out Unit unit))
        {
            battle.Sides[Side.Sides.Right].Units.TryGetValue(unitId, out unit);
        }

        return unit;

    }

    public byte GetRoundNumber()
    {
        if (PrimaryCode != PrimaryCodes.RoundStart && PrimaryCode != PrimaryCodes.RoundEnd)
            throw new Exception("Неверный тип события");

        return Values[0];
    }

    public BattleEndResult GetBattleEndResult()
    {
        // Reads the first payload byte without checking PrimaryCode.
        return (BattleEndResult)Values[0];
    }

    /// <summary>
    /// Members take implicit values 0 through 7 in declaration order. StartMove carries one byte,
    /// the unit id, which GetUnit reads.
    /// </summary>
    public enum PrimaryCodes
    {
        /// <summary>
        /// Начало боя. Ничего после не хранится
        /// </summary>
        BattleStart,
        /// <summary>
        /// Конец боя. byte - BattleEndResult
        /// </summary>
        BattleEnd,
        /// <summary>
        /// Начало раунда. byte - номер этого раунда
        /// </summary>
        RoundStart,
        /// <summary>
        /// Конец раунда. byte - номер этого раунда
        /// </summary>
        RoundEnd,
        /// <summary>
        /// Юнит использует навык не требующий цели. byte - id юнита, byte - id использованного навыка
        /// </summary>
        UseNoTargetAction,
        /// <summary>
        /// Юнит использует навык требующий цели, byte - id юнита, byte - id использованного навыка, byte - id цели
        /// </summary>
        UseTargetAction,
        /// <summary>
        /// Юнит пропускает ход. byte - id юнита
        /// </summary>
        SkipTurn,
        /// <summary>
        /// Юнит начал ход.
        /// </summary>
        StartMove,
    }
}
