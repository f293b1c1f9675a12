/*
 * Pops a floating label over a unit on the UI canvas and destroys it after 2.5 seconds. The Set
 * overloads fill the icon and text for a plain string, a restored stat or a damage hit. Each then
 * places the label over the unit's screen position and starts the same animation: a short eased
 * burst upward, then a steady drift. Damage hits also pick a color gradient for their type and a
 * size that depends on whether the hit is critical.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DamageTextScript : MonoBehaviour
{
    /// <summary>
    /// Only the damage overload sets this; the other overloads use its current value, which is 1 on
    /// a fresh label.
    /// </summary>
    private float scaleSize = 1f;

    private Image Image;
    private TextMeshProUGUI Text;

    private RectTransform rectTransform;

    private void Awake()
    {
        Image = transform.Find("Image").GetComponent<Image>();
        Text = transform.Find("Text").GetComponent<TextMeshProUGUI>();
        rectTransform = GetComponent<RectTransform>();
    }

    public void Set(Sprite sprite, string text, Transform unitTransform)
    {
        Image.sprite = sprite;
        Text.text = text;
        PositionOverUnit(unitTransform);
        StartCoroutine(AnimateDamageText());
    }
    public void Set(string text, Transform unitTransform)
    {
        Image.sprite = null;
        // Clearing the color as well hides the Image itself, not just its sprite.
        Image.color = Color.clear;
        Text.text = text;
        PositionOverUnit(unitTransform);
        StartCoroutine(AnimateDamageText());
    }
    public void Set(OneRestore oneRestore, Transform unitTransform)
    {
        // The icon comes from the restored stat, and the text is the bare value with no sign.
        Image.sprite = Images.StatsImages[oneRestore.Stat];
        Text.text = $"{oneRestore.Value}";
        PositionOverUnit(unitTransform);
        StartCoroutine(AnimateDamageText());
    }
    public void Set(OneDamage oneDamage, bool isCrit, Transform unitTransform)
    {
        // Normal hits are drawn at 0.7 scale with a minus sign; critical hits are drawn at full
        // scale with an extra line above the number.
        if(!isCrit)
        {
            scaleSize = 0.7f;
            Text.text = $"-{oneDamage.Value}";
        }
        else
        {
            scaleSize = 1f;
            Text.text = $"КРИТ!\n-{oneDamage.Value}";
        }
        Image.sprite = Images.DamageImages[oneDamage.DamageType];

        VertexGradient gradient = new VertexGradient();
        switch(oneDamage.DamageType)
        {
            case DamageTypes.Slashing:
                gradient.topLeft = new Color(1.00f, 0.73f, 0.32f);    // #ffbb51
                gradient.bottomLeft = new Color(0.85f, 0.41f, 0.06f); // #d96810
                break;

            case DamageTypes.Piercing:
                gradient.topLeft = new Color(0.97f, 0.98f, 1.00f);    // #f7faff
                gradient.bottomLeft = new Color(0.63f, 0.66f, 0.72f); // #a1abb8
                break;

            case DamageTypes.Crushing:
                gradient.topLeft = new Color(0.84f, 0.60f, 0.36f);    // #d5995d
                gradient.bottomLeft = new Color(0.44f, 0.23f, 0.08f); // #6f3b14
                break;

            case DamageTypes.Fire:
                gradient.topLeft = new Color(1.00f, 0.52f, 0.38f);    // #ff855f
                gradient.bottomLeft = new Color(0.71f, 0.10f, 0.10f); // #b11a1a
                break;

            case DamageTypes.Energy:
                gradient.topLeft = new Color(1.00f, 0.72f, 0.96f);    // #ffb7f4
                gradient.bottomLeft = new Color(0.80f, 0.21f, 0.64f); // #cc36a4
                break;

            case DamageTypes.Ice:
                gradient.topLeft = new Color(0.67f, 0.89f, 1.00f);    // #aee3ff
                gradient.bottomLeft = new Color(0.14f, 0.46f, 0.88f); // #2475e0
                break;

            case DamageTypes.Poison:
                gradient.topLeft = new Color(0.68f, 1.00f, 0.44f);    // #adff70
                gradient.bottomLeft = new Color(0.17f, 0.63f, 0.18f); // #2ba12f
                break;

            case DamageTypes.Saint:
                gradient.topLeft = new Color(1.00f, 0.97f, 0.57f);    // #fff792
                gradient.bottomLeft = new Color(0.91f, 0.69f, 0.07f); // #e8b012
                break;

            case DamageTypes.Dark:
                gradient.topLeft = new Color(0.80f, 0.57f, 1.00f);    // #cb8eff
                gradient.bottomLeft = new Color(0.35f, 0.13f, 0.66f); // #5a21a8
                break;

            default:
                // Damage types without a case throw here, so each type needs a color pair.
                throw new Exception("Тип урона не определён");
        }

        // Copying the left corners to the right gives a purely vertical gradient.
        gradient.topRight = gradient.topLeft;
        gradient.bottomRight = gradient.bottomLeft;

        Text.colorGradient = gradient;
        PositionOverUnit(unitTransform);
        StartCoroutine(AnimateDamageText());
    }

    private void PositionOverUnit(Transform unitTransform)
    {
        // The unit's world position goes to screen pixels through the main camera, then into the
        // UI canvas's local space, so the label lands over the unit wherever the camera is.
        Vector2 screenPosition = Camera.main.WorldToScreenPoint(unitTransform.position);
        Vector2 canvasPosition;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            BattleController.Instance.UICanvas.GetComponent<RectTransform>(),
            screenPosition,
            Camera.main,
            out canvasPosition
        );

        rectTransform.anchoredPosition = canvasPosition;
    }

    private IEnumerator AnimateDamageText()
    {
        // Motion is in canvas units: 80 up during the first 0.15 s, then 120 per second until 2.5
        // s have passed.
        Vector2 startPosition = rectTransform.anchoredPosition;
        Vector2 burstEndPosition = startPosition + new Vector2(0, 80f);
        float burstDuration = 0.15f;
        float driftSpeed = 120f;
        float totalDuration = 2.5f;
        float elapsed = 0f;

        bool burstComplete = false;
        Vector2 burstPosition = startPosition;

        // Начальное scale = 0
        transform.localScale = Vector3.zero;

        while (elapsed < totalDuration)
        {
            elapsed += Time.deltaTime;

            // burstComplete is set only when a frame lands exactly on 0.15 s. Otherwise the else
            // branch takes over on the first later frame and drifts on from burstPosition, the
            // last burst frame's position.
            if (elapsed <= burstDuration && !burstComplete)
            {
                float t = elapsed / burstDuration;
                // easeOutBack для выскока и проседания
                float easeOutBack(float x)
                {
                    float c1 = 1.7f;
                    float c3 = c1 + 1f;
                    // Gives 0 at x = 0 and 1 at x = 1 but passes above 1 in between: at x = 0.5 it
                    // is 1.0875, so the label rises about 87 units before settling back to 80.
                    return 1 + c3 * Mathf.Pow(x - 1, 3) + c1 * Mathf.Pow(x - 1, 2);
                }

                float easedT = easeOutBack(t);

                burstPosition = Vector2.Lerp(startPosition, burstEndPosition, easedT);
                rectTransform.anchoredPosition = burstPosition;

                // Плавное появление + только выскок (без проседания)
                float scaleFactor = Mathf.Clamp01(t * 3f); // первые 33% пути
                // With scaleSize 1 the scale grows as 1 − (1 − f)², for example 0.75 at t = 1/6 (f
                // = 0.5), and reaches full size once f is 1, by t = 1/3.
                transform.localScale = Vector3.one * (scaleSize - Mathf.Pow(1f - (scaleFactor), 2f));

                if (elapsed >= burstDuration)
                {
                    burstComplete = true;
                    burstPosition = rectTransform.anchoredPosition;
                }
            }
            else
            {
                // Drift is measured from the end of the burst: at 2.5 s the label is 2.35 × 120 =
                // 282 units above burstPosition.
                float driftOffset = (elapsed - burstDuration) * driftSpeed;
                rectTransform.anchoredPosition = burstPosition + new Vector2(0, driftOffset);
                transform.localScale = new Vector3(scaleSize, scaleSize, 1);
            }

            yield return null;
        }

        Destroy(gameObject);
    }
}
