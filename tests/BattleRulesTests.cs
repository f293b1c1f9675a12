using System.Collections.Generic;
using System.Linq;
using Xunit;

// The battle rules driven through Battle, Side and Unit. Tests on NewBattle run without the battle
// scene and stay clear of LogPanelScript, which needs BattleController.Instance; tests whose paths
// log (buffs, restores, Battle.UseEffects) run in the scene loaded by StartHunt.
public class BattleRulesTests
{
    private const byte PlayerId = 1;
    private const int Rat = 3;
    private const int Wolf = 2;
    private const int Wasp = 1;

    // As BattleController.Start: the player at 1,1 on the left, the creatures on the right side,
    // which moves on its own, with ids from 2.
    private static Battle NewBattle(ulong seed, params (int Creature, byte X, byte Y)[] army)
    {
        UserData.StartGame("Алиса", Sex.Male, Class.Knight);
        var battle = new Battle(0, seed);
        var left = new Side(Side.Sides.Left);
        left.AddUnit(new Unit(battle, PlayerId, UserData.MainPlayer), 1, 1);
        var right = new Side(Side.Sides.Right) { AutoMove = true };
        for (int i = 0; i < army.Length; i++)
        {
            right.AddUnit(new Unit(battle, (byte)(2 + i), Data.Creatures[army[i].Creature]), army[i].X, army[i].Y);
        }
        battle.Sides.Add(Side.Sides.Left, left);
        battle.Sides.Add(Side.Sides.Right, right);
        return battle;
    }

    private static Unit UnitById(Battle battle, byte id)
    {
        return battle.Sides.Values.SelectMany(s => s.Units.Values).First(u => u.Id == id);
    }

    // The speed part of Unit.StartRound (which also logs to the scene): nothing spent, no moves.
    private static void ResetSpeeds(Battle battle)
    {
        foreach (var unit in battle.Sides.Values.SelectMany(s => s.Units.Values))
        {
            unit.SpentSpeed = 0;
            unit.MovesInRound = 0;
            unit.BuffChangedAction = () => { };
        }
    }

    // The battle scene as a hunt in the capital loads it (BattleController.Awake sets Instance,
    // which LogPanelScript writes to): a rat (id 2) at 0,1 against the player, who moves first,
    // so the scene stands waiting for the player's choice.
    private static Battle StartHunt()
    {
        var before = BattleController.Instance;
        Game.NewGame();
        Game.Do("tap ScrollCapital", "click MainCanvas/LocationPanel/Hunting", "wait 3");
        Assert.NotSame(before, BattleController.Instance);
        var battle = BattleController.Instance.Battle;
        Assert.Equal(PlayerId, battle.WaitMoveUnit?.Id);
        return battle;
    }

    private static int[] Indices(IEnumerable<Position> positions)
    {
        return positions?.Select(p => (int)p.Index).ToArray();
    }

    [Fact]
    public void GetNextMoveUnit_RanksBySpeedLeftSharedOverMovesMade_WithGrowingMoveCost()
    {
        var battle = NewBattle(1, (Rat, 0, 1));
        ResetSpeeds(battle);
        var player = UnitById(battle, PlayerId);
        var rat = UnitById(battle, 2);
        rat.SpentSpeed = 5;

        // Player 11 vs rat 5; after one move the player has 8 left over 2 moves = 4 < 5, so the
        // rat goes although it has less speed. Moves cost 3, 6, 9: player 11 -> 8 -> 2 -> 0,
        // rat 5 -> 2 -> 0.
        var order = new List<byte>();
        for (Unit next = battle.GetNextMoveUnit(); next != null; next = battle.GetNextMoveUnit())
        {
            order.Add(next.Id);
            next.EndMove();
            Assert.True(order.Count < 10);
        }

        Assert.Equal(new byte[] { 1, 2, 1, 2, 1 }, order);
        Assert.Equal(3, player.MovesInRound);
        Assert.Equal(0, rat.CurrentSpeed);
    }

    [Theory]
    [InlineData(1, 1, 0, 2, Side.Sides.Right)] // lowest X wins, whatever the side
    [InlineData(1, 2, 1, 0, Side.Sides.Right)] // same X: lowest Y wins
    [InlineData(1, 1, 1, 1, Side.Sides.Left)]  // same place: the left side wins
    public void GetNextMoveUnit_BreaksInitiativeTiesByLowestXThenYThenLeftSide(
        byte leftX, byte leftY, byte rightX, byte rightY, Side.Sides expected)
    {
        var battle = NewBattle(1, (Rat, rightX, rightY));
        ResetSpeeds(battle);
        var player = UnitById(battle, PlayerId);
        // Speed 11 less one spent ties the player with the rat's 10.
        player.SpentSpeed = 1;
        battle.MoveUnit(player, new Position(Side.Sides.Left, leftX, leftY));

        Unit next = battle.GetNextMoveUnit();

        Assert.Equal(expected, next.Position.Side);
        Assert.Equal(expected == Side.Sides.Left ? PlayerId : (byte)2, next.Id);
    }

    [Theory]
    [InlineData(PlayerId, 1, ActionTarget.Self, null)]
    [InlineData(PlayerId, 0, ActionTarget.FreePositionSelfSide, new[] { 0, 1, 2, 3, 5, 6, 7 })]
    [InlineData(PlayerId, 3, ActionTarget.FirstLineEnemy, new[] { 12, 14 })]
    [InlineData(2, 0, ActionTarget.AnyEnemy, new[] { 4, 8 })]
    public void CreateUnitActionAvailableTargets_OffersThePlacesOfEachActionTarget(
        byte unitId, int actionIndex, ActionTarget target, int[] expected)
    {
        // Right: a wasp at 1,0 and rats at 1,2 and 2,1 (row 0 empty, so row 1 is the first line).
        // Left: the player at 1,1 and a wolf at 2,2.
        var battle = NewBattle(1, (Wasp, 1, 0), (Rat, 1, 2), (Rat, 2, 1));
        battle.Sides[Side.Sides.Left].AddUnit(new Unit(battle, 9, Data.Creatures[Wolf]), 2, 2);
        var unit = UnitById(battle, unitId);
        battle.WaitMoveUnit = unit;
        battle.SelectedAction = unit.GetActions()[actionIndex];
        Assert.Equal(target, battle.SelectedAction.Action.Template.Target);

        battle.CreateUnitActionAvailableTargets();

        Assert.Equal(expected, Indices(battle.AvailableTargets));
    }

    [Theory]
    [InlineData(Area.Target, 1, 1, new int[0])]
    [InlineData(Area.TargetLine, 1, 1, new[] { 12, 14 })]
    [InlineData(Area.TargetAndNear, 1, 1, new[] { 10, 12, 14, 16 })]
    [InlineData(Area.TargetAndBehind, 1, 1, new[] { 16 })]
    [InlineData(Area.All, 1, 1, new[] { 9, 10, 12, 14, 16, 17 })]
    [InlineData(Area.TargetAndNear, 0, 2, new int[0])] // an empty cell has no neighbours hit
    public void GetExtraTargetUnits_HitsTheCellsOfEachArea_WithoutTheMainTarget(
        Area area, byte x, byte y, int[] expected)
    {
        // Right side filled but for 0,2 and 2,0: indices 9, 10, 12, 13, 14, 16, 17.
        var battle = NewBattle(1, (Rat, 0, 0), (Rat, 0, 1), (Rat, 1, 0), (Rat, 1, 1), (Rat, 1, 2), (Rat, 2, 1), (Rat, 2, 2));
        var side = battle.Sides[Side.Sides.Right];

        var extra = side.GetExtraTargetUnits(new Position(Side.Sides.Right, x, y), area);

        Assert.Equal(expected, Indices(extra.Select(u => u.Position)));
    }

    [Fact]
    public void Dodge_WhenTheRollIsWithinItsChance_AvoidsTheStrike()
    {
        var battle = NewBattle(1, (Rat, 0, 1));
        var player = UnitById(battle, PlayerId);
        var rat = UnitById(battle, 2);
        // The player's Dodge action: a 50% dodge for one move.
        ((BattleAction.BuffEffect)player.Actions[2].Effects[0]).Buff.Copy().AddBuff(player);
        // The evasion roll of ActionRandom(2) is 10, within 50.
        battle.ActionRandom = new ActionRandom(2);
        var bite = rat.CalcDamage((BattleAction.DamageEffect)rat.Actions[0].Effects[0]);

        var reflected = player.TakeDamage(bite, false, 0f);

        Assert.Null(reflected);
        Assert.Equal(610, player.GetHp());
    }

    [Fact]
    public void Parry_WhenTheRollIsWithinItsChance_StopsTheStrikeAndStrikesBackWithTheSwordsParryPower()
    {
        var battle = NewBattle(1, (Rat, 0, 1));
        var player = UnitById(battle, PlayerId);
        var rat = UnitById(battle, 2);
        // The player's Parry action with the iron sword: 50% chance, power 20 (ParryPower × 1).
        ((BattleAction.BuffEffect)player.Actions[4].Effects[0]).Buff.Copy().AddBuff(player);
        battle.ActionRandom = new ActionRandom(2);
        var bite = rat.CalcDamage((BattleAction.DamageEffect)rat.Actions[0].Effects[0]);

        var reflected = player.TakeDamage(bite, false, 0f);

        Assert.Equal(new OneDamage(DamageTypes.Slashing, 20, Delivery.Counter), reflected);
        Assert.Equal(610, player.GetHp());
    }

    [Theory]
    [InlineData(30, 50, false, 60)] // 70 + 50 stops at 100, nothing stored above it
    [InlineData(0, 30, true, 90)]   // an over restore keeps 30 above the maximum
    public void RecoverStamina_FillsUpToTheMaximum_OrOverItWhenInOver(
        int spentBefore, int amount, bool inOver, int expectedAfterSpending40)
    {
        var battle = NewBattle(1, (Rat, 0, 1));
        var player = UnitById(battle, PlayerId);
        player.SpendStamina(spentBefore);

        player.RecoverStamina(amount, inOver);
        int restored = player.GetStamina();
        player.SpendStamina(40);

        Assert.Equal(100, restored);
        Assert.Equal(expectedAfterSpending40, player.GetStamina());
    }

    [Theory]
    [InlineData(1, 0, 33)] // amplifier 0.9: 36 × 0.9 = 32.4, rounded up
    [InlineData(6, 5, 4)]  // 6 + 5 stacks to the cap of 9: 36 × 0.1 = 3.6, rounded up
    public void CritDebuff_LowersTheSwordStrikeByATenthPerPower_StackingUpToNine(int first, int second, int expected)
    {
        var battle = NewBattle(1, (Rat, 0, 1));
        var player = UnitById(battle, PlayerId);
        var strike = (BattleAction.DamageEffect)player.Actions[3].Effects[0];
        Assert.Equal(36, player.CalcDamage(strike).Value);

        // What a slashing crit puts on its target (Unit.TakeDamage).
        new DecreaseAmplifierDebuff(first).AddBuff(player);
        if (second > 0)
        {
            new DecreaseAmplifierDebuff(second).AddBuff(player);
        }

        Assert.Single(player.BuffList);
        Assert.Equal(expected, player.CalcDamage(strike).Value);
    }

    [Theory]
    [InlineData(65, new[] { 0, 2, 4 })] // 35 stamina: the 40-stamina strike is left out, 3 of 4 drawn
    [InlineData(95, new[] { 1, 2 })]    // 5 stamina: only Rest and Dodge, both enabled
    public void TryCreateEvent_GivesTheFirstMoveToTheFastest_AndEnablesThreeRandomAffordableActions(
        int spentStamina, int[] expectedEnabled)
    {
        var battle = NewBattle(1, (Rat, 0, 1));
        ResetSpeeds(battle);
        var player = UnitById(battle, PlayerId);
        player.SpendStamina(spentStamina);

        for (int i = 0; i < 4; i++)
        {
            battle.TryCreateEvent();
        }

        // Player 11 before rat 10; the player's side waits for a choice, so the 4th call adds no event.
        Assert.Equal(
            new[] { BattleLogEvent.PrimaryCodes.BattleStart, BattleLogEvent.PrimaryCodes.RoundStart, BattleLogEvent.PrimaryCodes.StartMove },
            battle.LogEvents.Select(e => e.PrimaryCode));
        Assert.Same(player, battle.LogEvents[2].GetUnit(battle));
        Assert.Same(player, battle.WaitMoveUnit);
        Assert.Equal(5, battle.AvailableActions.Count);
        Assert.Equal(expectedEnabled, battle.AvailableActions.Where(a => a.IsEnabled).Select(a => (int)a.Id));
    }

    [Fact]
    public void PoisonHit_BecomesADebuffDealingItsPowerAtMoveStart_ThenHalvingRoundedDown_StackingBySum()
    {
        var battle = StartHunt();
        var player = UnitById(battle, PlayerId);
        // The wasp's poison bite: 50 poison, dealt as a debuff and not on the hit.
        var bite = (BattleAction.DamageEffect)new BattleAction(Data.ActionTemplates[2011002]).Effects[0];
        var poison = UnitById(battle, 2).CalcDamage(bite);
        player.TakeDamage(poison, false, 0f);
        var debuff = player.BuffList.OfType<PoisonDeBuff>().Single();
        Assert.Equal(610, player.GetHp());

        var hp = new List<int>();
        var power = new List<int>();
        for (int move = 0; player.BuffList.Contains(debuff); move++)
        {
            if (move == 1)
            {
                player.TakeDamage(poison, false, 0f); // 25 + 50 = 75 on the same debuff
            }
            player.StartMove();
            hp.Add(player.GetHp());
            power.Add(debuff.Power.Value);
            Assert.True(move < 20);
        }

        Assert.Equal(new[] { 560, 485, 448, 430, 421, 417, 415, 414 }, hp);
        Assert.Equal(new[] { 25, 37, 18, 9, 4, 2, 1, 0 }, power);
        Assert.Empty(player.BuffList);
    }

    [Theory]
    [InlineData(100, 30, false, 540, 440)] // within the maximum: 510 + 30
    [InlineData(30, 50, false, 610, 510)]  // 580 + 50 stops at 610, nothing stored above it
    [InlineData(0, 30, true, 610, 540)]    // an over restore keeps 30 above the maximum
    public void TakeRestore_HealsHpUpToTheMaximum_OrOverItWhenInOver(
        int damageBefore, int amount, bool inOver, int expectedRestored, int expectedAfter100Damage)
    {
        var battle = StartHunt();
        var player = UnitById(battle, PlayerId);
        player.TakeDirectDamage(new OneDamage(DamageTypes.Slashing, damageBefore, Delivery.Strike));

        player.TakeRestore(new OneRestore(UnitStat.Hp, amount, inOver));
        int restored = player.GetHp();
        player.TakeDirectDamage(new OneDamage(DamageTypes.Slashing, 100, Delivery.Strike));

        Assert.Equal(expectedRestored, restored);
        Assert.Equal(expectedAfter100Damage, player.GetHp());
    }

    [Theory]
    [InlineData(20, 46, new[] { 1 })] // crit roll under 50 of 1000: 36 + 18 = 54, and the debuff
    [InlineData(1, 64, new int[0])]   // no crit: 36 and no debuff
    public void SwordStrike_OnACrit_DealsHalfMoreAndPutsADecreaseAmplifierDebuffOfPower1OnTheTarget(
        ulong seed, int expectedRatHp, int[] expectedDebuffPowers)
    {
        var battle = StartHunt();
        var player = UnitById(battle, PlayerId);
        var rat = UnitById(battle, 2);
        battle.ActionRandom = new ActionRandom(seed);

        battle.UseEffects(player.GetActions()[3], rat.Position, 0);

        Assert.Equal(expectedRatHp, rat.GetHp());
        Assert.Equal(expectedDebuffPowers, rat.BuffList.OfType<DecreaseAmplifierDebuff>().Select(d => d.Power));
        Assert.Empty(player.BuffList);
    }

    [Fact]
    public void Parry_StrikesBackOnTheAttacker_ForEachParriedStrike()
    {
        var battle = StartHunt();
        var player = UnitById(battle, PlayerId);
        var rat = UnitById(battle, 2);
        battle.UseEffects(player.GetActions()[4], player.Position, 0);
        // The rat's bite: strikes of 40 then 20, each with a crit roll (none here) then an evasion roll.
        // Seed 4 rolls 4 and 82: the 40 bite is parried and struck back with 20, the 20 one lands.
        battle.ActionRandom = new ActionRandom(4);

        battle.UseEffects(rat.GetActions()[0], player.Position, 0);

        Assert.Equal(590, player.GetHp());
        Assert.Equal(80, rat.GetHp());
    }
}
