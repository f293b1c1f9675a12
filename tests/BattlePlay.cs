using System.Linq;

// Plays the battle scene to its end through typed commands, as a user would.
public static class BattlePlay
{
    // A new game, then Hunting at the capital: the battle with the capital's army.
    public static void StartHunt(int seed = 1)
    {
        Game.NewGame(seed);
        Game.Do("tap ScrollCapital", "click MainCanvas/LocationPanel/Hunting");
    }

    // Lets time run until every card of the player's turn is laid out and lit or locked; returns
    // the image names of the enabled cards, or null once the end panel shows.
    public static string[] WaitForTurn()
    {
        for (int i = 0; i < 400; i++)
        {
            var lines = Game.Show().Split('\n');
            if (lines.Any(l => l.StartsWith("UICanvas/EndBattlePanel/ResultImage: ")))
            {
                return null;
            }
            var cards = lines.Where(l => l.StartsWith("Actions/") && l.Contains("/Canvas/Image: "))
                .Select(l => (path: l.Substring(0, l.IndexOf("/Canvas/")), image: l.Split(": ")[1].Split(' ')[0]))
                .ToList();
            var enabled = cards.Where(c => lines.Contains(c.path + ": [scale 1.2]")).ToList();
            bool settled = cards.All(c => enabled.Contains(c) || lines.Any(l => l.StartsWith(c.path + "/Canvas/Overlay: ")));
            if (BattleController.Instance.Battle.AvailableActions?.Count == cards.Count && settled)
            {
                return enabled.Select(c => c.image).ToArray();
            }
            Game.Do("wait 0.25");
        }
        throw new System.TimeoutException("no player's turn");
    }

    // Taps the enabled card showing IMAGE, then PLACE when given; returns what the commands printed.
    public static string Play(string image, string place = null)
    {
        var lines = Game.Show().Split('\n');
        var card = lines.Where(l => l.StartsWith("Actions/") && l.EndsWith("/Canvas/Image: " + image))
            .Select(l => l.Substring(0, l.IndexOf("/Canvas/")))
            .Single(path => lines.Contains(path + ": [scale 1.2]"));
        return place == null ? Game.Do("tap " + card) : Game.Do("tap " + card, "tap " + place);
    }

    // Plays each turn the first enabled card of IMAGES (on the first lit place if it needs one);
    // returns the end panel's result line, or null if the battle did not end within 100 turns.
    public static string ToEndPreferring(params string[] images)
    {
        var enabled = WaitForTurn();
        for (int turn = 0; enabled != null && turn < 100; turn++, enabled = WaitForTurn())
        {
            Play(images.First(enabled.Contains));
            var lit = Game.Show().Split('\n').FirstOrDefault(l => l.EndsWith(": #1414DCC8"));
            if (lit != null)
            {
                Game.Do("tap " + lit.Split(": ")[0]);
            }
        }
        return Game.Line("UICanvas/EndBattlePanel/ResultImage");
    }
}
