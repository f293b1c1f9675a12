/*
 * Keeps one side's 3x3 battlefield: a grid of cells, each recording whether it is free and which
 * unit byte id occupies it, next to the Units dictionary of living units keyed by that same id.
 * AddUnit, MoveUnit and CheckDeads update the grid, the dictionary and Unit.Position together, and
 * lookups resolve a cell's id back through Units. Targeting helpers read the grid as rows indexed
 * by x, where the lowest occupied x counts as the first line and x + 1 is the cell behind. Only
 * standard-size units are handled; other sizes throw.
 */
using System.Linq;
using System;
using System.Collections.Generic;

public class Side 
{
	public Sides SideType {get; set;}
	public bool AutoMove {get; set;}
	/// <summary>
	/// Every id stored in a non-free cell's UnitId must be a key here, since GetUnitFromPosition
	/// indexes this dictionary directly.
	/// </summary>
	public Dictionary<byte, Unit> Units {get; set;} = new ();
    public FieldPlaceInfo[,] Field { get; set; } = new FieldPlaceInfo[3, 3];
    /// <summary>
    /// Units removed by CheckDeads land here unless they were summoned.
    /// </summary>
    public Dictionary<byte, Unit> DeadUnits {get; set;} = new ();
    public Side(Sides sideType)
    {
        SideType = sideType;
        Field = new FieldPlaceInfo[3, 3];
        // Cell index i from 0 to 8 maps to x = i / 3 and y = i % 3; for example, i = 5 gives cell
        // (1, 2).
        for (byte i = 0; i < (3 * 3); i++)
        {
            Field[i / 3, i % 3] = new FieldPlaceInfo()
            {
                FieldInfo = FieldInfos.Free,
                Position = new Position(SideType, (byte)(i / 3), (byte)(i % 3))
            };
        }
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate id before the grid is touched; the cell at (x, y) is
    /// marked occupied without checking whether it was free.
    /// </summary>
    public void AddUnit(Unit unit, byte x, byte y)
    {
        Units.Add(unit.Id, unit);

        // FieldPlaceInfo is a struct, but assigning through the array element changes the stored
        // cell in place; copying the cell into a local first would lose the update.
        Field[x, y].FieldInfo = FieldInfos.Unit;
        Field[x, y].UnitId = unit.Id;
        
        unit.Position = new Position(SideType, x, y);
    }

    public void StartRound()
    {
        foreach (var unit in Units.Values)
        {
            unit.StartRound();
        }
    }

    public void MoveUnit(Unit unit, Position position) 
    {
        if (position.Side != SideType)
        {
            throw new Exception("Неверная сторона при перемещении");
        }
        else if (unit.UnitSize != Unit.UnitSizes.Standard)
        {
            throw new Exception("Для существ не стандартных размеров код не задан");
        }
        // The old cell is cleared before Position is replaced because its coordinates are read
        // from unit.Position; the destination is overwritten unchecked, so callers are expected to
        // pass a position from GetFreePositions.
        Field[unit.Position.X, unit.Position.Y].UnitId = 0;
        Field[unit.Position.X, unit.Position.Y].FieldInfo = FieldInfos.Free;
        unit.Position = position;
        Field[unit.Position.X, unit.Position.Y].UnitId = unit.Id;
        Field[unit.Position.X, unit.Position.Y].FieldInfo = FieldInfos.Unit;
    }

    public List<Position> GetFreePositions(Unit moveUnit) // Все свободные позиции для стороны.
    {
        if (moveUnit.UnitSize != Unit.UnitSizes.Standard)
        {
            throw new Exception("Для существ не стандартных размеров код не задан");
        }
        // Cast on a two-dimensional array enumerates in row-major order, so positions come back x
        // = 0 first; moveUnit is used only for the size check.
        return Field.Cast<FieldPlaceInfo>().Where(t => t.FieldInfo == FieldInfos.Free).Select(t => t.Position).ToList();
    }

    public List<Position> GetAllUnits()
    {
        return Units.Select(t => t.Value.Position).ToList();
    }

    /// <summary>
    /// Returns the positions of all units in the lowest-x row that has any non-free cell, UnitPart
    /// cells included. For example, with row 0 empty and ids 3 and 5 in row 1, it returns those two
    /// positions. It throws when all nine cells are free.
    /// </summary>
    public List<Position> GetFirstLineUnits()
    {
        for (int i = 0; i < 3; i++)
        {
            List<byte> lineUnitIds = new List<byte>();
            for (int k = 0; k < 3; k++)
            {
                if (Field[i, k].FieldInfo != FieldInfos.Free)
                {
                    lineUnitIds.Add(Field[i, k].UnitId);
                }
            }
            if (lineUnitIds.Count > 0)
            {
                return Units.Values.Where(t => lineUnitIds.Contains(t.Id)).Select(t => t.Position).ToList();
            }
        }
        throw new Exception("По идее не должно не быть элементов первого ряда");
    }

    /// <summary>
    /// Returns the units hit besides the main target for the given area; each case gathers
    /// candidates and then jumps to the shared filter under Area.Target. Target and OneRandom
    /// gather nothing and yield an empty list.
    /// </summary>
    public List<Unit> GetExtraTargetUnits(Position Target, Area area)
    {
        var result = new List<Unit>();
        var mainUnit = GetUnitFromPosition(Target);
        switch(area)
        {
            case Area.TargetLine:
                if (mainUnit != null)
                {
                    for (int k = 0; k < 3; k++)
                    {
                        result.Add(GetUnitFromPosition(Target.X, k));
                    }
                }
                goto case Area.Target;
            

            case Area.TargetAndNear:
                if (mainUnit != null)
                {
                    // Out-of-range coordinates return null from the int overload; for target (0,
                    // 1), (-1, 1) gives null, leaving (0, 0), (0, 2) and (1, 1).
                    result.Add(GetUnitFromPosition(Target.X - 1, Target.Y));
                    result.Add(GetUnitFromPosition(Target.X, Target.Y - 1));
                    result.Add(GetUnitFromPosition(Target.X, Target.Y + 1));
                    result.Add(GetUnitFromPosition(Target.X + 1, Target.Y));
                }
                goto case Area.Target;
            
            case Area.TargetAndBehind:
                if (mainUnit != null)
                {
                    result.Add(GetUnitFromPosition(Target.X + 1, Target.Y));
                }
                goto case Area.Target;


            case Area.All:
                // Area.All gathers every cell whether or not the target cell holds a unit.
                for (int x = 0; x < 3; x++)
                {
                    for (int y = 0; y < 3; y++)
                    {
                        result.Add(GetUnitFromPosition(x, y));
                    }
                }
                goto case Area.Target;

            case Area.Target:
            case Area.OneRandom:
                // Drops empty cells, the main target itself and repeats, so a unit reached twice
                // appears once.
                return result.Where(t => t != null && t != mainUnit).Distinct().ToList();
            
            default:
                throw new Exception($"Другие варианты попадания не определены");
        }
    }
    
    public void CheckDeads() {
        
        // ToList takes a snapshot so Units can be removed from inside the loop; ordering by
        // Position.Index makes deaths log in board order.
        foreach(var unit in Units.Values.OrderBy(t => t.Position.Index).ToList()) {
            if (unit.GetHp() == 0) {
                LogPanelScript.UnitDeath(unit);
                Units.Remove(unit.Id);
                if (!unit.IsSummoned) {
                    DeadUnits.Add(unit.Id, unit);
                }
                if (unit.UnitSize != Unit.UnitSizes.Standard)
                {
                    throw new Exception("Для существ не стандартных размеров код не задан");
                }
                Field[unit.Position.X, unit.Position.Y].UnitId = 0;
                Field[unit.Position.X, unit.Position.Y].FieldInfo = FieldInfos.Free;
                // DeadAction runs after the unit has left Units and its cell is free, so handlers
                // see the updated board.
                unit.DeadAction?.Invoke();
            }
        }
    }

    public bool CanContinueBattle()
    {
        // The side stays in the battle while at least one living unit remains.
        return Units.Any();
    }

    /// <summary>
    /// No bounds check: coordinates outside 0..2 throw from the array; any non-free cell, UnitPart
    /// included, resolves through Units.
    /// </summary>
    public Unit GetUnitFromPosition(Position position)
    {
        var fieldPlace = Field[position.X, position.Y];
        switch(fieldPlace.FieldInfo)
        {
            case FieldInfos.Free:
                return null;
            
            default:
                return Units[fieldPlace.UnitId];
        }
    }

    public Unit GetUnitFromPosition(int x, int y)
    {
        // Unlike the Position overload, coordinates outside the grid return null, which lets
        // neighbour lookups step past the edges.
        if (x < 0 || y < 0 || x > 2 || y > 2) return null;
        var fieldPlace = Field[x, y];
        switch(fieldPlace.FieldInfo)
        {
            case FieldInfos.Free:
                return null;
            
            default:
                return Units[fieldPlace.UnitId];
        }
    }

    public enum FieldInfos
    {
        Free,
        Unit,
        UnitPart
    }

    public enum Sides
    {
        Left,
        Right
    }
    
    public struct FieldPlaceInfo
    {
        public FieldInfos FieldInfo {get; set;}
        public byte UnitId {get; set;}
        public Position Position {get; set;}
        public override string ToString()
        {
            return $"FieldPlaceInfo {Position.ToString()} {FieldInfo.ToString()} unitId: {UnitId.ToString()}";
        }
    }

}
