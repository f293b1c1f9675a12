/*
 * Checks the main menu right after Game.Start, before any game exists: the new-game panel with its
 * sex, class, name and start controls, the settings arrows, and exit. The panel states are read
 * from show lines, and a chosen button shows a scale mark while an unchosen one prints no line at
 * all. Exit is checked through Engine.QuitRequested rather than through the screen.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    private const string Panel = "MainCanvas/SelectPlayerPanel/";

    [Fact]
    public void NewGameEnlargesTheChosenSexAndClassSwitchesThePortraitAndStartsTheMapWithThatPlayer()
    {
        Game.Start();
        Game.Do("click MainCanvas/NewGame", "click " + Panel + "Close");
        Assert.Null(Game.Line(Panel + "StartGame/Text"));
        // Without a game, Continue prints as disabled.
        Assert.Equal("[disabled]", Game.Line("MainCanvas/Continue"));

        Game.Do("click MainCanvas/NewGame", "click " + Panel + "FemaleBtn");
        Assert.Equal("KnightF", Game.Line(Panel + "Image/Portrait"));
        Game.Do("click " + Panel + "MageBtn");
        Assert.Equal("[scale 1.2]", Game.Line(Panel + "FemaleBtn"));
        Assert.Equal("[scale 1.2]", Game.Line(Panel + "MageBtn"));
        // The buttons that are not chosen print no line at all, since nothing about them differs
        // from the default.
        Assert.Null(Game.Line(Panel + "MaleBtn"));
        Assert.Null(Game.Line(Panel + "KnightBtn"));
        Assert.Equal("MageF", Game.Line(Panel + "Image/Portrait"));

        Game.Do("type " + Panel + "InputField Алиса", "click " + Panel + "StartGame");
        Assert.Equal("Алиса", Game.Line("MainCanvas/HeadPanel/Name"));
        Assert.Equal("MageF", Game.Line("Hero/HeroImage"));
    }

    [Fact]
    public void StartWithAnEmptyNameDoesNothingAndTheMenuStays()
    {
        Game.Start();
        Game.Do("click MainCanvas/NewGame", "click " + Panel + "StartGame");
        Assert.Equal("Главное меню", Game.Line("MainCanvas/Title"));
        // Start with an empty name leaves the menu title, an empty input field and no head panel.
        Assert.Equal("[input: ]", Game.Line(Panel + "InputField"));
        Assert.Null(Game.Line("MainCanvas/HeadPanel/Name"));
    }

    [Fact]
    public void SettingsShowMusicFiveAndSoundSevenWhichArrowsChangeWithinZeroToTen()
    {
        const string settings = "MainCanvas/SettingsPanel/";
        Game.Start();
        Assert.Null(Game.Line(settings + "MusicButton/Text"));
        Game.Do("click MainCanvas/Settings");
        Assert.Equal("5", Game.Line(settings + "MusicButton/Text"));
        Assert.Equal("7", Game.Line(settings + "SoundButton/Text"));

        // Six steps push music below 0 and sound above 10, so both stop at their bounds: 5 - 6
        // stops at 0, and 7 + 6 stops at 10.
        for (int i = 0; i < 6; i++)
        {
            Game.Do("click " + settings + "MusicButton/Left", "click " + settings + "SoundButton/Right");
        }
        Assert.Equal("0", Game.Line(settings + "MusicButton/Text"));
        Assert.Equal("10", Game.Line(settings + "SoundButton/Text"));

        Game.Do("click " + settings + "Close");
        Assert.Null(Game.Line(settings + "MusicButton/Text"));
    }

    [Fact]
    public void ExitQuitsTheProgram()
    {
        Game.Start();
        Game.Do("click MainCanvas/Exit");
        // Exit is checked through the engine's quit flag rather than through anything on screen.
        Assert.True(Engine.QuitRequested);
    }
}
