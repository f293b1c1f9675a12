/*
 * Plays a projectile strike for four template names, which all share one coroutine. Attacker and
 * target are both marked animating while a SimpleShot object flies from the attacker to the
 * target. On arrival the shot is destroyed and the action's effects are applied at the target
 * position. Both units are then released and the move is ended.
 */
using Assets;
using static Battle;
using System.Collections;
using UnityEngine;

public class SwordStrikeAnimations : MonoBehaviour
{
    void Start()
    {
        AnimationManager.RegisterAnimation("SwordStrike/Simple", PlaySimpleStrikeAnimation);
        AnimationManager.RegisterAnimation("SwordStrike/ChargeStrike", PlaySimpleStrikeAnimation);
        AnimationManager.RegisterAnimation("SwordStrike/AnimalBite", PlaySimpleStrikeAnimation);
        AnimationManager.RegisterAnimation("SwordStrike/PoisonBite", PlaySimpleStrikeAnimation);
    }

    private static IEnumerator PlaySimpleStrikeAnimation(AnimationDTO dto)
    {
        Position unitPos = dto.Unit.Position;
        PlaceScript placeScript = BattleController.Instance.BattleScript.GetPlace(unitPos);
        UnitScript unitScript = placeScript.UnitScript;
        // A target is required: Target.Value throws when it is null, and the target place must
        // hold a unit.
        PlaceScript targetPlaceScript = BattleController.Instance.BattleScript.GetPlace(dto.Target.Value);
        UnitScript targetUnitScript = targetPlaceScript.UnitScript;

        Unit target = BattleController.Instance.Battle.GetUnitFromPosition(dto.Target.Value);
        unitScript.BeginAnimating();
        targetUnitScript.BeginAnimating();

        GameObject simpleShot = Instantiate(Prefabs.SimpleShot);

        Vector3 shotPosition = unitScript.transform.position;
        shotPosition.z = 0;
        simpleShot.transform.position = unitScript.transform.position;

        Vector3 targetPosition = targetUnitScript.transform.position;
        // Both ends of the flight path sit at depth 0; the shot starts at the attacker's depth,
        // and the first Lerp frame moves it onto that plane.
        targetPosition.z = 0;

        float shootSpeed = 50f;
        float startTime = Time.time;
        float journeyLength = Vector3.Distance(shotPosition, targetPosition);
        while (Vector3.Distance(simpleShot.transform.position, targetPosition) > 0.01f)
        {
            // At 50 units per second a 5-unit shot lasts 0.1 s; Lerp clamps the fraction at 1,
            // which lets the distance check end the loop.
            float distCovered = (Time.time - startTime) * shootSpeed;
            float fractionOfJourney = distCovered / journeyLength;

            simpleShot.transform.position = Vector3.Lerp(shotPosition, targetPosition, fractionOfJourney);
            yield return null;
        }
        Destroy(simpleShot.gameObject);

        // Effects are applied only after the shot object is gone, so their results appear at
        // impact.
        BattleController.Instance.Battle.UseEffects(dto.UnitBattleAction, dto.Target.Value, 0);

        unitScript.EndAnimating();
        targetUnitScript.EndAnimating();
        BattleController.Instance.EndUnitMove(dto.Unit);
    }
}
