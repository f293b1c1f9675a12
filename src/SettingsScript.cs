/*
 * Panel with music and sound value selectors that Start sets to 5 and 7; Show and the Close button
 * toggle it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsScript : MonoBehaviour
{
    private ValueSelectButton MusicButton;
    private ValueSelectButton SoundButton;

    private void Awake()
    {
        MusicButton = transform.Find("MusicButton").GetComponent<ValueSelectButton>();
        SoundButton = transform.Find("SoundButton").GetComponent<ValueSelectButton>();

        transform.Find("Close").GetComponent<Button>().onClick.AddListener(Close);
    }

    void Start()
    {
        // Each value is clamped to its selector's range, which is 0 to 10 by default.
        MusicButton.SetValue(5);
        SoundButton.SetValue(7);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
