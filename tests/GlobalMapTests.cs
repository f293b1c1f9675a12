/*
 * Plays the global map from a new game with Game and reads the results three ways: from the lines
 * that show prints, from the static UserData, and from Unity objects such as the Hero transform
 * and the main camera. Some tests write UserData directly, setting the level or the game time,
 * before tapping scrolls. Travelling takes two taps on a scroll, the first drawing the path, and a
 * wait. The Hunt helper starts from the map, plays a capital hunt through BattlePlay and clicks
 * the end button so that the next step finds the map again.
 */
using System;
using UnityEngine;
using Xunit;

public class GlobalMapTests
{
    private const string Head = "MainCanvas/HeadPanel/";
    private const string Location = "MainCanvas/LocationPanel/";
    private const string Items = "MainCanvas/Inventory/Items/Viewport/Content/Text";

    /// <summary>
    /// Reads the Hero object's position live as a Vector2, so each use reflects where the hero
    /// stands at that moment.
    /// </summary>
    private static Vector2 Hero => GameObject.Find("Hero").transform.position;

    /// <summary>
    /// The point 3.5 units above a scroll, where the hero is expected to stand at that location.
    /// </summary>
    private static Vector2 Above(string scroll) => GameObject.Find(scroll).transform.position + new Vector3(0, 3.5f, 0);

    // From the map in the capital: a hunt played to its end, then back to the map.
    private static string Hunt()
    {
        Game.Do("tap ScrollCapital", "click " + Location + "Hunting");
        string result = BattlePlay.ToEndPreferring("SwordStrike", "Parry", "Dodge", "Rest", "Move");
        Game.Do("click UICanvas/EndBattlePanel/EndButton");
        // Returns the name of the result picture, for example WinText after a win.
        return result;
    }

    [Fact]
    public void HeadPanelShowsTimePlayerAndMoneyAndTheHeroStandsAtTheCurrentScroll()
    {
        Game.NewGame();
        Assert.Equal("08:00", Game.Line(Head + "GameTime"));
        Assert.Equal("Алиса", Game.Line(Head + "Name"));
        Assert.Equal("1", Game.Line(Head + "Level"));
        Assert.Equal("0/100", Game.Line(Head + "ExpValue"));
        // With 0 of 100 experience, the bar image is 0 wide.
        Assert.Equal("[size 0x30]", Game.Line(Head + "ExpImage"));
        Assert.Equal("20", Game.Line(Head + "Money"));
        Assert.Equal("Столица", Game.Line("ScrollCapital/Canvas/Text"));
        Assert.Equal("Поля", Game.Line("ScrollGrainField/Canvas/Text"));
        Assert.Equal("Quest", Game.Line("ScrollCapital/P1/Quest(Clone)"));
        Assert.Equal(Above("ScrollCapital"), Hero);
    }

    [Fact]
    public void TravelDrawsThePathWalksTheHeroIntoTheNightAndOpensTheLocationOnArrival()
    {
        Game.NewGame();
        UserData.MainPlayer.Level = 2;
        // Starting at 18:30, a trip of eight seconds passes 20:00, so the night map is shown on
        // arrival.
        UserData.GameTime = new DateTime(1000, 6, 1, 18, 30, 0);

        Game.Do("tap ScrollGrainField");
        // The first tap only draws the path; the second tap starts the walk.
        Assert.Equal("Triangle", Game.Line("Path/TrianglePrefab(Clone)"));
        Game.Do("tap ScrollGrainField", "wait 8");
        Assert.Equal("Поля", Game.Line(Location + "Title"));
        Assert.Equal(Above("ScrollGrainField"), Hero);
        Assert.Null(Game.Line("Path/TrianglePrefab(Clone)"));
        // The zero-padded hh:mm texts sort in ordinal order like the times they show, so "20:15"
        // compares greater than "20:00".
        Assert.True(string.CompareOrdinal(Game.Line(Head + "GameTime"), "20:00") > 0);
        Assert.Equal("NightGlobalMap [at 0,0]", Game.Line("NightGlobalMap"));
        Assert.Equal("[at 0,0]", Game.Line("GlobalMap"));

        // After arrival, tapping another scroll leaves no path drawn, and on the scroll the hero
        // stands at the panel opens only on the second tap.
        Game.Do("tap ScrollCapital");
        Assert.Null(Game.Line("Path/TrianglePrefab(Clone)"));
        Game.Do("tap ScrollGrainField");
        Assert.Null(Game.Line(Location + "Title"));
        Game.Do("tap ScrollGrainField");
        Assert.Equal("Поля", Game.Line(Location + "Title"));
    }

    [Fact]
    public void TravelAboveTheHeroLevelShowsTheWarningAndTheHeroStays()
    {
        Game.NewGame();
        // The hero is below the level the cemetery asks for, so travel is refused: the hero stays
        // at the capital and the clock stays at 08:00.
        Game.Do("tap ScrollCemetery", "tap ScrollCemetery", "wait 5");
        Assert.StartsWith("Стоило бы немного прокачаться (хотя бы до 3 уровня)", Game.Line("MainCanvas/SmallInfoPanel/Text"));
        Assert.Equal(Above("ScrollCapital"), Hero);
        Assert.Equal("08:00", Game.Line(Head + "GameTime"));
    }

    [Fact]
    public void LocationPanelShowsTitleDescriptionHuntingAndQuestButtonsAndCloses()
    {
        Game.NewGame();
        Game.Do("tap ScrollCapital");
        Assert.Equal("Столица", Game.Line(Location + "Title"));
        Assert.StartsWith("Этот шумный город", Game.Line(Location + "DescriptionView/Viewport/Content/Text"));
        Assert.Null(Game.Line(Location + "Hunting")); // enabled: no [disabled] mark
        Assert.Equal("Охота", Game.Line(Location + "Hunting/Text"));
        Assert.Equal("Крысиная напасть", Game.Line(Location + "QuestButton(Clone)/Text"));
        Game.Do("click " + Location + "Close");
        Assert.Null(Game.Line(Location + "Title"));
    }

    [Fact]
    public void AWonHuntShowsTheRewardAndCountsUpExperienceAndMoney()
    {
        Game.NewGame();
        Assert.Equal("WinText", Hunt());
        Assert.Equal("Победа! Награда: | опыт +40 | деньги +5", Game.Line("MainCanvas/SmallInfoPanel/Text"));
        Game.Do("wait 3");
        // The three-second wait lets the count-up finish: experience is 40 of 100, and money goes
        // from 20 to 25, which UserData also holds.
        Assert.Equal("40/100", Game.Line(Head + "ExpValue"));
        Assert.Equal("[size 116x30]", Game.Line(Head + "ExpImage"));
        Assert.Equal("25", Game.Line(Head + "Money"));
        Assert.Equal(25, UserData.Money);
    }

    [Fact]
    public void AStartedQuestShowsItsProgressAndOnceMetByHuntingEndsWithItsReward()
    {
        Game.NewGame();
        // QuestsBtn toggles the quest panel, so the next click on it closes the panel again.
        Game.Do("click " + Head + "QuestsBtn");
        Assert.Equal("Нет активных квестов", Game.Line("MainCanvas/QuestInfoPanel/Quests/Viewport/Content/Text"));
        Game.Do("click " + Head + "QuestsBtn", "tap ScrollCapital", "click " + Location + "QuestButton(Clone)");
        Assert.Equal("Крысиная напасть", Game.Line("MainCanvas/QuestPanel/Title"));
        Game.Do("click MainCanvas/QuestPanel/Button", "click " + Head + "QuestsBtn");
        Assert.Equal("1\tКрысиная напасть | \tПобеды на охоте: 0/2", Game.Line("MainCanvas/QuestInfoPanel/Quests/Viewport/Content/Text"));

        Game.Do("click " + Head + "QuestsBtn");
        Assert.Equal("WinText", Hunt());
        Assert.Equal("WinText", Hunt());
        // Two won hunts meet the 0/2 goal, and the capital scroll shows the quest-end mark.
        Assert.Equal("QuestEnded", Game.Line("ScrollCapital/P1/QuestEnd(Clone)"));
        Game.Do("tap ScrollCapital");
        Assert.Equal("Сдать квест", Game.Line(Location + "QuestButton(Clone)/Text"));
        Game.Do("click " + Location + "QuestButton(Clone)", "click " + Head + "InventoryBtn");
        Assert.Contains("5\t<link=3>Банка со святой водой</link>", Game.Line(Items));
    }

    [Fact]
    public void SellingAnItemLowersItsCountRemovesItAtZeroAndRaisesTheMoney()
    {
        Game.NewGame();
        // Row 1 of the items text is the iron sword.
        Game.Do("click " + Head + "InventoryBtn", "click " + Items + " 1");
        Assert.Equal("Железный меч | Параметры: | Рубящий урон: 30 | Сила парирования: 20 | Стоимость: 10",
            Game.Line("MainCanvas/Inventory/Description/Viewport/Content/Text"));
        // The sword is selected again before the second sale; after both sales its row is gone,
        // and the money has risen from 20 to 31.
        Game.Do("click MainCanvas/Inventory/SellBtn", "click " + Items + " 1", "click MainCanvas/Inventory/SellBtn", "wait 3");
        Assert.Equal("Кол.\tНазвание | 2\t<link=3>Банка со святой водой</link>", Game.Line(Items));
        Assert.Equal("31", Game.Line(Head + "Money"));
        Assert.Equal(31, UserData.Money);
    }

    [Fact]
    public void SellWithNothingSellableSelectedIsDisabledAndTheMoneyStays()
    {
        Game.NewGame();
        // Closing and reopening the inventory drops the selected row, so selling is disabled.
        Game.Do("click " + Head + "InventoryBtn", "click " + Items + " 1", "click " + Head + "InventoryBtn", "click " + Head + "InventoryBtn");
        Assert.Equal("[disabled]", Game.Line("MainCanvas/Inventory/SellBtn"));
        // Row 0 is the header row, so selecting it still leaves nothing to sell.
        Game.Do("click " + Items + " 0");
        Assert.Equal("[disabled]", Game.Line("MainCanvas/Inventory/SellBtn"));
        Assert.Equal("disabled: MainCanvas/Inventory/SellBtn", Game.Do("click MainCanvas/Inventory/SellBtn"));
        Assert.Equal(20, UserData.Money);
        Assert.Contains("1\t<link=1>Железный меч</link>", Game.Line(Items));
    }

    [Fact]
    public void StatsShowAButtonPerPlayerWithTheMainPlayerSelected()
    {
        Game.NewGame();
        Game.Do("click " + Head + "StatsBtn");
        Assert.Equal("Алиса", Game.Line("MainCanvas/StatsPanel/Players/Button(Clone)/Text"));
        // The main player's button is marked by its 1.1 scale.
        Assert.Equal("[scale 1.1]", Game.Line("MainCanvas/StatsPanel/Players/Button(Clone)"));
        Assert.Null(Game.Line("MainCanvas/StatsPanel/Players/Button(Clone)#2/Text"));
    }

    [Fact]
    public void HeadButtonsToggleTheirPanelAndOpeningOneClosesTheOthers()
    {
        Game.NewGame();
        // Opening the inventory closes the stats panel that was open.
        Game.Do("click " + Head + "StatsBtn", "click " + Head + "InventoryBtn");
        Assert.Null(Game.Line("MainCanvas/StatsPanel/Players/Button(Clone)/Text"));
        Assert.NotNull(Game.Line(Items));
        Game.Do("click " + Head + "InventoryBtn");
        Assert.Null(Game.Line(Items));
    }

    [Fact]
    public void CameraPansWithinBoundsZoomsBetween15And28AndFollowsAHoveredEdge()
    {
        Game.NewGame();
        var camera = Camera.main;
        Game.Do("drag MainCanvas/DragImage 100 0");
        // A drag of 100 pixels moves the camera to about x = -3.
        Assert.InRange(camera.transform.position.x, -3.01f, -2.9f);
        Game.Do("drag MainCanvas/DragImage 100000 0");
        // A far larger drag stops at the left bound, near x = -23.
        Assert.InRange(camera.transform.position.x, -23.5f, -23f);

        Game.Do("scroll MainCanvas/DragImage -1");
        // One notch out moves the size from 15 to 20, and larger steps stop at 28.3 going out and
        // at 15 going in.
        Assert.Equal(20f, camera.orthographicSize);
        Game.Do("scroll MainCanvas/DragImage -10");
        Assert.Equal(28.3f, camera.orthographicSize);
        Game.Do("scroll MainCanvas/DragImage 10");
        Assert.Equal(15f, camera.orthographicSize);

        float y = camera.transform.position.y;
        Game.Do("hover MainCanvas/Edges/Top", "wait 1", "leave MainCanvas/Edges/Top");
        // Hovering the top edge for one second moves the camera up by more than one unit.
        Assert.True(camera.transform.position.y > y + 1);
        Assert.Equal(1f, camera.rect.width);
        Assert.Equal(1f, camera.rect.height);

        // A 4:3 window: bars above and below, 12.5 % each.
        Game.NewGame(width: 1440);
        // Show prints the 0.125 offset rounded as 0.13, and the height is 1 - 2 × 0.125 = 0.75.
        Assert.Equal("[at 0,3.5] [size 15] [rect 0,0.13,1,0.75]", Game.Line("Main Camera"));
    }
}
