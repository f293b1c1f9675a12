/*
 * Runs one battle scene. Awake caches the UI scripts it finds by name. Start builds the Battle
 * with the player's unit on the left and the army from the start info on the right. Update then
 * takes events from Battle one at a time and plays each through the log, queue, board and
 * animation scripts. Processing pauses while Animated is above zero, while the player must choose
 * a move (WaitForMove), and until waitTime has passed since the last event. ClickOnAction and
 * ClickOnPlace complete the player's choice and clear WaitForMove so Update resumes, and
 * BattleIsEnd stops all work after a BattleEnd event.
 */
using Assets;
using System.Linq;
using TMPro;
using UnityEngine;

public class BattleController : MonoBehaviour {
    
    /// <summary>
    /// Set in Awake, so other scripts reach the controller through Instance.
    /// </summary>
    private static BattleController _instance;
    public static BattleController Instance => _instance;

    private Prefabs Prefabs;
    private Images Images;
    private RoundScript RoundScript;
    private MoveQueueScript QueueScript;
    private ActionListScript ActionListScript;
    private InfoPanelScript InfoPanelScript;
    private EndBattlePanelScript EndBattlePanelScript;
    private LogPanelScript LogPanelScript;

    public BattleScript BattleScript { get; private set; }
    public Canvas UICanvas { get; private set; }

    private bool WaitForMove;
    public Battle Battle { get; private set; }
    /// <summary>
    /// Count of running animations. Update does no battle work while it is above zero.
    /// </summary>
    public int Animated;
    
    /// <summary>
    /// Minimum seconds between two processed events. currentWaitTime adds up frame time and is
    /// reset to 0 only when an event is processed.
    /// </summary>
    private float waitTime = 0.5f;
    private float currentWaitTime = 0;
    private bool BattleIsEnd;
    private int logCount;

    private void Awake()
    {
        _instance = this;
        Prefabs = GetComponent<Prefabs>();
        Prefabs.LoadAllPrefabs();
        Images = GetComponent<Images>();
        Images.LoadAllImages();
        BattleScript = GetComponent<BattleScript>();
        RoundScript = GameObject.Find("Round").GetComponent<RoundScript>();
        ActionListScript = GameObject.Find("Actions").GetComponent<ActionListScript>();
        UICanvas = GameObject.Find("UICanvas").GetComponent<Canvas>();
        QueueScript = UICanvas.transform.Find("QueuePanel")
            .GetComponent<MoveQueueScript>();
        InfoPanelScript = UICanvas.transform.Find("InfoPanel")
            .GetComponent<InfoPanelScript>();
        EndBattlePanelScript = UICanvas.transform.Find("EndBattlePanel")
            .GetComponent<EndBattlePanelScript>();
        LogPanelScript = UICanvas.transform.Find("LogPanel")
            .GetComponent<LogPanelScript>();
    }

    private void Start()
    {
        InfoPanelScript.gameObject.SetActive(false);
        EndBattlePanelScript.gameObject.SetActive(false);
        LogPanelScript.gameObject.SetActive(false);
        
        // When start info is missing, a default is built from the Capital location, so the scene
        // can run on its own.
        if (UserData.BattleStartInfo == null) {
            UserData.BattleStartInfo = new BattleStartInfo(Data.Locations[LocationId.Capital]);
        }
        
        // The battle id is 0. Random.Range has an exclusive upper bound for ints, so the seed lies
        // in 1..int.MaxValue-1.
        Battle = new Battle(0, (ulong) Random.Range(1, int.MaxValue));
        var leftSide = new Side(Side.Sides.Left);
        var player = UserData.MainPlayer;
        var playerUnit = new Unit(Battle, 1, player);
        leftSide.AddUnit(playerUnit, 1, 1);
        var rightSide = new Side(Side.Sides.Right) { AutoMove = true };

        // Ids follow the army's enumeration order: the first entry gets 2, the second 3, and each
        // unit is placed at the X, Y of its key.
        for (int i = 0; i < UserData.BattleStartInfo.RightSideArmy.Count; i++) {
            var unitInfo = UserData.BattleStartInfo.RightSideArmy.ElementAt(i);
            var creature = unitInfo.Value;
            var battleUnit = new Unit(Battle, (byte)(2 + i), creature);//+2, так как 0 и 1 занимают юниты лидера и наемника
            rightSide.AddUnit(battleUnit, unitInfo.Key.X, unitInfo.Key.Y);
        }
        
        Battle.Sides.Add(Side.Sides.Left, leftSide);
        Battle.Sides.Add(Side.Sides.Right, rightSide);

        LogPanelScript.BattleStartInfo(Battle);
    }

    private void Update()
    {
        if (BattleIsEnd) {
            return;
        }
        
        // Проверить наличие включенных анимаций. Если есть - пропускаем работу бэкенда.
        if (WaitForMove || Animated > 0) {
            return;
        }
        
        // At 60 frames per second, about 30 frames pass before the next event is taken.
        currentWaitTime += Time.deltaTime;

        if (currentWaitTime < waitTime) {
            return;
        }

        var nextEvent = Battle.GetNextEvent();

        // With no event ready, one of two things happens. If a unit waits for input, it is
        // highlighted, its actions are listed, and WaitForMove blocks updates until a click.
        // Otherwise Battle is asked to create an event, which a later frame picks up because
        // currentWaitTime is already past waitTime.
        if (nextEvent == null) {
            if (Battle.WaitMoveUnit != null) {
                WaitForMove = true;
                BattleScript.GetPlace(Battle.WaitMoveUnit.Position).UnitScript.Select(true);
                ActionListScript.PlaceActions(Battle.AvailableActions);
            }
            else {
                Battle.TryCreateEvent();
                return;
            }
        }

        if (nextEvent != null) {
            currentWaitTime = 0;
            ProcessWorkEvent(nextEvent.Value);
        }
    }
    
    private void ProcessWorkEvent(BattleLogEvent logEvent)
    {
        LogPanelScript.AddSplitter();
        // Each event carries its own random seed, so action outcomes are rebuilt from the event
        // rather than from shared random state.
        Battle.ActionRandom = new ActionRandom(logEvent.RandomSeed);
        
        switch (logEvent.PrimaryCode) {
            case BattleLogEvent.PrimaryCodes.BattleStart: {
                LogPanelScript.AddBattleStartLog();
                // The board and the move queue are built only on BattleStart; no unit is on the
                // field before it.
                PlaceUnitsOnField();
                QueueScript.Create(Battle);
            }
                break;
            case BattleLogEvent.PrimaryCodes.BattleEnd: {
                var result = logEvent.GetBattleEndResult();
                // Set before the panel is shown, so Update returns at once from the next frame on.
                BattleIsEnd = true;
                EndBattlePanelScript.SetEnd(result);
            }
                break;
            
            case BattleLogEvent.PrimaryCodes.RoundStart: {
                byte roundId = logEvent.GetRoundNumber();
                LogPanelScript.RoundStart(roundId);
                StartRound(roundId);
            }
                break;
            case BattleLogEvent.PrimaryCodes.RoundEnd: {
                byte roundId = logEvent.GetRoundNumber();
                EndRound(roundId);
            }
                break;
            case BattleLogEvent.PrimaryCodes.StartMove: {
                Unit unit = logEvent.GetUnit(Battle);
                StartUnitMove(unit);
            }
                break;
            case BattleLogEvent.PrimaryCodes.SkipTurn: {
                Unit unit = logEvent.GetUnit(Battle);
                EndUnitMove(unit);
            }
                break;
            case BattleLogEvent.PrimaryCodes.UseNoTargetAction: {
                var (unit, unitAction) = logEvent.GetUnitAndAction(Battle);
                // Stamina is read before StartUnitAction spends it, so ChangeStamina gets the
                // value from before the cost.
                var stamina = unit.GetStamina();
                LogPanelScript.UseNoTargetSkill(unit, unitAction);
                StartUnitAction(unit, unitAction);
                LogPanelScript.ChangeStamina(unit, stamina);
                // The animation starts last, after the log and stamina are updated. Its target is
                // null for no-target actions.
                StartUseAction(unit, unitAction, null);
            }
                break;
            case BattleLogEvent.PrimaryCodes.UseTargetAction: {
                var (unit, unitAction, target) = logEvent.GetUnitActionAndTarget(Battle);
                var stamina = unit.GetStamina();
                LogPanelScript.UseTargetSkill(unit, target, unitAction);
                StartUnitAction(unit, unitAction);
                LogPanelScript.ChangeStamina(unit, stamina);
                StartUseAction(unit, unitAction, target);
            }
                break;
        }
    }

    private void PlaceUnitsOnField()
    {
        // Indices 0 and 1 are cast to Side.Sides and must match the Left and Right keys added in
        // Start, or the dictionary lookup throws.
        for (int i = 0; i < 2; i++) {
            foreach (var unit in Battle.Sides[(Side.Sides) i].Units.Values) {
                BattleScript.GetPlace(unit.Position).CreateAndPlace(unit);
            }
        }
    }

    private void StartRound(byte roundId)
    {
        // The round number is stored and shown before Battle.StartRound runs, and the queue is
        // refreshed after it.
        Battle.Round = roundId;
        RoundScript.SetRound(Battle.Round);
        Battle.StartRound();
        QueueScript.Refresh();
    }

    private void EndRound(byte roundId)
    {
    }

    /// <summary>
    /// Accepts a target only while a move is awaited and only if the position is in
    /// AvailableTargets. It then clears every target highlight, the action list and the unit
    /// highlight, commits the choice, and clears WaitForMove so Update resumes.
    /// </summary>
    public void ClickOnPlace(Position position)
    {
        if (!WaitForMove) {
            return;
        }
        
        if (Battle.AvailableTargets == null) {
            return;
        }

        if (!Battle.AvailableTargets.Contains(position)) {
            return;
        }

        foreach (var availablePosition in Battle.AvailableTargets) {
            BattleScript.GetPlace(availablePosition).Select(false);
        }
        
        Battle.SelectedTarget = position;
        ActionListScript.RemoveActions();
        BattleScript.GetPlace(Battle.WaitMoveUnit.Position).UnitScript.Select(false);
        Battle.SetUserLogEvent();
        WaitForMove = false;
    }

    /// <summary>
    /// Selects an action and computes its targets. With several targets, only the chosen action
    /// stays listed and the targets are highlighted for ClickOnPlace. With exactly one, that target
    /// is taken at once. With none or null, the action is committed without a target.
    /// </summary>
    public void ClickOnAction(ActionScript actionScript)
    {
        if (!actionScript.UnitAction.IsEnabled) {
            return;
        }

        Battle.SelectedAction = actionScript.UnitAction;
        Battle.CreateUnitActionAvailableTargets();

        if (Battle.AvailableTargets != null && Battle.AvailableTargets.Count > 1) {
            ActionListScript.RemoveActions(Battle.SelectedAction);
            foreach (var availablePosition in Battle.AvailableTargets) {
                BattleScript.GetPlace(availablePosition).Select(true);
            }

            return;
        }

        if (Battle.AvailableTargets != null && Battle.AvailableTargets.Count == 1) {
            Battle.SelectedTarget = Battle.AvailableTargets[0];
        }

        ActionListScript.RemoveActions();
        BattleScript.GetPlace(Battle.WaitMoveUnit.Position).UnitScript.Select(false);
        Battle.SetUserLogEvent();
        WaitForMove = false;
    }

    /// <summary>
    /// Hands the unit, the action and the optional target to AnimationManager as one AnimationDTO.
    /// </summary>
    private void StartUseAction(Unit unit, Battle.UnitBattleAction unitAction, Position? target)
    {
        var dto = new AnimationDTO {Unit = unit, UnitBattleAction = unitAction, Target = target};

        AnimationManager.Instance.PlayAnimation(dto);
    }

    /// <summary>
    /// CheckDeads runs after StartMove, and the queue is refreshed after both.
    /// </summary>
    private void StartUnitMove(Unit unit)
    {
        unit.StartMove();
        Battle.CheckDeads();
        QueueScript.Refresh();
    }

    private void StartUnitAction(Unit unit, Battle.UnitBattleAction unitBattleAction) {
        BattleScript.GetPlace(unit.Position).UnitScript.Select(true);
        unit.SpendStamina(unitBattleAction.Action.Template.Stamina);
    }
    
    /// <summary>
    /// Also used for SkipTurn events. Ends the move, removes the unit highlight and refreshes the
    /// queue.
    /// </summary>
    public void EndUnitMove(Unit unit)
    {
        unit.EndMove();
        BattleScript.GetPlace(unit.Position).UnitScript.Select(false);
        QueueScript.Refresh();
    }

    /// <summary>
    /// Opens the info panel for the unit at the pressed place. Places with no unit are ignored.
    /// </summary>
    public void LongClickOnObject(PlaceScript place)
    {
        var unit = Battle.GetUnitFromPosition(place.Position);

        if (unit != null) {
            InfoPanelScript.gameObject.SetActive(true);
            InfoPanelScript.SetUnit(unit);
        }
    }

    public void OpenLog()
    {
        LogPanelScript.Activate();
    }
}
