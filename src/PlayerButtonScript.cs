/*
 * Configures one player button: stores its Player, places it by slot, shows the name and wires a
 * click callback. Select shows or clears the selected look by scaling.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerButtonScript : MonoBehaviour
{
    public Player Player { get; private set; }

    public void Set(Player player, int pos, System.Action<PlayerButtonScript> onClick)
    {
        this.Player = player;
        // Slot -1 sits at x -570. Other slots are at -400 + pos*170, so pos 2 lands at x -60.
        if (pos == -1)
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(-570f, 0);
        }
        else
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(-400 + pos * 170, 0);
        }

        transform.Find("Text").GetComponent<TextMeshProUGUI>().text = player.Name;
        // Each Set call adds one more listener. The callback receives this button, so the owner
        // can tell which one was clicked.
        GetComponent<Button>().onClick.AddListener(
            () =>
            {
                onClick.Invoke(this);
            });
    }

    public void Select(bool value)
    {
        if (value)
        {
            // A selected button is drawn 10% larger in x and y. Deselecting returns it to normal
            // scale.
            GetComponent<RectTransform>().localScale = new Vector3(1.1f, 1.1f, 1f);
        }
        else
        {
            GetComponent<RectTransform>().localScale = Vector3.one;
        }
    }
}
