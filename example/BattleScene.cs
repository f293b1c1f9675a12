using Assets;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

// Scene 2, the battle (BattleController): the objects a Unity scene would hold, and the battle prefabs.
public static class BattleScene
{
    // World layout: place cells 3 units apart (colliders 2.5), the front row (X = 0) nearest the middle.
    private const float CellStep = 3f;
    private const float CellSize = 2.5f;

    public static void Build()
    {
        var camera = Add<Camera>(null, "Main Camera");
        camera.orthographicSize = 10;
        camera.transform.localPosition = new Vector3(0, 0, -10);

        // BattleController.Awake loads the prefabs and images and looks up BattleScript on this object;
        // the animation scripts register with AnimationManager in their Start.
        var controllerObject = Make(null, "BattleController");
        controllerObject.AddComponent<Prefabs>();
        controllerObject.AddComponent<Images>();
        controllerObject.AddComponent<BattleScript>();
        controllerObject.AddComponent<AnimationManager>();
        controllerObject.AddComponent<MoveAnimations>();
        controllerObject.AddComponent<RestAnimations>();
        controllerObject.AddComponent<DodgeAnimations>();
        controllerObject.AddComponent<SwordStrikeAnimations>();
        controllerObject.AddComponent<TestAnimations>();
        var controller = controllerObject.AddComponent<BattleController>();

        var round = Make(null, "Round", 0, 8.5f);
        round.AddComponent<RoundScript>();
        Text(Make(round.transform, "Canvas").transform, "RoundText");

        Add<ActionListScript>(null, "Actions", 1.25f, -6.5f);

        BuildSide("LeftSide", Side.Sides.Left, -1, PlaceScript.GreenColor);
        BuildSide("RightSide", Side.Sides.Right, 1, PlaceScript.RedColor);

        // The overlay canvas is centred on the screen, as Unity places it; its children use anchored offsets from the middle.
        var canvas = Canvas("UICanvas");
        canvas.transform.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Size(canvas, Screen.width, Screen.height);
        var ui = canvas.transform;

        // The full-screen receiver of taps and long taps on places and action cards.
        var click = Make(ui, "ClickPanel");
        click.AddComponent<Image>().color = Color.clear;
        click.AddComponent<CanvasClickScript>();

        Add<MoveQueueScript>(ui, "QueuePanel", -880, 0);
        Make(ui, "DamageTexts");
        Button(ui, "LogButton", "Журнал", controller.OpenLog, 860, 500);

        BuildInfoPanel(ui);
        BuildEndPanel(ui);
        BuildLogPanel(ui);
    }

    // Nine places named PositionXY; X grows away from the middle (dir -1 goes left), Y grows downward.
    private static void BuildSide(string name, Side.Sides side, int dir, Color color)
    {
        var sideObject = Make(null, name);
        sideObject.AddComponent<SideScript>().Side = side;
        for (int x = 0; x < 3; x++)
        {
            for (int y = 0; y < 3; y++)
            {
                var place = Make(sideObject.transform, $"Position{x}{y}", dir * (CellStep + x * CellStep), 4 - y * CellStep);
                place.AddComponent<SpriteRenderer>().color = color;
                place.AddComponent<BoxCollider2D>().size = new Vector2(CellSize, CellSize);
                place.AddComponent<PlaceScript>();
            }
        }
    }

    private static void BuildInfoPanel(Transform ui)
    {
        var panel = Make(ui, "InfoPanel");
        Size(panel, 1200, 860);
        panel.AddComponent<Image>();
        var info = panel.AddComponent<InfoPanelScript>();
        var p = panel.transform;

        Add<Image>(Make(p, "ImagePanel", -450, 280).transform, "Image");
        Text(Make(p, "NamePanel", -450, 100).transform, "Text");

        var main = Make(p, "MainStats", -150, 380).transform;
        string[] stats = { "HealthPanel", "StaminaPanel", "SpeedPanel", "CritChancePanel", "CritPowerPanel" };
        for (int i = 0; i < stats.Length; i++)
        {
            Text(Make(main, stats[i], 0, -i * 70).transform, "Text");
        }

        var modifiers = Make(p, "ModifiersPanel", 250, 380).transform;
        ModifiersPanel(modifiers, "DamagePanel", 0);
        ModifiersPanel(modifiers, "ResistPanel", 200);

        ListView(p, "ActionsPanel", -550, -20);
        var infoView = Make(Make(p, "InfoPanel", -550, -150).transform, "ActionView").transform;
        Text(Make(Make(infoView, "Viewport").transform, "Content").transform, "Text");
        ListView(p, "BuffPanel", -550, -330);
        ListView(p, "DebuffPanel", 50, -330);

        Button(p, "CloseButton", "Закрыть", info.Close, 540, 380);
    }

    // One line per damage type, each a named child with a Text.
    private static void ModifiersPanel(Transform parent, string name, float x)
    {
        var panel = Make(parent, name, x, 0);
        panel.AddComponent<ModifiersPanelScript>();
        string[] types = { "Slashing", "Piercing", "Crushing", "Fire", "Energy", "Ice", "Poison", "Saint", "Dark" };
        for (int i = 0; i < types.Length; i++)
        {
            Text(Make(panel.transform, types[i], 0, -i * 40).transform, "Text");
        }
    }

    // A scroll view ActionView/Viewport/Content/Panel whose list items InfoPanelActionsList places in Panel.
    private static void ListView(Transform parent, string name, float x, float y)
    {
        var view = Make(Make(parent, name, x, y).transform, "ActionView");
        view.AddComponent<InfoPanelActionsList>();
        Make(Make(Make(view.transform, "Viewport").transform, "Content").transform, "Panel");
    }

    private static void BuildEndPanel(Transform ui)
    {
        var panel = Make(ui, "EndBattlePanel");
        Size(panel, 800, 600);
        panel.AddComponent<EndBattlePanelScript>();
        Add<Image>(panel.transform, "ResultImage", 0, 120);
        Button(panel.transform, "EndButton", "Завершить", null, -180, -200);
        Button(panel.transform, "RestartButton", "Заново", null, 180, -200);
    }

    // The log: its text, one toggle per LogLevel (named after it, all on) and the close button.
    private static void BuildLogPanel(Transform ui)
    {
        var panel = Make(ui, "LogPanel");
        Size(panel, 1400, 900);
        panel.AddComponent<LogPanelScript>();
        var p = panel.transform;
        Text(Make(Make(Make(p, "ScrollView", -650, 360).transform, "Viewport").transform, "Content").transform, "Text");
        var buttons = Make(p, "Buttons", -600, 420).transform;
        var levels = (LogLevel[])System.Enum.GetValues(typeof(LogLevel));
        for (int i = 0; i < levels.Length; i++)
        {
            Add<Toggle>(buttons, levels[i].ToString(), i * 160, 0).isOn = true;
        }
        Button(p, "CloseImage", "Закрыть", null, 640, 420);
    }

    private static void Size(GameObject go, float width, float height)
    {
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
    }

    public static void RegisterPrefabs()
    {
        // A unit: its sprite, and over it the health and stamina numbers and the buff and debuff icon places.
        Engine.RegisterPrefab("Battle/Prefabs/Unit", root =>
        {
            root.AddComponent<SpriteRenderer>();
            root.AddComponent<UnitScript>();
            var canvas = Make(root.transform, "Canvas").transform;
            Text(Make(canvas, "Health", -0.6f, -1.1f).transform, "Text");
            Text(Make(canvas, "Stamina", 0.6f, -1.1f).transform, "Text");
            Make(canvas, "BuffList", -1.1f, 0.9f);
            Make(canvas, "DebuffList", 1.1f, 0.9f);
        });
        Engine.RegisterPrefab("Battle/Prefabs/SelectBorder", root =>
        {
            root.AddComponent<SpriteRenderer>().color = new Color(1f, 0.92f, 0.016f, 1f);
        });
        // An action card: a world object with a collider (cards sit 2.5 apart) and its images.
        Engine.RegisterPrefab("Battle/Actions/Action", root =>
        {
            root.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
            root.AddComponent<ActionScript>();
            var canvas = Make(root.transform, "Canvas").transform;
            Add<Image>(canvas, "Glow");
            Add<Image>(canvas, "Image");
            Add<Image>(canvas, "Overlay").color = Color.clear;
        });
        Engine.RegisterPrefab("Battle/MoveQueue/UnitMove2", root =>
        {
            root.AddComponent<UnitMoveScript2>().IsUnit = true;
            Add<Image>(root.transform, "Border");
            Add<Image>(root.transform, "Image");
            Text(Make(root.transform, "Initiative", 60, -30).transform, "Text");
            Text(Make(root.transform, "Move", -60, -30).transform, "Text");
        });
        Engine.RegisterPrefab("Battle/MoveQueue/StartRoundMove2", root =>
        {
            root.AddComponent<UnitMoveScript2>().IsUnit = false;
            Add<Image>(root.transform, "Border");
            Text(root.transform, "Text");
        });
        Engine.RegisterPrefab("Battle/Actions/DamageText/DamageText", root =>
        {
            root.AddComponent<DamageTextScript>();
            Add<Image>(root.transform, "Image", -40, 0);
            Text(root.transform, "Text", "", 20, 0);
        });
        Engine.RegisterPrefab("Battle/Actions/Buff/Buff", root =>
        {
            root.AddComponent<BuffScript>();
            Add<Image>(root.transform, "Image");
            Text(root.transform, "Text");
        });
        Engine.RegisterPrefab("Battle/Actions/Animation/SwordStrike/Circle", root =>
        {
            root.AddComponent<SpriteRenderer>();
        });
        // Info panel list entries: the border Image with a Button on the root, the picture in "Image".
        Engine.RegisterPrefab("Battle/InfoPanel/Prefabs/InfoPanelAction", root =>
        {
            root.AddComponent<Image>();
            root.AddComponent<Button>();
            root.AddComponent<InfoPanelOneActionScript>();
            Add<Image>(root.transform, "Image");
        });
        Engine.RegisterPrefab("Battle/InfoPanel/Prefabs/InfoPanelBuff", root =>
        {
            root.AddComponent<Image>();
            root.AddComponent<Button>();
            root.AddComponent<InfoPanelBuffScript>();
            Add<Image>(root.transform, "Image");
            Text(root.transform, "Text");
        });
    }
}
