/*
 * Fills and shows the panel for the player's current location. The panel holds a title, a
 * description chosen by location id, a hunting button enabled per location, and at most two quest
 * buttons built from a prefab. Open reads UserData.CurrentLocation each time, so that value must
 * be set first. GlobalMapMainScript calls Open after arriving somewhere and when the current
 * scroll is tapped.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LocationScript : MonoBehaviour
{
    // Заголовок окна.
    private TextMeshProUGUI Title;

    // Описание локации.
    private TextMeshProUGUI Description;

    // Кнопка для охоты.
    private Button HuntingBtn;

    #region Callback

    /// <summary>
    /// These are the buttons created by the last Open. The next Open destroys and clears them, so
    /// buttons do not pile up.
    /// </summary>
    private List<GameObject> QuestButtons = new List<GameObject>();

    private void Awake()
    {
        Title = transform.Find("Title").GetComponent<TextMeshProUGUI>();
        Description = transform.Find("DescriptionView").GetChild(0).GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>();
        transform.Find("Close").GetComponent<Button>().onClick.AddListener(Close);
        HuntingBtn = transform.Find("Hunting").GetComponent<Button>();
        // GlobalMapMainScript.Instance must already be assigned when this Awake runs. That class
        // sets it first thing in its own Awake.
        HuntingBtn.onClick.AddListener(GlobalMapMainScript.Instance.StartHunting);        
    }

    #endregion

    #region Public Functions

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void Open()
    {
        gameObject.SetActive(true);
        foreach (GameObject button in QuestButtons)
            Destroy(button);
        QuestButtons.Clear();
        Location loc = UserData.CurrentLocation;
        Title.text = loc.Name;
        Description.text = GetDescription();
        HuntingBtn.interactable = loc.CanHunting;
        // i counts buttons across both loops, and breaking at i > 1 caps the total at two, with
        // ended quests first. For example, 1 ended and 3 available quests put the ended one at x =
        // -190 and the first available one at x = 190, both at y = -150.
        int i = 0;
        foreach (Quest quest in loc.EndedQuests)
        {
            if (i > 1)
                break;
            GameObject btn = Instantiate(Resources.Load<GameObject>("Global/Prefabs/QuestButton"), this.transform);
            btn.GetComponent<QuestButtonScript>().SetEndedQuest(quest);
            btn.GetComponent<RectTransform>().anchoredPosition = new Vector2(-190 + (i * 380), -150);
            QuestButtons.Add(btn);
            i++;
        }
        foreach (Quest quest in loc.AvailableQuests)
        {
            if (i > 1)
                break;
            GameObject btn = Instantiate(Resources.Load<GameObject>("Global/Prefabs/QuestButton"), this.transform);
            btn.GetComponent<QuestButtonScript>().SetAvailableQuest(quest);
            btn.GetComponent<RectTransform>().anchoredPosition = new Vector2(-190 + (i * 380), -150);
            QuestButtons.Add(btn);
            i++;
        }
    }

    #endregion

    #region Private Functions

    /// <summary>
    /// The text is chosen by the current location's id. Locations without a case get the
    /// placeholder text.
    /// </summary>
    public string GetDescription()
    {
        switch (UserData.CurrentLocation.Id)
        {
            case LocationId.Capital:
                return "Этот шумный город - столица региона - встречает путника звоном молотов из мастерских, пестрыми вывесками лавок и ароматом жареного мяса из таверны «Усталый дракон», где всегда найдется место у камина. Узкие улочки петляют меж башен магов и шумных рыночных рядов, а в портовом районе можно найти товары из самых дальних земель империи. Охотиться тут, правда, можно лишь на крыс, если будешь расторопнее местных котов.";
            case LocationId.Cemetery:
                return "Старое городское кладбище — место тихое, сумрачное и до того запущенное, что даже местные сторожа обходят его по широкой дуге. Памятники здесь покосились от времени, склепы позаросли плющом, а вместо птиц по ветвям сухих деревьев раскачиваются клочья старого савана. Ходить сюда без дела, конечно, не стоит, но если уж совсем приспичило — можно пострелять скелетов, погонять зомби или попытаться договориться с призраками, хотя они редко слушают доводы живых.";
            default:
                return "Не задано";
        }
    }

    #endregion
}
