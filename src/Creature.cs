using System.Collections.Generic;

/// <summary>
/// Существо (противник): шаблон, по которому в бою создаются юниты.
/// </summary>
public class Creature
{
    public int Id { get; private set; }
    public CreatureRace Race { get; private set; }
    public string Name { get; private set; }
    public string Image { get; private set; }

    /// <summary>
    /// Ids in Data.ActionTemplates each race fights with. Rest is added to every creature, so the
    /// AI always has an enabled action even without stamina.
    /// </summary>
    private static readonly Dictionary<CreatureRace, int[]> RaceActions = new Dictionary<CreatureRace, int[]>
    {
        { CreatureRace.Rat, new[] { 2011001 } },
        { CreatureRace.Wolf, new[] { 2011001 } },
        { CreatureRace.Wasp, new[] { 2011002, 2011001 } },
    };
    private const int RestTemplateId = 1;

    public Creature(int id, CreatureRace race, string name, string image)
    {
        Id = id;
        Race = race;
        Name = name;
        Image = image;
    }

    /// <summary>
    /// Fresh actions (attacks first, then Rest) for one battle unit, without equipment.
    /// </summary>
    public List<BattleAction> GetCreatureBattleActions()
    {
        var actions = new List<BattleAction>();
        if (RaceActions.TryGetValue(Race, out int[] ids))
            foreach (int id in ids)
                actions.Add(new BattleAction(Data.ActionTemplates[id]));
        actions.Add(new BattleAction(Data.ActionTemplates[RestTemplateId]));
        return actions;
    }
}
