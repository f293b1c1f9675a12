/*
 * Shows one buff icon with its text and plays a short pop when asked. Set stores the buff and the
 * text it showed. HasValueChanged compares a buff's current text with that stored copy, and Show
 * replays the scale pop.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuffScript : MonoBehaviour
{
    public IBuff Buff { get; private set; }

    private Image Image;
    private TextMeshProUGUI Text;
    private string LastValue;

    private Coroutine ShowCoroutine;
    private const float OvershootScale = 1.5f;
    private const float HoldDuration = 0.5f;
    private const float ShrinkDuration = 0.5f;

    private void Awake()
    {
        Image = transform.Find("Image").GetComponent<Image>();
        Text = transform.Find("Text").GetComponent<TextMeshProUGUI>();
    }

    public void Set(IBuff buff)
    {
        Buff = buff;
        LastValue = buff.Text;
        Image.sprite = Images.GetSprite(buff.Image);
        Text.text = buff.Text;
    }

    /// <summary>
    /// Only the text is compared, and LastValue changes only in Set, so the result stays true until
    /// Set runs again.
    /// </summary>
    public bool HasValueChanged(IBuff buff)
    {
        return buff.Text != LastValue;
    }

    public void Show()
    {
        // Stopping the running pop first keeps two coroutines from writing the scale at once; the
        // new one starts again from 1.5.
        if (ShowCoroutine != null)
            StopCoroutine(ShowCoroutine);
        ShowCoroutine = StartCoroutine(ShowAnimation());
    }

    private IEnumerator ShowAnimation()
    {
        // Сразу ставим большой размер
        transform.localScale = Vector3.one * OvershootScale;

        // Ждём HoldDuration
        yield return new WaitForSeconds(HoldDuration);

        // Плавно сжимаемся за ShrinkDuration
        float elapsed = 0f;
        Vector3 startScale = Vector3.one * OvershootScale;
        Vector3 targetScale = Vector3.one;

        while (elapsed < ShrinkDuration)
        {
            elapsed += Time.deltaTime;
            // Lerp clamps t at 1, so an overshooting frame stays at normal size; halfway through,
            // t = 0.5 gives scale 1.25.
            float t = elapsed / ShrinkDuration;
            transform.localScale = Vector3.Lerp(startScale, targetScale, t);
            yield return null;
        }

        transform.localScale = targetScale;
        ShowCoroutine = null;
    }
}
