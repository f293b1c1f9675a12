/*
 * Fills the child Image by a fraction from 0 to 1 and colors it from the Gradient evaluated at
 * that same fraction.
 */
using Assets;
using UnityEngine;
using UnityEngine.UI;

public class StaminaScript : MonoBehaviour
{
    private Image Indicator;

    [SerializeField]
    private Gradient Gradient;

    void Awake()
    {
        Indicator = transform.Find("Image").GetComponent<Image>();
    }

    public void SetProgress(float value)
    {
        Indicator.fillAmount = value;
        Indicator.color = Gradient.Evaluate(value);
    }
}
