using System.Linq;
using Xunit;

// The engine and the game keep static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game through the example's scenes and typed commands, as a user would.
public static class Game
{
    public static void Start(int seed = 1, int width = Runner.DefaultWidth) => Runner.Start(seed, width);

    public static string Do(params string[] commands) =>
        string.Join("\n", commands.Select(Runner.Execute).Where(o => o.Length > 0));

    public static string Show() => Runner.Execute("show");

    // The line that show prints for PATH, or null when nothing at PATH shows.
    public static string Line(string path) =>
        Show().Split('\n').FirstOrDefault(l => l.StartsWith(path + ": "))?.Substring(path.Length + 2);

    // A new game with a knight named Алиса, from the main menu to the global map, in a window WIDTH pixels wide.
    public static void NewGame(int seed = 1, int width = Runner.DefaultWidth)
    {
        Start(seed, width);
        Do("click MainCanvas/NewGame",
           "type MainCanvas/SelectPlayerPanel/InputField Алиса",
           "click MainCanvas/SelectPlayerPanel/StartGame");
    }
}
