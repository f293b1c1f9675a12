using System;
using System.Collections.Generic;

/// <summary>
/// Квест: выиграть несколько охот в своей локации и получить предметы.
/// </summary>
public class Quest
{
    public int Id { get; private set; }
    public LocationId LocationId { get; private set; }
    public string Name { get; private set; }
    public string Text { get; private set; }
    public string StartButtonText { get; private set; }
    public string EndButtonText { get; private set; }

    /// <summary>
    /// Hunts to win in the quest's location after it is started.
    /// </summary>
    public int HuntsNeeded { get; private set; }

    /// <summary>
    /// Equipment id -> count, put in the inventory when the quest is handed in.
    /// </summary>
    public Dictionary<int, int> RewardEquipments { get; private set; }

    /// <summary>
    /// Progress line for the quests panel, e.g. "Победы на охоте: 1/2".
    /// </summary>
    public Func<string> Indicator { get; private set; }

    public bool IsMet => UserData.GetQuestHunts(Id) >= HuntsNeeded;

    public Quest(int id, LocationId locationId, string name, string text, string startButtonText,
        string endButtonText, int huntsNeeded, Dictionary<int, int> rewardEquipments)
    {
        Id = id;
        LocationId = locationId;
        Name = name;
        Text = text;
        StartButtonText = startButtonText;
        EndButtonText = endButtonText;
        HuntsNeeded = huntsNeeded;
        RewardEquipments = rewardEquipments;
        Indicator = () => $"Победы на охоте: {Math.Min(UserData.GetQuestHunts(Id), HuntsNeeded)}/{HuntsNeeded}";
    }

    private static Dictionary<int, Quest> CreateQuests()
    {
        var quests = new Dictionary<int, Quest>();

        var rats = new Quest(
            id: 1, LocationId.Capital, name: "Крысиная напасть",
            text: "Хозяин таверны «Усталый дракон» жалуется: крысы совсем обнаглели и таскают припасы прямо из погреба. " +
                "Дважды одолей крыс на охоте в столице, и он отблагодарит тебя парой банок со святой водой.",
            startButtonText: "Крысиная напасть", endButtonText: "Сдать квест",
            huntsNeeded: 2, rewardEquipments: new Dictionary<int, int> { { 3, 2 } });
        quests.Add(rats.Id, rats);

        return quests;
    }

    public static Dictionary<int, Quest> Quests = CreateQuests();
}
