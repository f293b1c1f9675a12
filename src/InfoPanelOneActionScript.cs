/*
 * One action tile. SetAction stores the action and its row index, shows an image, and wires the
 * button to report the index. Select switches the border between white and clear and records
 * IsSelected.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoPanelOneActionScript : MonoBehaviour
{
    private Image Border;
    private Image Image;
    private Button Button;
    public bool IsSelected { get; private set; }
    public BattleAction Action { get; private set; }
    public int Position { get; private set; }

    private void Awake()
    {
        Border = GetComponent<Image>();
        Image = Border.transform.Find("Image").GetComponent<Image>();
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

    public void SetAction(BattleAction action, int position, System.Action<int> onClick)
    {
        Action = action;
        Position = position;
        // The sprite comes from the action's template, not from the action itself.
        Image.sprite = Images.GetSprite(action.Template.Image);
        Button.onClick.AddListener(()=>onClick(position));
    }
}
