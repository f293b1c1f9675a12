using TMPro;
using UnityEngine;
using static SceneKit;

// Scene 0, the main menu: the objects MainscreenScript, SelectPlayerScript, SettingsScript and
// ValueSelectButton look up, and the button wiring the scene holds.
public static class MainMenuScene
{
    public static void Build()
    {
        var canvas = Canvas("MainCanvas").transform;
        Text(canvas, "Title", "Главное меню", 960, 900);
        Button(canvas, "NewGame", "Новая игра", null, 960, 700);
        Button(canvas, "Continue", "Продолжить", null, 960, 600);
        var settingsButton = Button(canvas, "Settings", "Настройки", null, 960, 500);
        var exitButton = Button(canvas, "Exit", "Выход", null, 960, 400);

        // Active at load: its Start sets the pickers, then MainscreenScript.Start closes it.
        var settings = Make(canvas, "SettingsPanel", 960, 540);
        settings.AddComponent<UnityEngine.UI.Image>();
        settings.AddComponent<SettingsScript>();
        Picker(settings.transform, "MusicButton", "Музыка", 100);
        Picker(settings.transform, "SoundButton", "Звук", -100);
        Button(settings.transform, "Close", "Закрыть", null, 0, -300);

        // Hidden until New game.
        var select = Make(canvas, "SelectPlayerPanel", 960, 540);
        select.AddComponent<UnityEngine.UI.Image>();
        select.AddComponent<SelectPlayerScript>();
        Button(select.transform, "MaleBtn", "Мужчина", null, -300, 200);
        Button(select.transform, "FemaleBtn", "Женщина", null, -300, 100);
        Button(select.transform, "KnightBtn", "Рыцарь", null, 300, 200);
        Button(select.transform, "MageBtn", "Маг", null, 300, 100);
        var frame = Make(select.transform, "Image", 0, 150);
        Add<UnityEngine.UI.Image>(frame.transform, "Portrait");
        Add<TMP_InputField>(select.transform, "InputField", 0, -100);
        Button(select.transform, "StartGame", "Начать", null, 150, -300);
        Button(select.transform, "Close", "Закрыть", null, -150, -300);
        select.SetActive(false);

        // Made last so that the panels' Start runs before its Start.
        var mainscreen = Make(null, "Mainscreen").AddComponent<MainscreenScript>();
        settingsButton.onClick.AddListener(mainscreen.OpenSettings);
        exitButton.onClick.AddListener(mainscreen.Exit);
    }

    public static void RegisterPrefabs()
    {
    }

    // A ValueSelectButton with its Left, Right and Text children and a caption.
    private static void Picker(Transform parent, string name, string caption, float y)
    {
        var picker = Make(parent, name, 0, y);
        picker.AddComponent<ValueSelectButton>();
        Text(picker.transform, "Caption", caption, -250, 0);
        Button(picker.transform, "Left", "◀", null, -100, 0);
        Text(picker.transform, "Text", "", 0, 0);
        Button(picker.transform, "Right", "▶", null, 100, 0);
    }
}
