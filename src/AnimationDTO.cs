/*
 * Carries the acting unit, its action and an optional target position into an animation coroutine.
 */
using static Battle;

public class AnimationDTO
{
    public UnitBattleAction UnitBattleAction { get; set; }
    public Position? Target { get; set; }
    public Unit Unit { get; set; }
}
