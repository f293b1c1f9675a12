/*
 * Shows one move-queue entry, either a unit turn or a round start. The choice rests on IsUnit,
 * which must be set on the prefab because Awake reads it to decide which children to look up.
 * SetUnitMove fills everything when the entry is created. UpdateData later rewrites only the texts
 * as the queue shifts an existing entry, so the image, border color and flip keep their first
 * values.
 */
using Assets;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UnitMoveScript2 : MonoBehaviour
{
    public bool IsUnit = true;
    private Image Border;
    private Image Image;
    private TextMeshProUGUI InitiativeText;
    private TextMeshProUGUI MoveText;
    private TextMeshProUGUI RoundText;

    void Awake()
    {
        Border = transform.Find("Border").GetComponent<Image>();

        if (IsUnit)
        {
            Image = transform.Find("Image").GetComponent<Image>();

            InitiativeText = transform.Find("Initiative").transform.Find("Text").GetComponent<TextMeshProUGUI>();
            MoveText = transform.Find("Move").transform.Find("Text").GetComponent<TextMeshProUGUI>();
        }
        else
        {
            RoundText = transform.Find("Text").GetComponent<TextMeshProUGUI>();
        }
    }

    public void SetUnitMove(MoveQueueScript.UnitMove unitMove)
    {
        // Если это ход юнита
        if (IsUnit)
        {
            Image.sprite = Images.GetSprite(unitMove.Unit.Image);

            if (unitMove.Unit.Position.Side == Side.Sides.Left)
            {
                Border.color = PlaceScript.GreenColor;
            }
            else
            {
                Border.color = PlaceScript.RedColor;
                // Right-side portraits are mirrored with a negative X scale. The left branch never
                // resets this scale.
                Image.rectTransform.localScale = new Vector3(-1, 1, 1);
            }

            InitiativeText.text = unitMove.Initiative.ToString();
            // UnitMove.Move counts from zero, so the first move of a round shows as 1.
            MoveText.text = (unitMove.Move + 1).ToString();
        }
        // Если это начало раунда
        else
        {
            RoundText.text = unitMove.CommonInfo;
            Border.color = PlaceScript.BlueColor;
        }
    }

    public void UpdateData(MoveQueueScript.UnitMove unitMove)
    {
        // Если это ход юнита
        if (IsUnit)
        {
            InitiativeText.text = unitMove.Initiative.ToString();
            MoveText.text = (unitMove.Move + 1).ToString();
        }
        // Если это начало раунда
        else
        {
            RoundText.text = unitMove.CommonInfo;
        }
    }
}
