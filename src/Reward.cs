using System.Collections.Generic;

/// <summary>
/// Награда за бой: опыт и деньги.
/// </summary>
public class Reward
{
    public int Experience { get; private set; }
    public int Money { get; private set; }

    public Reward(int experience, int money)
    {
        Experience = experience;
        Money = money;
    }

    /// <summary>
    /// The text shown on the map after a win; parts that are zero are left out.
    /// </summary>
    public override string ToString()
    {
        var lines = new List<string> { "Победа! Награда:" };
        if (Experience > 0)
            lines.Add($"опыт +{Experience}");
        if (Money > 0)
            lines.Add($"деньги +{Money}");
        return string.Join('\n', lines);
    }
}
