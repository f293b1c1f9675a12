/*
 * Registers "Move/Simple", which slides a unit's sprite from its place to the target place and
 * then commits the move. The unit is taken off its old place before the slide. After arriving it
 * is put on the new place and reparented to it. Only then does Battle.MoveUnit update the battle
 * state and EndUnitMove end the move.
 */
using Assets;
using static Battle;
using System.Collections;
using UnityEngine;

public class MoveAnimations : MonoBehaviour
{
    void Start()
    {
        AnimationManager.RegisterAnimation("Move/Simple", PlaySimpleMoveAnimation);
    }

    private static IEnumerator PlaySimpleMoveAnimation(AnimationDTO dto)
    {
        PlaceScript placeScript = BattleController.Instance.BattleScript.GetPlace(dto.Unit.Position);
        // Target.Value throws when the DTO has no target, so this animation needs one.
        PlaceScript toPlaceScript = BattleController.Instance.BattleScript.GetPlace(dto.Target.Value);

        UnitScript unitScript = placeScript.UnitScript;
        unitScript.BeginAnimating();

        float moveSpeed = 30f;

        Vector3 startPosition = placeScript.transform.position;
        Vector3 targetPosition = toPlaceScript.transform.position;
        // Keeps the unit's own depth from start to end so it does not jump in front of or behind
        // other sprites while moving.
        targetPosition.z = unitScript.transform.position.z;
        startPosition.z = targetPosition.z;

        float journeyLength = Vector3.Distance(startPosition, targetPosition);
        float startTime = Time.time;

        placeScript.RemoveUnit();

        while (Vector3.Distance(unitScript.transform.position, targetPosition) > 0.01f)
        {
            // At 30 units per second a 3-unit move takes 0.1 s; Lerp clamps the fraction at 1, so
            // the unit stops on the target and the loop ends.
            float distCovered = (Time.time - startTime) * moveSpeed;
            float fractionOfJourney = distCovered / journeyLength;

            unitScript.transform.position = Vector3.Lerp(startPosition, targetPosition, fractionOfJourney);
            yield return null;
        }

        unitScript.transform.position = targetPosition;
        toPlaceScript.PlaceUnit(unitScript);

        unitScript.transform.parent = toPlaceScript.transform;

        BattleController.Instance.Battle.MoveUnit(dto.Unit, dto.Target.Value);

        unitScript.EndAnimating();
        BattleController.Instance.EndUnitMove(dto.Unit);
    }
}
