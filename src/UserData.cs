using System;
using System.Collections.Generic;

/// <summary>
/// Состояние текущей игры. Статическое, поэтому переживает загрузку сцен.
/// </summary>
public static class UserData
{
    /// <summary>
    /// Null until StartGame, so a scene can tell whether a game is running.
    /// </summary>
    public static Player MainPlayer { get; private set; }
    public static List<Player> Team { get; private set; } = new List<Player>();
    public static int Money { get; set; }
    public static DateTime GameTime { get; set; }
    public static Location CurrentLocation { get; set; }

    /// <summary>
    /// Owned equipment: id in Data.Equipments -> count (never 0).
    /// </summary>
    public static Dictionary<int, int> Equipments { get; private set; } = new Dictionary<int, int>();

    /// <summary>
    /// Ids of started quests in the order they were taken; a met quest stays here until it is
    /// handed in.
    /// </summary>
    public static List<int> StartedQuests { get; private set; } = new List<int>();

    /// <summary>
    /// Hunts won for each started quest since it was taken.
    /// </summary>
    private static Dictionary<int, int> questHunts = new Dictionary<int, int>();

    /// <summary>
    /// Set by the map before the battle scene loads and read back after it.
    /// </summary>
    public static BattleStartInfo BattleStartInfo { get; set; }
    public static bool BattleStarted { get; set; }
    public static Reward BattleReward { get; set; }
    public static Battle.BattleEndResult BattleResult { get; set; }

    /// <summary>
    /// A new game: the player at level 1 in the Capital at 08:00 with 20 coins, an iron sword and
    /// three jars of holy water, and every quest back in its location.
    /// </summary>
    public static void StartGame(string name, Sex sex, Class playerClass)
    {
        MainPlayer = new Player(name, sex, playerClass);
        Team = new List<Player>();
        Money = 20;
        GameTime = new DateTime(1000, 6, 1, 8, 0, 0);
        CurrentLocation = Data.Locations[LocationId.Capital];
        Equipments = new Dictionary<int, int> { { 1, 1 }, { 3, 3 } };
        StartedQuests = new List<int>();
        questHunts = new Dictionary<int, int>();
        BattleStartInfo = null;
        BattleStarted = false;
        BattleReward = null;
        BattleResult = Battle.BattleEndResult.Process;

        foreach (var location in Data.Locations.Values)
            location.ResetQuests();
    }

    public static int GetQuestHunts(int questId)
    {
        questHunts.TryGetValue(questId, out int hunts);
        return hunts;
    }

    /// <summary>
    /// True when the last battle was won by the player's side; a win counts as a hunt for every
    /// started quest of the current location. The result is used once.
    /// </summary>
    public static bool AppendBattleResults()
    {
        bool win = BattleResult == Battle.BattleEndResult.WinLeft;
        BattleResult = Battle.BattleEndResult.Process;
        if (!win)
            return false;
        foreach (int id in StartedQuests)
            if (Quest.Quests[id].LocationId == CurrentLocation.Id)
                questHunts[id] = GetQuestHunts(id) + 1;
        return true;
    }

    /// <summary>
    /// Adds BattleReward's money and experience (a finished level carries the rest over to the
    /// next, as the map's counter shows), then drops the reward so it is paid once.
    /// </summary>
    public static void AddReward()
    {
        if (BattleReward == null)
            return;
        Money += BattleReward.Money;
        MainPlayer.Experience += BattleReward.Experience;
        while (MainPlayer.Experience >= Formula.GetLevelExperience(MainPlayer.Level))
        {
            MainPlayer.Experience -= Formula.GetLevelExperience(MainPlayer.Level);
            MainPlayer.Level++;
        }
        BattleReward = null;
    }

    /// <summary>
    /// Started quests whose goal is now met go to their location's EndedQuests (once each).
    /// </summary>
    public static void CheckQuests()
    {
        foreach (int id in StartedQuests)
        {
            Quest quest = Quest.Quests[id];
            Location location = Data.Locations[quest.LocationId];
            if (quest.IsMet && !location.EndedQuests.Contains(quest))
            {
                location.EndedQuests.Add(quest);
                location.QuestChanged?.Invoke();
            }
        }
    }

    /// <summary>
    /// Takes an available quest; pressing start again for a taken quest does nothing.
    /// </summary>
    public static void StartQuest(Quest quest)
    {
        Location location = Data.Locations[quest.LocationId];
        if (!location.AvailableQuests.Remove(quest))
            return;
        StartedQuests.Add(quest.Id);
        questHunts[quest.Id] = 0;
        location.QuestChanged?.Invoke();
    }

    /// <summary>
    /// Hands in a met quest: it leaves the location and StartedQuests and its items go to the
    /// inventory. A quest that is not met does nothing.
    /// </summary>
    public static void EndQuest(Quest quest)
    {
        Location location = Data.Locations[quest.LocationId];
        if (!location.EndedQuests.Remove(quest))
            return;
        StartedQuests.Remove(quest.Id);
        questHunts.Remove(quest.Id);
        foreach (var item in quest.RewardEquipments)
            Equipments[item.Key] = (Equipments.TryGetValue(item.Key, out int count) ? count : 0) + item.Value;
        location.QuestChanged?.Invoke();
    }
}
