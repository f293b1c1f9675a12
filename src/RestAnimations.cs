/*
 * Registers "Rest/Simple" with the same flow as the simple dodge. Effects are applied on the
 * target or on the unit's own place, the unit is held for half a second, and then it is released
 * and its move is ended.
 */
using Assets;
using static Battle;
using System.Collections;
using UnityEngine;

public class RestAnimations : MonoBehaviour
{
    void Start()
    {
        AnimationManager.RegisterAnimation("Rest/Simple", PlaySimpleRestAnimation);
    }

    private static IEnumerator PlaySimpleRestAnimation(AnimationDTO dto)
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
