/*
 * Holds a static registry of prefab GameObjects loaded from Resources. Every property stays null
 * until some instance calls LoadAllPrefabs, so that call must come before anything instantiates
 * them, such as PlaceScript.CreateAndPlace or the move queue. Resources.Load returns null for a
 * path it cannot find instead of throwing, so a wrong path only shows up later when the null
 * prefab is instantiated.
 */
using Assets;
using UnityEngine;

public class Prefabs : MonoBehaviour
{
    public static GameObject Unit { get; private set; }

    public static GameObject SelectBorder { get; private set; }

    public static GameObject Action { get; private set; }

    public static GameObject MoveQueueUnit { get; private set; }

    public static GameObject MoveQueueRound { get; private set; }

    public static GameObject DamageText { get; private set; }

    public static GameObject Buff { get; private set; }

    public static GameObject SimpleShot { get; private set; }

    public static GameObject InfoPanelAction { get; private set; }

    public static GameObject InfoPanelBuff { get; private set; }

    public void LoadAllPrefabs()
    {
        Unit = Resources.Load<GameObject>("Battle/Prefabs/Unit");
        SelectBorder = Resources.Load<GameObject>("Battle/Prefabs/SelectBorder");
        Action = Resources.Load<GameObject>("Battle/Actions/Action");
        // The move queue picks between these two prefabs by move type. Both carry UnitMoveScript2.
        MoveQueueUnit = Resources.Load<GameObject>("Battle/MoveQueue/UnitMove2");
        MoveQueueRound = Resources.Load<GameObject>("Battle/MoveQueue/StartRoundMove2");
        DamageText = Resources.Load<GameObject>("Battle/Actions/DamageText/DamageText");
        Buff = Resources.Load<GameObject>("Battle/Actions/Buff/Buff");
        SimpleShot = Resources.Load<GameObject>("Battle/Actions/Animation/SwordStrike/Circle");
        InfoPanelAction = Resources.Load<GameObject>("Battle/InfoPanel/Prefabs/InfoPanelAction");
        InfoPanelBuff = Resources.Load<GameObject>("Battle/InfoPanel/Prefabs/InfoPanelBuff");
    }
}
