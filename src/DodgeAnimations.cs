/*
 * Registers "Dodge/Simple". The unit is marked animating and the action's effects are applied at
 * once, on the target or, with no target, on the unit's own place. After half a second the unit is
 * released and its move is ended.
 */
using Assets;
using System.Collections;
using UnityEngine;

public class DodgeAnimations : MonoBehaviour
{
    void Start()
    {
        AnimationManager.RegisterAnimation("Dodge/Simple", PlaySimpleDodgeAnimation);
    }

    private static IEnumerator PlaySimpleDodgeAnimation(AnimationDTO dto)
    {
        PlaceScript placeScript = BattleController.Instance.BattleScript.GetPlace(dto.Unit.Position);
        UnitScript unitScript = placeScript.UnitScript;
        unitScript.BeginAnimating();

        BattleController.Instance.Battle.UseEffects(dto.UnitBattleAction, dto.Target != null ? dto.Target.Value : dto.Unit.Position, 0);
        yield return new WaitForSeconds(0.5f);

        unitScript.EndAnimating();
        BattleController.Instance.EndUnitMove(dto.Unit);

    }
}
