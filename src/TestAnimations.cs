/*
 * Registers "Test", which only holds the acting unit in its animating state for half a second,
 * then ends its move without applying any effects.
 */
using Assets;
using static Battle;
using System.Collections;
using UnityEngine;

public class TestAnimations : MonoBehaviour
{
    void Start()
    {
        AnimationManager.RegisterAnimation("Test", PlayTestAnimation);
    }

    private static IEnumerator PlayTestAnimation(AnimationDTO dto)
    {
        PlaceScript placeScript = BattleController.Instance.BattleScript.GetPlace(dto.Unit.Position);
        UnitScript unitScript = placeScript.UnitScript;
        unitScript.BeginAnimating();

        yield return new WaitForSeconds(0.5f);
        
        unitScript.EndAnimating();
        BattleController.Instance.EndUnitMove(dto.Unit);

    }
}
