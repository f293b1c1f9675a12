using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Локация на глобальной карте: её квесты и охота.
/// </summary>
public class Location
{
    public LocationId Id { get; private set; }
    public string Name { get; private set; }

    /// <summary>
    /// The hero may travel here only from this level on.
    /// </summary>
    public int MinLevel { get; private set; }

    /// <summary>
    /// Quests that can be taken here; UserData moves quests in and out of these lists.
    /// </summary>
    public List<Quest> AvailableQuests { get; private set; } = new List<Quest>();

    /// <summary>
    /// Started quests whose goal is met, waiting to be handed in here.
    /// </summary>
    public List<Quest> EndedQuests { get; private set; } = new List<Quest>();

    /// <summary>
    /// Set by the location's scroll on the map; raised when either quest list changes.
    /// </summary>
    public Action QuestChanged;

    public Location(LocationId id, string name, int minLevel)
    {
        Id = id;
        Name = name;
        MinLevel = minLevel;
        ResetQuests();
    }

    /// <summary>
    /// As at the start of a game: every quest of this location available, none ended. Done on
    /// creation too, so a scroll shows its quests even before the first StartGame.
    /// </summary>
    public void ResetQuests()
    {
        AvailableQuests.Clear();
        EndedQuests.Clear();
        AvailableQuests.AddRange(Quest.Quests.Values.Where(quest => quest.LocationId == Id));
    }

    public bool CanHunting => Hunts.ContainsKey(Id);

    /// <summary>
    /// Creature ids (Data.Creatures) by their (x, y) place on the right side; empty where nobody
    /// hunts.
    /// </summary>
    public (byte X, byte Y, int CreatureId)[] HuntingArmy =>
        CanHunting ? Hunts[Id].Army : new (byte, byte, int)[0];

    /// <summary>
    /// What a won hunt here pays; a new object on every call.
    /// </summary>
    public Reward GetHuntingReward()
    {
        if (!CanHunting)
            return new Reward(0, 0);
        return new Reward(Hunts[Id].Experience, Hunts[Id].Money);
    }

    private class Hunt
    {
        public (byte X, byte Y, int CreatureId)[] Army;
        public int Experience;
        public int Money;
    }

    /// <summary>
    /// Hunting grounds by location. Row x 0 is the front line. The cemetery and the ruins have
    /// no creatures yet, so there is no hunting there.
    /// </summary>
    private static Dictionary<LocationId, Hunt> CreateHunts()
    {
        var hunts = new Dictionary<LocationId, Hunt>();

        // A single rat in the front row, which a fresh level-1 knight beats.
        hunts.Add(LocationId.Capital, new Hunt
        {
            Army = new (byte, byte, int)[] { (0, 1, 3) },
            Experience = 40,
            Money = 5
        });

        // Two wolves in the front row: most hunts are won from level 2.
        hunts.Add(LocationId.GrainField, new Hunt
        {
            Army = new (byte, byte, int)[] { (0, 0, 2), (0, 2, 2) },
            Experience = 90,
            Money = 15
        });

        return hunts;
    }

    private static readonly Dictionary<LocationId, Hunt> Hunts = CreateHunts();
}
