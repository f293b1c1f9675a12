/*
 * Shows a small popup with the given text. The popup's own Button hides it again when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SmallInfoScript : MonoBehaviour
{
    TextMeshProUGUI Text;

    private void Awake()
    {
        Text = transform.Find("Text").GetComponent<TextMeshProUGUI>();
        // The whole popup is the button, so a click anywhere on it closes it.
        GetComponent<Button>().onClick.AddListener(Close);
    }

    public void Show(string text)
    {
        gameObject.SetActive(true);
        this.Text.text = text;
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }
}
