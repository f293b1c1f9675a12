using System.Collections.Generic;

/// <summary>
/// Персонаж игрока.
/// </summary>
public class Player
{
    public string Name { get; private set; }
    public Sex Sex { get; private set; }
    public Class Class { get; private set; }

    /// <summary>
    /// "Unit/Human/Knight", "KnightF", "Mage" or "MageF", the portraits SelectPlayerScript shows.
    /// </summary>
    public string Image { get; private set; }
    public int Level { get; set; } = 1;

    /// <summary>
    /// Experience gained on the current level, below Formula.GetLevelExperience(Level).
    /// </summary>
    public int Experience { get; set; } = 0;

    /// <summary>
    /// The iron sword every player starts with; strike and parry take their power from it.
    /// </summary>
    private readonly Equipment weapon = Data.Equipments[1];

    public Player(string name, Sex sex, Class playerClass)
    {
        Name = name;
        Sex = sex;
        Class = playerClass;
        string image = playerClass == Class.Mage ? "Mage" : "Knight";
        Image = "Unit/Human/" + image + (sex == Sex.Female ? "F" : "");
    }

    /// <summary>
    /// Move, Rest, Dodge, then Sword strike and Parry with the sword; fresh for each battle.
    /// </summary>
    public List<BattleAction> GetPlayerBattleActions()
    {
        return new List<BattleAction>
        {
            new BattleAction(Data.ActionTemplates[2]),
            new BattleAction(Data.ActionTemplates[1]),
            new BattleAction(Data.ActionTemplates[3]),
            new BattleAction(Data.ActionTemplates[11], weapon),
            new BattleAction(Data.ActionTemplates[13], weapon),
        };
    }
}
