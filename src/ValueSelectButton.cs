/*
 * Steps an integer between MinValue and MaxValue, starting at 5 within 0 to 10. The Left and Right
 * children step it by one, and every change rewrites the Text label.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ValueSelectButton : MonoBehaviour
{
    private Button Left;
    private Button Right;
    private TextMeshProUGUI Text;
    public int MinValue { get; private set; } = 0;
    public int MaxValue { get; private set; } = 10;
    public int Value { get; private set; } = 5;


    void Awake()
    {
        Left = transform.Find("Left").GetComponent<Button>();
        Right = transform.Find("Right").GetComponent<Button>();
        Text = transform.Find("Text").GetComponent<TextMeshProUGUI>();

        Left.onClick.AddListener(Decrease);
        Right.onClick.AddListener(Increase);
    }

    private void Decrease()
    {
        if (Value > MinValue)
            Value--;
        // At a bound the value stays put, but the label is still refreshed.
        Text.text = Value.ToString();
    }
    private void Increase()
    {
        if (Value < MaxValue)
            Value++;
        Text.text = Value.ToString();
    }

    public void SetMinValue(int value)
    {
        MinValue = value;
        // Raising the minimum pulls a lower value up. For example, Value 3 with SetMinValue(4)
        // gives 4.
        if (Value < MinValue)
            Value = MinValue;
        Text.text = Value.ToString();
    }

    public void SetMaxValue(int value)
    {
        MaxValue = value;
        if (Value > MaxValue)
            Value = MaxValue;
        Text.text = Value.ToString();
    }

    public void SetValue(int value)
    {
        // Math.Clamp throws if MinValue exceeds MaxValue; otherwise SetValue(12) with a range of 0
        // to 10 gives 10.
        Value = Math.Clamp(value, MinValue, MaxValue);
        Text.text = Value.ToString();
    }
}
