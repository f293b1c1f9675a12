/*
 * Builds the global map scene and registers its prefabs. Build creates the camera, the day and
 * night map sprites, four location scrolls, the path arrow and the hero at the root. It then fills
 * one canvas with a full-screen drag image, eight edge hover handlers, a head bar of texts and
 * buttons, and six panels that start inactive. The private helpers build the repeated sub-trees
 * (scroll, edge, panel, scroll view, stats and modifier lists), so the child names, and the paths
 * they form, come from one place each. RegisterPrefabs pairs six Global/ paths with builders that
 * add sprites or UI parts and a script to the given root.
 */
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

// Scene 1, the global map: the objects GlobalMapMainScript and the map's panels look up, and the
// prefabs they load from Global/.
public static class GlobalMapScene
{
    public static void Build()
    {
        // First, so that Instance is set before any other Awake asks for it.
        Make(null, "GlobalMapMain").AddComponent<GlobalMapMainScript>();

        var camera = Make(null, "Main Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        // An orthographic size of 15 shows 30 world units of height around the camera at the
        // origin, from y -15 to 15. So every scroll's collider, from GrainField's lowest edge at
        // -9.5 to Ruins' top at 11.5, starts inside it vertically.
        camera.AddComponent<Camera>().orthographicSize = 15;
        camera.AddComponent<CameraAspectRatioController>();

        Add<SpriteRenderer>(null, "GlobalMap").sprite = Resources.Load<Sprite>("Images/Global/GlobalMap");
        Add<SpriteRenderer>(null, "NightGlobalMap").sprite = Resources.Load<Sprite>("Images/Global/NightGlobalMap");

        // One scroll per location, far enough apart that their 3×3 colliders never overlap.
        Scroll(LocationId.Capital, 0, 0);
        // With 3×3 colliders reaching 1.5 either side of centre, GrainField is 12 units left of
        // Capital, leaving a 9-unit gap. Ruins and GrainField are only 4 apart in x, but 18 apart
        // in y.
        Scroll(LocationId.GrainField, -12, -8);
        Scroll(LocationId.Cemetery, 14, 6);
        Scroll(LocationId.Ruins, -16, 10);

        // The hero starts at (0, 0), the same point as the Capital scroll.
        Add<BezierArrow>(null, "Path");
        var hero = Make(null, "Hero", 0, 0);
        Add<SpriteRenderer>(hero.transform, "HeroImage");

        var canvas = Canvas("MainCanvas").transform;

        // The whole screen under the panels: drags pan, scrolls zoom, presses reach the scrolls.
        Add<Image>(canvas, "DragImage", 960, 540).gameObject.AddComponent<CameraDragHandler>();
        // The edge positions are in the canvas space whose centre the panels use, (960, 540). An x
        // of 10 or 1910 and a y of 10 or 1070 keep each handler 10 units in from a side of that
        // 1920×1080 area, and the corners combine both.
        var edges = Make(canvas, "Edges").transform;
        Edge(edges, EdgeType.Left, 10, 540);
        Edge(edges, EdgeType.Right, 1910, 540);
        Edge(edges, EdgeType.Top, 960, 1070);
        Edge(edges, EdgeType.Bottom, 960, 10);
        Edge(edges, EdgeType.TopLeft, 10, 1070);
        Edge(edges, EdgeType.TopRight, 1910, 1070);
        Edge(edges, EdgeType.BottomLeft, 10, 10);
        Edge(edges, EdgeType.BottomRight, 1910, 10);

        // The head bar sits 50 units below the top edge. Its children are offset from its centre,
        // so GameTime at -850 lands at x 110.
        var head = Make(canvas, "HeadPanel", 960, 1030).transform;
        Text(head, "GameTime", "", -850, 0);
        Text(head, "Name", "", -650, 0);
        Text(head, "Level", "", -450, 0);
        Add<Image>(head, "ExpImage", -300, 0);
        Text(head, "ExpValue", "", -300, 0);
        Text(head, "Money", "", -50, 0);
        // These buttons are given no action here.
        Button(head, "InventoryBtn", "Инвентарь", null, 300, 0);
        Button(head, "StatsBtn", "Характеристики", null, 500, 0);
        Button(head, "QuestsBtn", "Квесты", null, 700, 0);

        // The panels start hidden; each one's Awake runs when it is first shown.
        var location = Panel<LocationScript>(canvas, "LocationPanel");
        Text(location, "Title", "", 0, 300);
        ScrollView(location, "DescriptionView", 0, 200);
        Button(location, "Hunting", "Охота", null, 0, -300);
        Button(location, "Close", "Закрыть", null, 300, -300);

        var smallInfo = Panel<SmallInfoScript>(canvas, "SmallInfoPanel");
        // A Button on the panel root makes the whole small info panel a press target.
        smallInfo.gameObject.AddComponent<Button>();
        Text(smallInfo, "Text", "", 0, 0);

        var inventory = Panel<InventoryScript>(canvas, "Inventory");
        // ScrollView returns the Text's transform, so ItemsTextClickHandler goes on
        // Items/Viewport/Content/Text rather than on Items itself.
        ScrollView(inventory, "Items", -300, 200).gameObject.AddComponent<ItemsTextClickHandler>();
        ScrollView(inventory, "Description", 300, 200);
        Button(inventory, "SellBtn", "Продать", null, 300, -300);

        var stats = Panel<GlobalStatsScript>(canvas, "StatsPanel");
        // Players is an empty holder with no components of its own.
        Make(stats, "Players", 0, 300);
        StatsView(stats);

        var quest = Panel<QuestPanelScript>(canvas, "QuestPanel");
        Text(quest, "Title", "", 0, 300);
        ScrollView(quest, "DescriptionView", 0, 200);
        Button(quest, "Button", "Начать", null, 0, -300);
        Button(quest, "Close", "Закрыть", null, 300, -300);

        var questInfo = Panel<QuestInfoPanel>(canvas, "QuestInfoPanel");
        Text(questInfo, "Title", "Квесты", 0, 300);
        ScrollView(questInfo, "Quests", 0, 200);
        Button(questInfo, "Close", "Закрыть", null, 300, -300);
    }

    public static void RegisterPrefabs()
    {
        // Each builder receives the new root object and adds its parts to it.
        Engine.RegisterPrefab("Global/SquarePrefab", root =>
            root.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Images/Primitives/Square"));
        Engine.RegisterPrefab("Global/TrianglePrefab", root =>
            root.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Images/Primitives/Triangle"));
        Engine.RegisterPrefab("Global/Prefabs/Quest", root =>
        {
            root.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Images/Atlas/AtlasImages/Quest");
            root.AddComponent<NewQuestScript>();
        });
        Engine.RegisterPrefab("Global/Prefabs/QuestEnd", root =>
        {
            root.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Images/Atlas/AtlasImages/QuestEnded");
            root.AddComponent<CompletedQuestScript>();
        });
        // The quest button keeps its picture 150 units left of its centred text.
        Engine.RegisterPrefab("Global/Prefabs/QuestButton", root =>
        {
            root.AddComponent<Image>();
            root.AddComponent<Button>();
            root.AddComponent<QuestButtonScript>();
            Text(root.transform, "Text");
            Add<Image>(root.transform, "Image", -150, 0);
        });
        Engine.RegisterPrefab("Global/Stats/Button", root =>
        {
            root.AddComponent<Image>();
            root.AddComponent<Button>();
            root.AddComponent<PlayerButtonScript>();
            Text(root.transform, "Text");
        });
    }

    // A scroll on layer 6 with its collider, name text (Canvas/Text) and quest marker slots P1, P2.
    private static void Scroll(LocationId id, float x, float y)
    {
        var scroll = Make(null, "Scroll" + id, x, y);
        // Scrolls are the only objects in this file given a layer other than the default.
        scroll.layer = 6;
        scroll.AddComponent<ScrollScript>().LocationId = id;
        scroll.AddComponent<BoxCollider2D>().size = new Vector2(3, 3);
        // The name canvas sits 2 units below the scroll's centre, and P1 and P2 sit 2 above at x
        // ±1. The Capital scroll's P1, for example, is at (-1, 2).
        var canvas = Make(scroll.transform, "Canvas", 0, -2);
        Text(canvas.transform, "Text");
        Make(scroll.transform, "P1", -1, 2);
        Make(scroll.transform, "P2", 1, 2);
    }

    private static void Edge(Transform parent, EdgeType type, float x, float y)
    {
        // The object is named after the enum value, such as "TopLeft", and its handler is told the
        // same value.
        Add<EdgeHoverHandler>(parent, type.ToString(), x, y).EdgeType = type;
    }

    // A hidden panel centred on the screen, with its script.
    private static Transform Panel<T>(Transform canvas, string name) where T : Component
    {
        var panel = Make(canvas, name, 960, 540);
        panel.AddComponent<Image>();
        panel.AddComponent<T>();
        // The panel is deactivated only after its Image and script are added, and its transform is
        // returned so callers hang children under the hidden panel.
        panel.SetActive(false);
        return panel.transform;
    }

    // A scroll view: name/Viewport/Content/Text, the text three levels down; returns the text's transform.
    private static Transform ScrollView(Transform parent, string name, float x, float y)
    {
        var view = Make(parent, name, x, y).transform;
        // Viewport and Content are empty layers, so the Text ends up three levels below the named
        // view.
        var content = Make(Make(view, "Viewport").transform, "Content").transform;
        return Text(content, "Text").transform;
    }

    // The player's stats view (StatsPanelScript): MainStats with five stat panels, and the damage
    // and resist modifier panels.
    private static void StatsView(Transform stats)
    {
        var view = Make(stats, "Stats", 0, 0);
        var main = Make(view.transform, "MainStats", -300, 100).transform;
        var names = new[] { "HealthPanel", "StaminaPanel", "SpeedPanel", "CritChancePanel", "CritPowerPanel" };
        for (int i = 0; i < names.Length; i++)
        {
            // Rows are 40 units apart, so CritPowerPanel, the fifth, is at y -160 within
            // MainStats.
            Text(Make(main, names[i], 0, -40 * i).transform, "Text");
        }
        var modifiers = Make(view.transform, "ModifiersPanel", 200, 100).transform;
        Modifiers(modifiers, "DamagePanel", 0);
        Modifiers(modifiers, "ResistPanel", 200);
        view.AddComponent<StatsPanelScript>();
    }

    private static void Modifiers(Transform parent, string name, float x)
    {
        var panel = Make(parent, name, x, 0);
        // There are nine damage types at 40-unit steps, so Dark, the last, sits at y -320.
        var types = new[] { "Slashing", "Piercing", "Crushing", "Fire", "Energy", "Ice", "Poison", "Saint", "Dark" };
        for (int i = 0; i < types.Length; i++)
        {
            Text(Make(panel.transform, types[i], 0, -40 * i).transform, "Text");
        }
        // The script is added only after its nine named children exist.
        panel.AddComponent<ModifiersPanelScript>();
    }
}
