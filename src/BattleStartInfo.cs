using System.Collections.Generic;

/// <summary>
/// Что нужно для начала боя: армия правой стороны.
/// </summary>
public class BattleStartInfo
{
    /// <summary>
    /// The creatures of the right side by their place, in the location's order.
    /// </summary>
    public Dictionary<Position, Creature> RightSideArmy { get; private set; } = new Dictionary<Position, Creature>();

    public BattleStartInfo(Location location)
    {
        foreach (var (x, y, creatureId) in location.HuntingArmy)
            RightSideArmy.Add(new Position(Side.Sides.Right, x, y), Data.Creatures[creatureId]);
    }
}
