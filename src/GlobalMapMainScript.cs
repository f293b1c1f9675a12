/*
 * Runs the world-map scene. Awake wires up the header and the panels, Start begins or resumes the
 * game, and one frame later the hero is placed on the current location's scroll and any battle
 * result is applied. A tap on another scroll selects it and draws a path, and a second tap walks
 * the hero along that path. Each second of walking advances game time by an hour and may
 * cross-fade the day and night maps. Money and experience gains count up in the header through
 * coroutines. The static Instance lets other panels call back into this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using System;

public class GlobalMapMainScript : MonoBehaviour
{
    private SpriteRenderer GlobalMap;
    private SpriteRenderer NightGlobalMap;
    /// <summary>
    /// ScrollScript instances fill this through RegisterScroll, keyed by location, so the scroll
    /// for UserData.CurrentLocation can be looked up.
    /// </summary>
    private Dictionary<LocationId, ScrollScript> LocationScrolls = new Dictionary<LocationId, ScrollScript>();
    private BezierArrow Path;
    private Transform Hero;
    private LocationScript LocationPanel;
    private SmallInfoScript SmallInfo;
    private CameraDragHandler CameraHandler;
    private InventoryScript Inventory;
    private GlobalStatsScript GlobalStats;
    private QuestPanelScript QuestPanel;
    private QuestInfoPanel QuestInfo;

    // Панель информации в окне.
    // Время.
    private TextMeshProUGUI GameTime;

    // Имя игрока.
    private TextMeshProUGUI PlayerName;
    // Уровень игрока.
    private TextMeshProUGUI PlayerLevel;
    // Статус полоски опыта игрока.
    private TextMeshProUGUI PlayerExp;
    // Деньги игрока.
    private TextMeshProUGUI Money;
    // Шлейка-статус шкалы опыта
    private Image PlayerExpImg;

    // Конечная точка локации для перемещения.
    private Location TargetLocation;

    public static GlobalMapMainScript Instance { get; private set; }

    private ScrollScript CurrentScroll
    {
        // The Dictionary indexer throws when the current location's scroll has not registered yet.
        // That is why the first read waits a frame in AfterAllStarts.
        get { return LocationScrolls[UserData.CurrentLocation.Id]; }
    }

    void Awake()
    {
        // Instance is assigned before any lookup, so components whose Awake runs later, such as
        // LocationScript, can subscribe to it. Each GameObject.Find by name throws further down if
        // the object is missing.
        Instance = this;
        GlobalMap = GameObject.Find("GlobalMap").GetComponent<SpriteRenderer>();
        NightGlobalMap = GameObject.Find("NightGlobalMap").GetComponent<SpriteRenderer>();
        Path = GameObject.Find("Path").GetComponent<BezierArrow>();
        Hero = GameObject.Find("Hero").transform;

        Transform MainCanvas = GameObject.Find("MainCanvas").transform;
        CameraHandler = MainCanvas.Find("DragImage").GetComponent<CameraDragHandler>();
        LocationPanel = MainCanvas.Find("LocationPanel").GetComponent<LocationScript>();
        SmallInfo = MainCanvas.Find("SmallInfoPanel").GetComponent<SmallInfoScript>();
        Inventory = MainCanvas.Find("Inventory").GetComponent<InventoryScript>();
        GlobalStats = MainCanvas.Find("StatsPanel").GetComponent<GlobalStatsScript>();
        QuestPanel = MainCanvas.Find("QuestPanel").GetComponent<QuestPanelScript>();
        QuestInfo = MainCanvas.Find("QuestInfoPanel").GetComponent<QuestInfoPanel>();


        Transform HeadTransform = MainCanvas.transform.Find("HeadPanel").transform;
        GameTime = HeadTransform.Find("GameTime").GetComponent<TextMeshProUGUI>();
        PlayerName = HeadTransform.Find("Name").GetComponent<TextMeshProUGUI>();
        PlayerLevel = HeadTransform.Find("Level").GetComponent<TextMeshProUGUI>();
        PlayerExp = HeadTransform.Find("ExpValue").GetComponent<TextMeshProUGUI>();
        PlayerExpImg = HeadTransform.Find("ExpImage").GetComponent<Image>();
        Money = HeadTransform.Find("Money").GetComponent<TextMeshProUGUI>();
        // These three header buttons each toggle one panel through the Open methods below.
        HeadTransform.Find("InventoryBtn").GetComponent<Button>().onClick.AddListener(OpenInventory);
        HeadTransform.Find("StatsBtn").GetComponent<Button>().onClick.AddListener(OpenStats);
        HeadTransform.Find("QuestsBtn").GetComponent<Button>().onClick.AddListener(OpenQuests);
    }

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        // Every panel starts hidden, whatever its state in the scene.
        CloseAllPanels();
        // Starts a new game only when none is running, before the time and player info below are read.
        if (UserData.MainPlayer == null)
            UserData.StartGame("Милана", Sex.Female, Class.Knight);
        SetStartTime();
        UpdatePlayerInfo();
        StartCoroutine(AfterAllStarts());
    }

    public void RegisterScroll(ScrollScript script)
    {
        LocationScrolls[script.LocationId] = script;
    }

    /// <summary>
    /// Waits one frame so every ScrollScript can register in its own Start before CurrentScroll
    /// is read.
    /// </summary>
    IEnumerator AfterAllStarts()
    {
        yield return null;
        Vector3 scrollPos = CurrentScroll.transform.position;
        // The hero stands 3.5 units above the scroll, the same offset MoveHeroCoroutine adds to
        // each path point.
        Hero.transform.position = new Vector3(scrollPos.x, scrollPos.y + 3.5f, -10);
        CameraHandler.CenterOnHero(Hero);
        if (UserData.BattleStarted)
        {
            // StartBattle raises this flag before loading the battle scene. Clearing it first
            // makes the result apply once, on the first return to the map.
            UserData.BattleStarted = false;
            if (UserData.AppendBattleResults())
            {                
                SmallInfo.Show(UserData.BattleReward.ToString());
                // Both animations receive values read before AddReward runs, so they count up from
                // the old amounts to the rewarded ones.
                if (UserData.BattleReward.Experience > 0) 
                    StartCoroutine(AddExpCoroutine(UserData.MainPlayer.Experience, UserData.MainPlayer.Level, UserData.BattleReward.Experience));
                if (UserData.BattleReward.Money > 0)
                    moneyCoroutine = StartCoroutine(AddMoneyCoroutine(UserData.Money, UserData.BattleReward.Money));
                UserData.AddReward();
                UserData.CheckQuests();
            }
            else
                UserData.BattleReward = null;
        }
    }

    public bool CheckMainPanelOpened()
    {
        // SmallInfo is not part of this check, so a notice on its own does not block taps on the
        // map.
        return Inventory.gameObject.activeSelf || LocationPanel.gameObject.activeSelf || GlobalStats.gameObject.activeSelf || QuestPanel.gameObject.activeSelf || QuestInfo.gameObject.activeSelf;
    }

    public void OpenInventory()
    {
        // The open state is read before CloseAllPanels. A second press therefore closes the panel,
        // and a press while another panel is open swaps to this one.
        bool isOpen = Inventory.gameObject.activeSelf;
        CloseAllPanels();
        if (!isOpen)
            Inventory.Show();
    }

    public void OpenStats()
    {
        bool isOpen = GlobalStats.gameObject.activeSelf;
        CloseAllPanels();
        if (!isOpen)
            GlobalStats.Show();
    }

    public void OpenQuests()
    {
        // The quests button toggles QuestInfo, not the QuestPanel used for starting quests.
        bool isOpen = QuestInfo.gameObject.activeSelf;
        CloseAllPanels();
        if (!isOpen)
            QuestInfo.Show();
    }

    public void StartHunting()
    {
        // The hunting reward is fixed here, before the battle scene loads. AfterAllStarts reads it
        // back after the return.
        UserData.BattleReward = UserData.CurrentLocation.GetHuntingReward();
        UserData.BattleStartInfo = new BattleStartInfo(UserData.CurrentLocation);
        StartBattle();
    }

    public void ShowQuestStartPanel(Quest quest)
    {
        CloseAllPanels();
        QuestPanel.ShowStartQuest(quest);
    }

    public void ShowQuestEndPanel(Quest quest)
    {
        CloseAllPanels();
        UserData.EndQuest(quest);
    }

    public void StartQuest(Quest quest)
    {
        CloseAllPanels();
        UserData.StartQuest(quest);      
    }

    /// <summary>
    /// A tap on the current scroll toggles its location panel. The first tap on another scroll
    /// selects it and draws the path. A second tap on that same selection either warns about its
    /// level or starts the walk. Tapping a different scroll redraws the path toward it.
    /// </summary>
    public void ScrollClicked(ScrollScript scroll)
    {
        // The current scroll still closes its own location panel; other map taps wait for panels to close.
        if (CheckMainPanelOpened() && !(scroll == CurrentScroll && LocationPanel.gameObject.activeSelf))
            return;

        // Taps are ignored during a walk, so the target and the path cannot change mid-route.
        if (heroMoving)
            return;

        if (scroll == CurrentScroll)
        {
            if (LocationPanel.gameObject.activeSelf)
                LocationPanel.Close();
            else
            {
                CloseAllPanels();
                LocationPanel.Open();
            }
            return;
        }
        if (TargetLocation == null || TargetLocation != scroll.Location)
        {
            CloseAllPanels();
            TargetLocation = scroll.Location;
            Path.DrawBezierLine(CurrentScroll.transform, scroll.transform);
        }
        else
        {
            // A location whose MinLevel is above the player's level shows the scroll's danger text
            // instead of travelling, and the selection is kept.
            if (TargetLocation.MinLevel > UserData.MainPlayer.Level)
            {
                CloseAllPanels();
                SmallInfo.Show(scroll.GetDangerText());
            }
            else
                StartCoroutine(MoveHeroCoroutine(Path.GetPath()));
        }
    }

    private bool heroMoving = false;

    IEnumerator MoveHeroCoroutine(List<Vector3> path)
    {
        heroMoving = true;
        
        // параметры движения
        float moveSpeed = 5.0f;

        // Path points are lifted by the same 3.5 units as the hero's resting spot and take the
        // hero's current z. The arrow is drawn through the scroll centres, while the hero walks
        // above them.
        List<Vector3> offsetPath = new List<Vector3>();
        foreach (Vector3 pathItem in path)
            offsetPath.Add(new Vector3(pathItem.x, pathItem.y + 3.5f, Hero.position.z));


        // двигаем персонажа по маршруту
        for (int i = 0; i < offsetPath.Count - 1; i++)
        {
            Vector3 start = offsetPath[i];
            Vector3 end = offsetPath[i + 1];

            float segmentLength = Vector3.Distance(start, end);
            // At 5 units per second, a 10-unit segment takes 2 s. Because AddTime counts each
            // second as one hour, that segment also costs 2 game hours.
            float duration = segmentLength / moveSpeed;
            float elapsed = 0f;

            while (elapsed < duration)
            {
                AddTime(Time.deltaTime);
                elapsed += Time.deltaTime;
                // On the last frame t can pass 1. Vector3.Lerp clamps it, and the position is set
                // exactly to end after the loop.
                float t = elapsed / duration;

                // линейная интерполяция
                Hero.position = Vector3.Lerp(start, end, t);

                // Поворачиваем в сторону движения
                Vector3 direction = (end - start).normalized;
                if (direction != Vector3.zero)
                {
                    float threshold = 0.3f;
                    // Only a clear horizontal component (above 0.3 of the unit direction) flips
                    // the sprite, by the sign of the X scale. Near-vertical moves keep the current
                    // facing.
                    if (Math.Abs(direction.x) > threshold)
                    {
                        Vector3 currentScale = Hero.localScale;
                        if (direction.x > 0)
                            Hero.localScale = new Vector3(Math.Abs(currentScale.x), currentScale.y, currentScale.z);
                        else
                            Hero.localScale = new Vector3(-Math.Abs(currentScale.x), currentScale.y, currentScale.z);
                    }
                }

                // Обновляем позицию камеры, центрируя на герое
                CameraHandler.CenterOnHero(Hero);

                yield return null;
            }

            // Гарантируем точную финальную позицию
            Hero.position = end;
        }

        // The location changes only after the last segment, and the panel then opens for the new
        // place.
        UserData.CurrentLocation = TargetLocation;
        heroMoving = false;
        Path.ClearArrow();
        TargetLocation = null;
        LocationPanel.Open();
    }

    public void CloseAllPanels()
    {
        LocationPanel.Close();
        SmallInfo.Close();
        Inventory.Close();
        GlobalStats.Close();
        QuestPanel.Close();
        QuestInfo.Close();
    }

    private void AddTime(float hours)
    {
        // The value is taken as hours, so travel code that passes seconds turns one real second
        // into one game hour.
        UserData.GameTime = UserData.GameTime.AddHours(hours);
        ShowTime();
    }

    /// <summary>
    /// SetStartTime sets this from the game clock before any travel, so ShowTime fades only on a
    /// real day/night change.
    /// </summary>
    private bool IsDay = true;
    
    private void SetStartTime()
    {
        GameTime.text = UserData.GameTime.ToString("HH:mm");
        // Day is hours 6 through 19. At scene start the maps switch instantly, without a fade.
        IsDay = UserData.GameTime.Hour >= 6 && UserData.GameTime.Hour < 20;
        if (IsDay)
        {
            GlobalMap.color = Color.white;
            NightGlobalMap.color = Color.clear;
        }
        else
        {
            GlobalMap.color = Color.clear;
            NightGlobalMap.color = Color.white;
        }
    }

    private void ShowTime()
    {
        GameTime.text = UserData.GameTime.ToString("HH:mm");
        bool isDay = UserData.GameTime.Hour >= 6 && UserData.GameTime.Hour < 20;
        // A fade starts only when the hour crosses 6 or 20, so a long walk gets one fade per
        // boundary it passes.
        if (isDay != IsDay)
        {
            IsDay = isDay;
            StartCoroutine(ChangeDayCoroutine(IsDay));
        }
    }

    private void StartBattle()
    {
        UserData.BattleStarted = true;
        // The battle scene is loaded by build index 2. AfterAllStarts picks up BattleStarted when
        // the map scene loads again.
        SceneManager.LoadScene(2);
    }

    IEnumerator ChangeDayCoroutine(bool toDay)
    {
        float duration = 3f;
        float elapsed = 0f;

        // The day map goes to full alpha when turning to day, and the night map does the reverse.
        // The colour stays white, so only alpha changes.
        float startDayAlpha = toDay ? 0f : 1f;
        float startNightAlpha = toDay ? 1f : 0f;
        float targetDayAlpha = toDay ? 1f : 0f;
        float targetNightAlpha = toDay ? 0f : 1f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float t = elapsed / duration;

            // Плавное изменение с easing
            t = Mathf.SmoothStep(0f, 1f, t);

            GlobalMap.color = new Color(1, 1, 1, Mathf.Lerp(startDayAlpha, targetDayAlpha, t));
            NightGlobalMap.color = new Color(1, 1, 1, Mathf.Lerp(startNightAlpha, targetNightAlpha, t));

            yield return null;
        }

        // Гарантируем конечные значения
        GlobalMap.color = new Color(1, 1, 1, targetDayAlpha);
        NightGlobalMap.color = new Color(1, 1, 1, targetNightAlpha);
    }

    /// <summary>
    /// This is non-null while a count-up is running. ChangeMoney then folds further amounts into
    /// that run through pendingMoneyChange.
    /// </summary>
    private Coroutine moneyCoroutine = null;
    private int pendingMoneyChange = 0;

    public void ChangeMoney(int amount)
    {
        // During an animation the amount is queued for the coroutine and also added to UserData at
        // once, so the stored balance is current while the display lags behind.
        if (moneyCoroutine != null)
        {
            // Если корутина уже выполняется, добавляем изменение
            pendingMoneyChange += amount;
            UserData.Money += amount;
            return;
        }

        // The start value is read before the +=, so the count begins at the old balance.
        // StartCoroutine runs up to the first yield right away. For amounts under 5 that path
        // writes the final text and finishes, which is why the handle is cleared.
        moneyCoroutine = StartCoroutine(AddMoneyCoroutine(UserData.Money, amount));
        UserData.Money += amount;
        // Малые суммы применяются сразу, корутина уже завершена
        if (Math.Abs(amount) < 5)
            moneyCoroutine = null;
    }



    private IEnumerator AddMoneyCoroutine(int startMoney, int addMoney)
    {
        // Changes with an absolute value below 5 are written at once, without animating.
        if (Math.Abs(addMoney) < 5)
        {
            Money.text = (startMoney + addMoney).ToString();
            yield break;
        }

        int startVal = startMoney;
        int targetVal = startMoney + addMoney;
        float duration = 2.0f; // можно настроить
        float elapsed = 0f;

        // The loop continues while time remains or a queued change is waiting. A queued change
        // raises the target and restarts the 2 s timer.
        while (elapsed < duration || pendingMoneyChange != 0)
        {
            // Если появилось новое изменение во время анимации
            if (pendingMoneyChange != 0)
            {
                targetVal += pendingMoneyChange;
                pendingMoneyChange = 0;

                // Перезапускаем интерполяцию с текущего значения
                startVal = int.Parse(Money.text);
                elapsed = 0f;
            }

            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / duration);

            // Ease-out функция
            float easeOutT = 1f - Mathf.Pow(1f - t, 3f);
            int current = (int)Mathf.Lerp(startVal, targetVal, easeOutT);

            Money.text = current.ToString();
            yield return null;
        }
        Money.text = targetVal.ToString();
        // The stored balance is set to the target once the display has finished.
        UserData.Money = targetVal;
        moneyCoroutine = null;
    }

    /// <summary>
    /// This only animates the header. It fills the bar one level at a time, with time proportional
    /// to the share of the level gained. For example, if a level needs 100 with 80 held and 50 are
    /// added, 20 fill in 0.4 s. The bar then resets at the next level, and the remaining 30 fill
    /// after that.
    /// </summary>
    private IEnumerator AddExpCoroutine(int curExp, int curLevel, int addExp)
    {
        // It waits one frame before starting.
        yield return null;
        int remainingExp = addExp;
        int currentLevel = curLevel;
        int currentExpOnLevel = curExp;

        while (remainingExp > 0)
        {
            int levelExperience = Formula.GetLevelExperience(currentLevel);
            int expNeeded = levelExperience - currentExpOnLevel;
            int expForThisLevel = Mathf.Min(remainingExp, expNeeded);

            // Анимация заполнения текущего уровня
            int targetExpOnLevel = currentExpOnLevel + expForThisLevel;
            // A whole level takes 2 s, and smaller amounts take their fraction of that.
            float duration = (float)expForThisLevel / levelExperience * 2f;  // Зависит от объема опыта
            float elapsed = 0f;

            int startExpOnLevel = currentExpOnLevel;

            while (elapsed < duration)
            {
                elapsed += Time.deltaTime;
                float t = elapsed / duration;

                int displayExp = (int)Mathf.Lerp(startExpOnLevel, targetExpOnLevel, t);
                int maxExp = Formula.GetLevelExperience(currentLevel);
                PlayerExp.text = $"{displayExp}/{maxExp}";
                // The bar is 290 wide when full and 30 high, the same sizes UpdatePlayerInfo uses.
                float width = ((float)displayExp / maxExp) * 290f;
                PlayerExpImg.rectTransform.sizeDelta = new Vector2(width, 30f);
                PlayerLevel.text = currentLevel.ToString();

                yield return null;
            }
            
            remainingExp -= expForThisLevel;
            currentExpOnLevel = targetExpOnLevel;

            // Проверяем, не достигнут ли порог уровня
            if (currentExpOnLevel >= Formula.GetLevelExperience(currentLevel))
            {
                // Переходим на следующий уровень
                currentExpOnLevel = 0;
                currentLevel++;
                int maxExp = Formula.GetLevelExperience(currentLevel);
                PlayerExp.text = $"0/{maxExp}";
                PlayerExpImg.rectTransform.sizeDelta = new Vector2(0f, 30f);
                PlayerLevel.text = currentLevel.ToString();
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    private void UpdatePlayerInfo()
    {
        PlayerName.text = UserData.MainPlayer.Name;
        PlayerLevel.text = UserData.MainPlayer.Level.ToString();
        PlayerExp.text = $"{UserData.MainPlayer.Experience}/{Formula.GetLevelExperience(UserData.MainPlayer.Level)}";
        float width = ((float)UserData.MainPlayer.Experience / Formula.GetLevelExperience(UserData.MainPlayer.Level)) * 290;
        PlayerExpImg.rectTransform.sizeDelta = new Vector2(width, 30f);
        Money.text = UserData.Money.ToString();
        // The first segment of the image path is dropped, so "a/b/c" becomes "b/c", which is then
        // loaded from Resources under Images/Units/.
        string skin = string.Join('/', UserData.MainPlayer.Image.Split('/').Skip(1));
        Hero.transform.Find("HeroImage").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Images/Units/" + skin);
    }
}
