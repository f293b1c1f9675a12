/*
 * Chooses a move for an automatically played unit: it prefers an enabled action that deals damage,
 * otherwise takes an enabled action, then lets the battle build that action's targets and picks
 * the first target when there is a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class AI
{

    public static void SelectMove(Battle battle)
    {
        List<Battle.UnitBattleAction> attackActions = battle.AvailableActions.Where(t => IsAttackingAction(t)).ToList();
        if (attackActions.Any()) 
        {
            battle.SelectedAction = attackActions.First();
        } 
        else 
        {
            // LINQ First throws here if no action is enabled. IsEnabled starts false on every
            // UnitBattleAction, so something must enable at least one before this runs.
            battle.SelectedAction = battle.AvailableActions.First(t => t.IsEnabled);
        }
        battle.CreateUnitActionAvailableTargets();
        if (battle.AvailableTargets != null) 
        {
            battle.SelectedTarget = battle.AvailableTargets[0];
        }
    }

    private static bool IsAttackingAction(Battle.UnitBattleAction action) 
    {
        if (!action.IsEnabled) 
        {
            return false;
        }

        return action.Action.Effects.OfType<BattleAction.DamageEffect>().Any();

    }


}
