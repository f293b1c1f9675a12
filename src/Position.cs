/*
 * Packs a board cell into one byte, with 9 cells per side laid out as a 3 by 3 grid. The index is
 * side times 9, plus x times 3, plus y. Side, X and Y decode it, and equality and hashing compare
 * only the index.
 */
using System;

/// <summary>
/// Позиция на поле
/// </summary>
public struct Position : IEquatable<Position>
{
    /// <summary>
    /// Защищённый индекс. Не трогать.
    /// </summary>
    public readonly byte Index;
    public Side.Sides Side => (Side.Sides)(Index / 9);
    /// <summary>
    /// X is taken from the index within its side. For index 14, 14 mod 9 is 5, so X is 1 and Y is
    /// 2.
    /// </summary>
    public byte X => (byte)((Index % 9) / 3);
    public byte Y => (byte)(Index % 3);
    public Position(byte index)
    {
        Index = index;
    }
    public Position(Side.Sides side, byte x, byte y)
    {
        // Example: side value 1, x 1 and y 2 give 9 + 3 + 2 = 14. X and y are expected in 0 to 2,
        // and larger values land on another cell without error.
        Index = (byte)((int)side * 9 + x * 3 + y);
    }
    /// <summary>
    /// The global:: prefix is needed because the Side property hides the Side type inside this
    /// struct.
    /// </summary>
    public Side.Sides OtherSide => Side == global::Side.Sides.Left ? global::Side.Sides.Right : global::Side.Sides.Left;

    public override bool Equals(object obj)
    {
        if (obj is Position)
        {
            Position positionObj = (Position)obj;
            return this.Equals(positionObj);
        }
        else
        {
            return false;
        }
    }
    public bool Equals(Position other)
    {
        return Index == other.Index;
    }
    public override int GetHashCode()
    {
        return HashCode.Combine(Index);
    }
    public static bool operator ==(Position left, Position right)
    {
        return left.Equals(right);
    }
    public static bool operator !=(Position left, Position right)
    {
        return !(left == right);
    }
    public override string ToString()
    {
        return $"Position {Side} {X} {Y}";
    }
}
