/*
 * Drives a hunt's battle through BattlePlay and Game: StartHunt opens it, WaitForTurn returns the
 * names of the playable cards once the player may act, Play picks a card and, when given, a target
 * path, and ToEndPreferring plays to the end and returns the name of the result picture. Every
 * check reads the text that show prints per scene path, so a null line means nothing at that path
 * is on screen. The expected health, stamina and damage numbers hold only for the same start and
 * the same order of plays.
 */
using System.Linq;
using Xunit;

// The battle (scene 2) played from the capital's hunt with typed commands; seeds fix the random.
public class BattleTests
{
    /// <summary>
    /// The knight's and the rat's unit paths at their starting cells; once a unit moves, the path
    /// of its new cell must be used instead.
    /// </summary>
    private const string Knight = "LeftSide/Position11/Unit(Clone)";
    private const string Rat = "RightSide/Position01/Unit(Clone)";
    /// <summary>
    /// The line the tests below expect for the free own cell Position12 while Move is picked.
    /// </summary>
    private const string Lit = "#1414DCC8";

    /// <summary>
    /// Counts the shown lines that contain PART, that is, how many objects on screen match it.
    /// </summary>
    private static int Count(string screen, string part) => screen.Split('\n').Count(l => l.Contains(part));

    [Fact]
    public void BattleShowsSidesRoundQueueAndCardsAndTheEnemyAnswers()
    {
        BattlePlay.StartHunt();
        var enabled = BattlePlay.WaitForTurn();
        var screen = Game.Show();
        Assert.Equal("Knight", Game.Line(Knight));
        Assert.Equal("Rat", Game.Line(Rat));
        Assert.Equal("1", Game.Line("Round/Canvas/RoundText"));
        // Each queue entry prints one line with a Border, so ten such lines means ten entries in
        // the round queue.
        Assert.Equal(10, screen.Split('\n').Count(l => l.StartsWith("UICanvas/QueuePanel/") && l.Contains("/Border: ")));
        Assert.Equal(new[] { "Dodge", "SwordStrike", "Parry" }, enabled);
        // Two cards carry the lock overlay while three cards are playable.
        Assert.Equal(2, Count(screen, "/Canvas/Overlay: ActionLock"));

        BattlePlay.Play("SwordStrike");
        // The damage text is read half a second after the strike, before the next turn is awaited.
        Game.Do("wait 0.5");
        Assert.Equal("-36", Game.Line("UICanvas/DamageTexts/DamageText(Clone)/Text"));
        BattlePlay.WaitForTurn();
        // The rat went from 100 to 64 by the 36 shown in the damage text.
        Assert.Equal("64", Game.Line(Rat + "/Canvas/Health/Text"));
        Assert.Equal("550", Game.Line(Knight + "/Canvas/Health/Text"));
        // The strike cost the knight 40 stamina, from 100 to 60.
        Assert.Equal("60", Game.Line(Knight + "/Canvas/Stamina/Text"));

        BattlePlay.Play("SwordStrike");
        BattlePlay.WaitForTurn();
        screen = Game.Show();
        // A second strike took another 40, so 20 stamina is left, less than a strike has cost.
        Assert.Equal("20", Game.Line(Knight + "/Canvas/Stamina/Text"));
        Assert.Contains("/Canvas/Image: SwordStrike #808080B2", screen);
        Assert.Equal(1, Count(screen, "/Canvas/Overlay: ActionStop"));
    }

    [Fact]
    public void EachPlayerActionHasItsEffect()
    {
        BattlePlay.StartHunt(2);
        BattlePlay.WaitForTurn();
        BattlePlay.Play("Parry");
        Game.Do("wait 0.5");
        Assert.Equal("Parry", Game.Line(Knight + "/Canvas/BuffList/Buff(Clone)/Image"));
        BattlePlay.WaitForTurn();
        // One bite of 40 + 20 parried, and the parry struck the rat back.
        Assert.Equal("570", Game.Line(Knight + "/Canvas/Health/Text"));
        // The rat lost 20 to the parry, going from 100 to 80.
        Assert.Equal("80", Game.Line(Rat + "/Canvas/Health/Text"));

        BattlePlay.Play("Dodge");
        Game.Do("wait 0.5");
        Assert.Equal("Dodge", Game.Line(Knight + "/Canvas/BuffList/Buff(Clone)/Image"));
        BattlePlay.WaitForTurn();
        Assert.Equal("550", Game.Line(Knight + "/Canvas/Health/Text"));

        BattlePlay.Play("SwordStrike");
        BattlePlay.WaitForTurn();
        // The strike takes another 36, and the rat goes from 80 to 44.
        Assert.Equal("44", Game.Line(Rat + "/Canvas/Health/Text"));

        BattlePlay.Play("Move", "LeftSide/Position12");
        Game.Do("wait 0.5");
        // The old cell no longer holds a unit, so the knight is now read under Position12.
        Assert.Null(Game.Line(Knight));
        Assert.Equal("Knight", Game.Line("LeftSide/Position12/Unit(Clone)"));
        BattlePlay.WaitForTurn();

        Assert.Equal("90", Game.Line("LeftSide/Position12/Unit(Clone)/Canvas/Stamina/Text"));
        BattlePlay.Play("Rest");
        Game.Do("wait 0.5");
        // Rest raises the knight's stamina from 90 to 100.
        Assert.Equal("100", Game.Line("LeftSide/Position12/Unit(Clone)/Canvas/Stamina/Text"));
    }

    [Fact]
    public void LongTapOnUnitShowsItsInfoAndActionDescription()
    {
        const string Panel = "UICanvas/InfoPanel/";
        const string List = "/ActionView/Viewport/Content/Panel/";
        BattlePlay.StartHunt();
        BattlePlay.WaitForTurn();
        BattlePlay.Play("Dodge");
        // Hold is sent half a second after Dodge, so the Dodge buff already shows in the info
        // panel.
        Game.Do("wait 0.5", "hold " + Knight);

        Assert.Equal("Knight", Game.Line(Panel + "ImagePanel/Image"));
        Assert.Equal("Алиса", Game.Line(Panel + "NamePanel/Text"));
        Assert.Equal("610 | (610)", Game.Line(Panel + "MainStats/HealthPanel/Text"));
        Assert.Equal("100", Game.Line(Panel + "MainStats/StaminaPanel/Text"));
        Assert.Equal("8 | (11)", Game.Line(Panel + "MainStats/SpeedPanel/Text"));
        Assert.Equal("5.0%", Game.Line(Panel + "MainStats/CritChancePanel/Text"));
        Assert.Equal("50.0%", Game.Line(Panel + "MainStats/CritPowerPanel/Text"));
        Assert.Equal("1.00", Game.Line(Panel + "ModifiersPanel/DamagePanel/Slashing/Text"));
        Assert.Equal("0%", Game.Line(Panel + "ModifiersPanel/ResistPanel/Slashing/Text"));
        // In this panel, SwordStrike is the action entry suffixed #4, and clicking that entry
        // below opens its description.
        Assert.Equal("SwordStrike", Game.Line(Panel + "ActionsPanel" + List + "InfoPanelAction(Clone)#4/Image"));
        Assert.Equal("Dodge", Game.Line(Panel + "BuffPanel" + List + "InfoPanelBuff(Clone)/Image"));

        Game.Do("click " + Panel + "ActionsPanel" + List + "InfoPanelAction(Clone)#4");
        Assert.StartsWith("Удар мечом | Цель: Враг в первом ряду", Game.Line(Panel + "InfoPanel/ActionView/Viewport/Content/Text"));
        Game.Do("click " + Panel + "CloseButton");
        Assert.Null(Game.Line("UICanvas/InfoPanel"));
    }

    [Fact]
    public void LogPanelListsEntriesNewestFirstAndFiltersByLevel()
    {
        const string Text = "UICanvas/LogPanel/ScrollView/Viewport/Content/Text";
        BattlePlay.StartHunt();
        BattlePlay.WaitForTurn();
        BattlePlay.Play("SwordStrike");
        BattlePlay.WaitForTurn();
        Game.Do("click UICanvas/LogButton");

        var log = Game.Line(Text);
        // Because the log lists the newest entry first, the last bite comes before the strike, the
        // round start and the battle preparation.
        int bite = log.IndexOf("Укус мухи"), strike = log.IndexOf("Удар мечом"), round = log.IndexOf("Начало раунда 1");
        // Passing the log text as the message shows it in full if the order check fails.
        Assert.True(0 <= bite && bite < strike && strike < round && round < log.IndexOf("Подготовка к бою"), log);
        Assert.Contains("<color=green><b>Алиса</b>", log);
        Assert.Contains("<color=#FF77FF><b>Крыса</b>", log);

        Game.Do("click UICanvas/LogPanel/Buttons/Actions");
        Assert.Equal("[off]", Game.Line("UICanvas/LogPanel/Buttons/Actions"));
        Assert.DoesNotContain("использует навык", Game.Line(Text));
        Assert.Contains("Начало раунда 1", Game.Line(Text));
        Game.Do("click UICanvas/LogPanel/Buttons/Actions");
        // Turning the filter back on restores exactly the text read before it was turned off.
        Assert.Equal(log, Game.Line(Text));

        Game.Do("click UICanvas/LogPanel/CloseImage");
        Assert.Null(Game.Line(Text));
    }

    [Fact]
    public void TapOnPlaceThatIsNoTargetPlaysNothing()
    {
        BattlePlay.StartHunt(3);
        var enabled = BattlePlay.WaitForTurn();
        // Tapping the rat before a card is picked prints nothing and leaves the same cards
        // playable.
        Assert.Equal("", Game.Do("tap " + Rat));
        Assert.Equal(enabled, BattlePlay.WaitForTurn());

        // With Move picked, only free cells of the own side are targets.
        Assert.Equal("", BattlePlay.Play("Move", "RightSide/Position01"));
        Game.Do("wait 1");
        // The knight still stands on Position11 after the refused target, while Move stays picked
        // and actions are still offered.
        Assert.Equal("Knight", Game.Line(Knight));
        Assert.Equal(Lit, Game.Line("LeftSide/Position12"));
        Assert.Contains("/Canvas/Image: Move", Game.Show());
        Assert.NotNull(BattleController.Instance.Battle.AvailableActions);

        // On a later turn, a tap on the own unit with no card picked plays nothing either.
        Game.Do("tap LeftSide/Position12");
        enabled = BattlePlay.WaitForTurn();
        Assert.Equal("", Game.Do("tap LeftSide/Position12"));
        Assert.Equal(enabled, BattlePlay.WaitForTurn());
    }

    [Fact]
    public void QueueKeepsItsTenEntriesThroughAHuntWithTwoWolves()
    {
        Game.NewGame();
        UserData.MainPlayer.Level = 2;
        // Level 2 is set before travelling to the fields; the hunt there is played from the
        // location panel.
        Game.Do("tap ScrollGrainField", "tap ScrollGrainField", "wait 8", "click MainCanvas/LocationPanel/Hunting");
        Assert.Equal("WinText", BattlePlay.ToEndPreferring("SwordStrike", "Parry", "Dodge", "Rest", "Move"));
        Game.Do("wait 3");
        // After the hunt ends and three seconds pass, the queue still shows ten entries.
        Assert.Equal(10, Game.Show().Split('\n').Count(l => l.StartsWith("UICanvas/QueuePanel/") && l.Contains("/Border: ")));
    }

    [Theory]
    [InlineData("SwordStrike,Parry,Dodge,Rest,Move", "WinText", Rat)]
    [InlineData("Rest,Dodge,Move", "LoseText", "LeftSide/Position01/Unit(Clone)")]
    public void BattleRunsToItsEndAndShowsTheResultPicture(string preferred, string picture, string loser)
    {
        BattlePlay.StartHunt();
        // Preferring only Rest, Dodge and Move ends in a loss, while preferring SwordStrike first
        // ends in a win.
        Assert.Equal(picture, BattlePlay.ToEndPreferring(preferred.Split(',')));
        Assert.Equal("0", Game.Line(loser + "/Canvas/Health/Text"));
        Game.Do("wait 3");
        // Three seconds after its health reaches 0, the losing unit is gone from the screen; the
        // losing knight is expected at Position01, not at its starting Position11.
        Assert.Null(Game.Line(loser));
        Assert.Equal("Завершить", Game.Line("UICanvas/EndBattlePanel/EndButton/Text"));
    }
}
