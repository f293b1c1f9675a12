/*
 * Simulates a two-sided fight as a growing list of log events. Each TryCreateEvent call draws a
 * new ActionRandom, looks at the last event and adds at most one new event: battle start, round
 * start or end, a unit's move start, a skipped turn, an action, or the battle end. For a side that
 * isn't played automatically, the call stops with WaitMoveUnit and AvailableActions set. The
 * player then fills SelectedAction and SelectedTarget and calls SetUserLogEvent. Automatic sides
 * go through AI.SelectMove instead. UseEffects applies one order group of an action's effects to a
 * target and its extra units, and GetNextEvent replays the stored events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Клас боя
/// Отвечает за взаимодействия в бою
/// </summary>
public class Battle
{
    /// <summary>
    /// ID боя
    /// </summary>
    public ulong Id { get; set; }
    /// <summary>
    /// Используемый сид генератора случайный событий
    /// </summary>
    public ulong Seed { get; set; }
    /// <summary>
    /// Номер текущего раунда
    /// </summary>
    public byte Round { get; set; }
    /// <summary>
    /// Обе стороны
    /// </summary>
    public Dictionary<Side.Sides, Side> Sides { get; set; } = new Dictionary<Side.Sides, Side>();

    /// <summary>
    /// Объект генератора случайных значений
    /// </summary>
    private BattleRandom Random;

    /// <summary>
    /// События боя
    /// </summary>
    public List<BattleLogEvent> LogEvents { get; set; } = new List<BattleLogEvent>();

    /// <summary>
    /// Индекс следующего события для отыгрыша
    /// </summary>
    public int NextEventIndex;

    /// <summary>
    /// Следующий ход юнита 
    /// </summary>
    public Unit WaitMoveUnit;
    /// <summary>
    /// Доступные юниту действия
    /// </summary>
    public List<UnitBattleAction> AvailableActions;

    /// <summary>
    /// Выбранное действие
    /// </summary>
    public UnitBattleAction SelectedAction;

    /// <summary>
    /// Список генератор случайностей конкретного действия
    /// </summary>
    public ActionRandom ActionRandom;

    /// <summary>
    /// Доступные цели действия
    /// </summary>
    public List<Position> AvailableTargets;

    /// <summary>
    /// Выбранная цель действия
    /// </summary>
    public Position? SelectedTarget;

    public List<LogMessage> Logs = new List<LogMessage>();

    public bool SaveLog = true;

    public Battle(ulong id, ulong seed)
    {
        Id = id;
        Seed = seed;
        // The generator is built once from the seed, and every TryCreateEvent call draws the next
        // ActionRandom from it.
        Random = new BattleRandom(seed);
    }

    /// <summary>
    /// Добавить лог в список логов
    /// Действует только при переменной  SaveLog = true
    /// </summary>
    /// <param name="log"></param>
    public void AddLog(LogMessage log)
    {
        // SaveLog defaults to true, so messages are kept unless a caller turns it off.
        if (SaveLog)
        {
            Logs.Add(log);
        }
    }

    /// <summary>
    /// Получение следующего события боя для его отыгрыша
    /// (сам бой был рассчитан менеджером через TryCreateEvent())
    /// </summary>
    /// <returns></returns>
    public BattleLogEvent? GetNextEvent()
    {
        if (NextEventIndex < LogEvents.Count)
        {
            // Returns the event and then advances the index. When the index reaches Count it
            // returns null, and it returns newer events once TryCreateEvent appends more.
            return LogEvents[NextEventIndex++];
        }
        return null;
    }

    /// <summary>
    /// Симуляция следующего события
    /// </summary>
    public void TryCreateEvent()
    {
        // The draw happens before any check, so a call that adds no event (waiting on a player)
        // still consumes a random value.
        ActionRandom = Random.GetActionRandom();

        // The very first call only records the battle start.
        if (LogEvents.Count == 0)
        {
            LogEvents.Add(BattleLogEvent.GetStartBattleEvent(ActionRandom.Seed));
            return;
        }
        else
        {
            BattleLogEvent lastEvent = LogEvents.Last();

            // Right after the battle start, round 1 begins without checking whether the battle has
            // ended.
            if (lastEvent.PrimaryCode == BattleLogEvent.PrimaryCodes.BattleStart)
            {
                LogEvents.Add(BattleLogEvent.GetStartRoundEvent(ActionRandom.Seed, 1));
                return;
            }

            // From here on, the end check runs before any round or move handling, so a side that
            // can no longer fight stops the battle before the next unit acts.
            BattleEndResult result = CheckBattleForEnd();
            if (result != BattleEndResult.Process)
            {
                LogEvents.Add(BattleLogEvent.GetEndBattleEvent(ActionRandom.Seed, result));
                return;
            }

            if (lastEvent.PrimaryCode == BattleLogEvent.PrimaryCodes.RoundEnd) 
            {
                // Only the event carries Round + 1. The Round property itself is not changed in
                // this method.
                LogEvents.Add(BattleLogEvent.GetStartRoundEvent(ActionRandom.Seed, (byte)(Round + 1)));
                return;
            }

            // A move start was recorded on the previous call, so this call resolves the actual
            // turn. A missing unit or one with no HP falls through to choosing the next unit.
            if (lastEvent.PrimaryCode == BattleLogEvent.PrimaryCodes.StartMove) 
            {
                WaitMoveUnit = lastEvent.GetUnit(this);

                if (WaitMoveUnit != null && WaitMoveUnit.GetHp() > 0) 
                {
                    if (!WaitMoveUnit.CanUnitMove)
                    {
                        LogEvents.Add(BattleLogEvent.GetSkipTurnEvent(ActionRandom.Seed, WaitMoveUnit.Id));
                        WaitMoveUnit = null;
                        return;
                    }

                    AvailableActions = GetUnitActions(WaitMoveUnit, ActionRandom);
                    
                    Side side = Sides[WaitMoveUnit.Position.Side];

                    // For a player side, no event is added and the method returns. Calling
                    // TryCreateEvent again before SetUserLogEvent recomputes AvailableActions with
                    // a fresh ActionRandom.
                    if (!side.AutoMove)
                    {
                        return;
                    }

                    CreateAiMove();
                    
                    return;
                }      
            }
        }

        // Reached after a round start, a skipped turn, an action event, or a move start whose unit
        // is gone or dead. A null result means no unit has speed left, so the round ends.
        WaitMoveUnit = GetNextMoveUnit();
        if (WaitMoveUnit == null)
        {
            LogEvents.Add(BattleLogEvent.GetEndRoundEvent(ActionRandom.Seed, Round));
        }
        else 
        {
            LogEvents.Add(BattleLogEvent.GetStartUnitMoveEvent(ActionRandom.Seed, WaitMoveUnit.Id));
            WaitMoveUnit = null; // Сделано для ожидания, пока сервер ссимулирует ход или отправит событие, что ход надо ждать от игрока
        }
    }

    /// <summary>
    /// Uses WaitMoveUnit, SelectedAction and ActionRandom left by the preceding TryCreateEvent. It
    /// chooses between a targeted and an untargeted event only by whether SelectedTarget is null.
    /// </summary>
    public void SetUserLogEvent()
    {
        if (SelectedTarget == null)
        {
            LogPanelScript.CreateNonTargetSkill(WaitMoveUnit, SelectedAction);
            LogEvents.Add(BattleLogEvent.GetNoTargetActionEvent(ActionRandom.Seed, WaitMoveUnit.Id, SelectedAction.Id));
        }
        else
        {
            LogPanelScript.CreateTargetSkill(WaitMoveUnit, SelectedTarget.Value, SelectedAction);
            LogEvents.Add(BattleLogEvent.GetTargetActionEvent(ActionRandom.Seed, WaitMoveUnit.Id, SelectedAction.Id, SelectedTarget.Value.Index));
        }

        // Clearing all turn state keeps a later call from reusing the finished turn's selection.
        WaitMoveUnit = null;
        AvailableActions = null;
        SelectedAction = null;
        AvailableTargets = null;
        SelectedTarget = null;
    }

    /// <summary>
    /// Unlike SetUserLogEvent, this picks the event form from the template's target kind and not
    /// from whether a target was chosen.
    /// </summary>
    private void CreateAiMove() 
    {
        AI.SelectMove(this);

        ActionTarget target = SelectedAction.Action.Template.Target;

        switch (target)
        {
            case ActionTarget.Self:
                LogPanelScript.CreateNonTargetSkill(WaitMoveUnit, SelectedAction);
                LogEvents.Add(BattleLogEvent.GetNoTargetActionEvent(ActionRandom.Seed, WaitMoveUnit.Id, SelectedAction.Id));
                break;

            // These cases read SelectedTarget.Value, so AI.SelectMove must have set a target for
            // them.
            case ActionTarget.FreePositionSelfSide:
            case ActionTarget.FirstLineEnemy:
            case ActionTarget.AnyEnemy:
                LogPanelScript.CreateTargetSkill(WaitMoveUnit, SelectedTarget.Value, SelectedAction);
                LogEvents.Add(BattleLogEvent.GetTargetActionEvent(ActionRandom.Seed, WaitMoveUnit.Id, SelectedAction.Id, SelectedTarget.Value.Index));
                break;

            default:
                throw new Exception($"Логи для {SelectedAction.Action.Template.Target} не определены");
        }

        WaitMoveUnit = null;
        AvailableActions = null;
        SelectedAction = null;
        AvailableTargets = null;
        SelectedTarget = null;
    }

    /// <summary>
    /// A snapshot of the fields that GetNextMoveUnit compares, with initiative computed once per
    /// unit from moves made this round and current speed.
    /// </summary>
    private struct UnitMoveInfo
    {
        public byte UnitId;
        public int CurrentSpeed;
        public int MovesInRound;
        public float Initiative;
        public int Side;
        public int X;
        public int Y;

        public UnitMoveInfo(Unit unit)
        {
            UnitId = unit.Id;
            CurrentSpeed = unit.CurrentSpeed;
            MovesInRound = unit.MovesInRound;
            Initiative = Formula.CalcInitiative(MovesInRound, CurrentSpeed);
            Side = (int)unit.Position.Side;
            X = unit.Position.X;
            Y = unit.Position.Y;
        }
    }

    /// <summary>
    /// Следующий юнит на ход
    /// </summary>
    /// <returns></returns>
    public Unit GetNextMoveUnit()
    {
        List<Unit> units = new List<Unit>();

        // Left units are added first, so a lookup by Id later returns a Left unit when both sides
        // use the same Id.
        units.AddRange(Sides[Side.Sides.Left].Units.Values);
        units.AddRange(Sides[Side.Sides.Right].Units.Values);

        // Only units with speed above zero compete; when none are left the method returns null and
        // the caller ends the round.
        List<UnitMoveInfo> infos = 
            units
            .Where(t => t.CurrentSpeed > 0)
            .Select(t => new UnitMoveInfo(t))
            .ToList();

        if (infos.Count == 0)
        {
            return null;
        }

        float maxInitiative = infos.Select(t => t.Initiative).Max();
        List<UnitMoveInfo> maxInitiativeUnits = infos.Where(t => t.Initiative == maxInitiative).ToList();
        if (maxInitiativeUnits.Count == 1)
        {
            return units.First(t => t.Id == maxInitiativeUnits.First().UnitId);
        }
        else
        {
            int minX = maxInitiativeUnits.Select(t => t.X).Min();
            List<UnitMoveInfo> minXUnits = maxInitiativeUnits.Where(t => t.X == minX).ToList();
            if (minXUnits.Count == 1)
            {
                return units.First(t => t.Id == minXUnits.First().UnitId);
            }
            else
            {
                int minY = minXUnits.Select(t => t.Y).Min();
                List<UnitMoveInfo> minYUnits = minXUnits.Where(t => t.Y == minY).ToList();
                if (minYUnits.Count == 1)
                {
                    return units.First(t => t.Id == minYUnits.First().UnitId);
                }
                else
                {
                    return units.First(t => t.Id == minYUnits.First(a => a.Side == (int)Side.Sides.Left).UnitId);
                }
            }
        }
    }

    /// <summary>
    /// Перемещение юнита
    /// </summary>
    /// <param name="unit"></param>
    /// <param name="position"></param>
    public void MoveUnit(Unit unit, Position position)
    {
        // The move is handled by the unit's current side, so a position on the other side is
        // passed to that side as given.
        Side side = Sides[unit.Position.Side];
        side.MoveUnit(unit, position);
    }

    /// <summary>
    /// Обработка начала нового раунда
    /// </summary>
    public void StartRound()
    {
        Side leftSide = Sides[Side.Sides.Left];
        Side rightSide = Sides[Side.Sides.Right];

        // The Left side is processed before the Right side.
        leftSide.StartRound();
        rightSide.StartRound();
    }

    /// <summary>
    /// Доступные юниту действия в бою
    /// </summary>
    /// <param name="unit"></param>
    /// <returns></returns>
    public List<UnitBattleAction> GetUnitActions(Unit unit, ActionRandom random)
    {
        // The full list is returned, including actions that lack resources, but only the actions
        // with resources are handed to the action random together with the count 3.
        List<UnitBattleAction> result = unit.GetActions();
        
        random.SetSelectedActions(result.Where(t => !t.NoResources).ToList(), 3);

        return result;
    }

    /// <summary>
    /// Создать возможные позиции для цели для выбранного действия
    /// </summary>
    public void CreateUnitActionAvailableTargets()
    {
        // Maps side value 0 to 1 and 1 to 0, which relies on the two sides having the enum values
        // 0 and 1.
        Side.Sides enemySide = (Side.Sides)(((int)WaitMoveUnit.Position.Side + 1) % 2);

        ActionTarget target = SelectedAction.Action.Template.Target;

        switch (target)
        {
            case ActionTarget.Self:
                // A null list tells AI.SelectMove to skip choosing a target.
                AvailableTargets = null; // Выбор цели не требуется
                break;

            case ActionTarget.FreePositionSelfSide:
                AvailableTargets = GetFreeMovePositions(WaitMoveUnit);
                break;

            case ActionTarget.FirstLineEnemy:
                AvailableTargets = GetFirstLineUnits(enemySide);
                break;

            case ActionTarget.AnyEnemy:
                AvailableTargets = GetAllUnits(enemySide);
                break;

            default:
                throw new Exception($"Цель {SelectedAction.Action.Template.Target} (навык {SelectedAction.Action.Template.Name}) не обработан");
        }
    }

    private List<Position> GetAllUnits(Side.Sides sideType)
    {
        Side side = Sides[sideType];
        return side.GetAllUnits();
    }

    private List<Position> GetFirstLineUnits(Side.Sides sideType)
    {
        Side side = Sides[sideType];
        return side.GetFirstLineUnits();
    }

    private List<Position> GetFreeMovePositions(Unit unit)
    {
        Side side = Sides[unit.Position.Side];
        return side.GetFreePositions(unit);
    }

    public Unit GetUnitFromPosition(Position position)
    {
        Side side = Sides[position.Side];

        return side.GetUnitFromPosition(position);
    }

    public void UseEffects(UnitBattleAction battleAction, Position target, int effectOrder)
    {
        // Only effects whose Order equals effectOrder run in this call. Effects of other types
        // than damage, buff and restore are passed over without error.
        List<BattleAction.IEffect> effects = battleAction.Action.Effects.Where(t => t.Order == effectOrder).ToList();

        foreach (BattleAction.IEffect effect in effects)
        {
            if (effect is BattleAction.DamageEffect damageEffect)
            {
                UseDamageEffect(battleAction.Unit, damageEffect, target);
                continue;
            }
            if (effect is BattleAction.BuffEffect buffEffect) 
            {
                UseBuffEffect(battleAction.Unit, buffEffect, target);
                continue;
            }
            if (effect is BattleAction.RestoreEffect restoreEffect) 
            {
                UseRestoreEffect(battleAction.Unit, restoreEffect, target);
                continue;
            }
        }
    }
    /// <summary>
    /// The caller's unit parameter isn't read here.
    /// </summary>
    private void UseRestoreEffect(Unit unit, BattleAction.RestoreEffect restoreEffect, Position target)
    {
        Unit baseUnit = null;

        // For the OneRandom area, the main unit is drawn at random from the target's side and not
        // taken from the given position.
        if (restoreEffect.Area == Area.OneRandom)
        {
            baseUnit = ActionRandom.GetRandomUnit(Sides[target.Side]);
        }
        else
        {
            baseUnit = GetUnitFromPosition(target);
        }

        // Extra units come from the target side for the effect's area and are applied even when
        // the main unit is null.
        List<Unit> extraUnits = Sides[target.Side].GetExtraTargetUnits(target, restoreEffect.Area);

        if (baseUnit != null)
        {
            OneRestore oneRestore = new OneRestore(restoreEffect.Stat, restoreEffect.Value, restoreEffect.InOver);
            baseUnit.TakeRestore(oneRestore);
        }
        foreach (Unit extraUnit in extraUnits)
        {
            // Extra targets get Value times ExtraTargetModifier, rounded up. For example, 10 ×
            // 0.33 = 3.3 becomes 4.
            int value = Mathf.CeilToInt(restoreEffect.Value * restoreEffect.ExtraTargetModifier);
            OneRestore oneRestore = new OneRestore(restoreEffect.Stat, value, restoreEffect.InOver);
            extraUnit.TakeRestore(oneRestore);
        }
    }

    private void UseBuffEffect(Unit unit, BattleAction.BuffEffect buffEffect, Position target)
    {
        Unit baseUnit = null;

        if (buffEffect.Area == Area.OneRandom)
        {
            baseUnit = ActionRandom.GetRandomUnit(Sides[target.Side]);
        }
        else
        {
            baseUnit = GetUnitFromPosition(target);
        }

        List<Unit> extraUnits = Sides[target.Side].GetExtraTargetUnits(target, buffEffect.Area);

        if (baseUnit != null)
        {
            // Every buff, whatever its content, is delivered with Delivery.Debuff to both the main
            // unit and the extra units.
            baseUnit.TakeDebuff(buffEffect.Buff, Delivery.Debuff);
        }
        foreach (Unit extraUnit in extraUnits)
        {
            extraUnit.TakeDebuff(buffEffect.Buff, Delivery.Debuff);
        }

        // A buff can reduce HP, so death checks run after all targets are hit.
        CheckDeads();
    }

    private void UseDamageEffect(Unit unit, BattleAction.DamageEffect damageEffect, Position target)
    {
        Unit baseUnit = null;

        if (damageEffect.Area == Area.OneRandom)
        {
            baseUnit = ActionRandom.GetRandomUnit(Sides[target.Side]);
        }
        else
        {
            baseUnit = GetUnitFromPosition(target);
        }


        List<Unit> extraUnits = Sides[target.Side].GetExtraTargetUnits(target, damageEffect.Area);

        // Damage is computed once from the attacker and reused for every target.
        OneDamage baseDamage = unit.CalcDamage(damageEffect);

        // The log receives the damage before the crit roll, so it shows the non-crit value.
        LogPanelScript.StartUseDamageEffect(unit, damageEffect, baseUnit, extraUnits, baseDamage);

        // A single roll decides crit for the whole effect, so either every target gets crit damage
        // or none does.
        bool isCrit = ActionRandom.CheckCrit(unit.CritChance);

        if (isCrit) 
        {
            baseDamage = unit.CalcCritDamage(baseDamage);
        }

        if (baseUnit != null)
        {
            TryUseDamage(unit, baseDamage, baseUnit, isCrit);
        }

        if (extraUnits.Count > 0)
        {
            // Extra damage is derived from baseDamage after the crit was applied, so a crit also
            // raises the damage to extra targets.
            OneDamage extraDamage = unit.CalcExtraDamage(baseDamage, damageEffect.ExtraTargetModifier);

            foreach (Unit extraUnit in extraUnits)
            {
                TryUseDamage(unit, extraDamage, extraUnit, isCrit);
            }
        }

        // Deaths are checked only after all targets are hit, so a unit killed mid-effect still
        // counts as present for the rest of it.
        CheckDeads();
    }

    /// <summary>
    /// Accuracy is checked separately for each target. Any damage the target returns is applied
    /// back to the attacker as non-crit.
    /// </summary>
    private void TryUseDamage(Unit unit, OneDamage oneDamage, Unit target, bool isCrit)
    {
        if (unit.CheckAccuracy(oneDamage))
        {
            OneDamage? reflectedDamage = target.TakeDamage(oneDamage, isCrit, 0.0f);
            if (reflectedDamage != null)
            {
                unit.TakeDamage(reflectedDamage.Value, false, 0.0f);
            }
        }
    }

    public void CheckDeads()
    {
        foreach (Side side in Sides.Values)
        {
            side.CheckDeads();
        }
    }

    /// <summary>
    /// Результат сражения
    /// </summary>
    public enum BattleEndResult
    {
        Process = 0,
        WinLeft,
        WinRight,
        Draw
    }

    /// <summary>
    /// Проверить сюжет боя на его завершение и сказать его результат
    /// </summary>
    /// <returns></returns>
    private BattleEndResult CheckBattleForEnd()
    {
        // Left and Right both able: Process; neither: Draw; only Left unable: WinRight; otherwise
        // WinLeft.
        bool leftCanContinue = Sides[Side.Sides.Left].CanContinueBattle();
        bool rightCanContinue = Sides[Side.Sides.Right].CanContinueBattle();

        if (leftCanContinue && rightCanContinue)
        {
            return BattleEndResult.Process;
        }

        if (!leftCanContinue && !rightCanContinue)
        {
            return BattleEndResult.Draw;
        }

        if (!leftCanContinue)
        {
            return BattleEndResult.WinRight;
        }

        return BattleEndResult.WinLeft;
    }

    /// <summary>
    /// Действие юнита в бою (+рассчитанная информация для визуализации его в начале боя)
    /// </summary>
    public class UnitBattleAction
    {
        /// <summary>
        /// Pairs an action with its unit and index. NoResources is true as soon as one of the three
        /// lacks is set.
        /// </summary>
        public byte Id { get; private set; }
        public BattleAction Action { get; private set; }
        public Unit Unit { get; private set; }
        /// <summary>
        /// IsEnabled is not set by the constructor and stays false until someone assigns it;
        /// AI.SelectMove only considers enabled actions.
        /// </summary>
        public bool IsEnabled { get; set; }
        public bool NoStamina { get; private set; }
        public bool NoMana { get; private set; }
        public bool Rollback { get; private set; }
        public bool NoResources { get => NoStamina || NoMana || Rollback; }

        public UnitBattleAction(byte id, BattleAction action, Unit unit)
        {
            Id = id;
            Action = action;
            Unit = unit;

            // Stamina is checked once, at construction, so later stamina changes don't update this
            // flag.
            NoStamina = !unit.CheckStamina(action.Stamina);
            NoMana = false;
            Rollback = false;
        }

        public void SetNoStamina()
        {
            NoStamina = true;
        }

        public bool SetNoMana()
        {
            // Returns the assigned value, so it always returns true.
            return NoMana = true;
        }

        public bool SetRollback()
        {
            return Rollback = true;
        }
    }

    /// <summary>
    /// Plain data holder for a crit's damage type, power and value; nothing in this class computes
    /// with them.
    /// </summary>
    public class CritEffect
    {
        public DamageTypes CritEffectType { get; private set; }
        public int CritPower { get; private set; }
        public int CritValue { get; private set; }

        public CritEffect(DamageTypes critEffectType, int critPower, int critValue)
        {
            CritEffectType = critEffectType;
            CritPower = critPower;
            CritValue = critValue;
        }
    }
}
