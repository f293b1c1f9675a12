/*
 * One buff tile. SetBuff stores the buff and its row index, shows its image and text, and wires
 * the button to report the index. Select switches the border between white and clear and records
 * IsSelected, and Start clears the border so a tile begins unselected.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InfoPanelBuffScript : MonoBehaviour
{
    private Image Border;
    private Image Image;
    private TextMeshProUGUI Text;
    private Button Button;
    public bool IsSelected { get; private set; }
    public IBuff Buff { get; private set; }
    public int Position { get; private set; }

    private void Awake()
    {
        Border = GetComponent<Image>();
        Image = Border.transform.Find("Image").GetComponent<Image>();
        Text = Border.transform.Find("Text").GetComponent<TextMeshProUGUI>();
        Button = GetComponent<Button>();
    }
    
    private void Start()
    {
        Border.color = Color.clear;
    }

    public void Select(bool value)
    {
        Border.color = value ? Color.white : Color.clear;
        IsSelected = value;
    }

    public void SetBuff(IBuff buff, int position, System.Action<int> onClick)
    {
        Buff = buff;
        Position = position;
        Image.sprite = Images.GetSprite(buff.Image);
        Text.text = buff.Text;
        // The listener captures position, so the owning list receives this tile's index, not the
        // buff.
        Button.onClick.AddListener(()=>onClick(position));
    }
}
