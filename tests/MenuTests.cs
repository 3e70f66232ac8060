/*
 * Drives the menu scenes through GameHost clicks and back presses, then checks which scene Engine
 * reports as loaded, the mode and difficulty stored in GameState, and any quit request.
 */
using UnityEngine;
using Xunit;
using static Constants;

// The main menu (MenuMain) and the difficulty screen (MenuDifficulty).
public class MenuTests
{
    [Fact]
    public void MainMenuLeadsToEachModeAndEnds()
    {
        GameHost.Load(MENU_SCENE);
        // One player goes through the difficulty screen first, while two players go straight to
        // the main scene.
        GameHost.Click("OnePlayer");
        Assert.Equal(DIFFICULTY_SCENE, Engine.LoadedScene);
        Assert.Equal(eGameMode.OnePlayer, GameState.GameMode);

        GameHost.Load(MENU_SCENE);
        GameHost.Click("TwoPlayer");
        Assert.Equal(MAIN_SCENE, Engine.LoadedScene);
        Assert.Equal(eGameMode.TwoPlayer, GameState.GameMode);

        GameHost.Load(MENU_SCENE);
        GameHost.Click("Exit");
        Assert.True(Engine.QuitRequested);

        GameHost.Load(MENU_SCENE);
        // Back on the main menu quits just as the Exit button does.
        GameHost.Back();
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void DifficultyShowsTheInterstitialThenStartsAGameAgainstTheComputer()
    {
        GameHost.Load(MENU_SCENE);
        GameHost.Click("OnePlayer");

        // Output captures what the click writes, so the interstitial placeholder text can be
        // checked.
        string output = GameHost.Output(() => GameHost.Click("Hard"));

        Assert.Contains("Ad: an interstitial would show here.", output);
        Assert.Equal(MAIN_SCENE, Engine.LoadedScene);
        Assert.Equal(eGameMode.OnePlayer, GameState.GameMode);
        Assert.Equal(eDifficulty.Hard, GameState.Difficulty);

        // Back on the difficulty screen returns to the main menu.
        GameHost.Load(DIFFICULTY_SCENE);
        GameHost.Back();
        Assert.Equal(MENU_SCENE, Engine.LoadedScene);
    }
}
