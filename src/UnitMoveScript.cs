/*
 * Shows a sprite-based queue entry for a unit's move: the unit image, a green or red border by
 * side, the move index and the speed left. Awake throws if the children Canvas/Move,
 * Canvas/SpeedLeft or Border are missing.
 */
using Assets;
using TMPro;
using UnityEngine;

public class UnitMoveScript : MonoBehaviour
{
    SpriteRenderer Sprite;

    SpriteRenderer Border;

    TextMeshProUGUI MoveText;
    TextMeshProUGUI SpeedLeftText;

    void Awake()
    {
        Sprite = GetComponent<SpriteRenderer>();

        var canvas = transform.Find("Canvas");

        var move = canvas.transform.Find("Move");
        var left = canvas.transform.Find("SpeedLeft");

        MoveText = move.GetComponent<TextMeshProUGUI>();
        SpeedLeftText = left.GetComponent<TextMeshProUGUI>();

        Border = transform.Find("Border").GetComponent<SpriteRenderer>();
    }

    public void SetUnitMove(MoveQueueScript.UnitMove unitMove)
    {
        // Loads the sprite on each call from Resources under "Images/" plus the unit's image name.
        Sprite.sprite = Resources.Load<Sprite>("Images/" + unitMove.Unit.Image);

        if (unitMove.Unit.Position.Side == Side.Sides.Left)
            Border.color = Color.green;
        else
            Border.color = Color.red;

        // Move is shown zero-based here, unlike UnitMoveScript2, which adds one.
        MoveText.text = unitMove.Move.ToString();
        SpeedLeftText.text = unitMove.SpeedLeft.ToString();
    }
}
