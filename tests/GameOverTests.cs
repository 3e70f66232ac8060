/*
 * Plays a two-player game by clicking the first offered colour each turn until the play state is
 * GameOver. It then checks the game-over sound, labels and buttons, and that NewGame deals a fresh
 * board. The output of both phases is captured from the console.
 */
using UnityEngine;
using System;
using Xunit;
using static Constants;

// Game over (GameManager.CheckGameOver) and the new-game button.
public class GameOverTests
{
    [Fact]
    public void GameEndsWhenAPlayerHoldsMoreThanHalfAndNewGameDealsAFreshBoard()
    {
        var game = GameHost.StartGame("TwoPlayer");
        string output = GameHost.Output(() =>
        {
            while (GameState.PlayState != ePlayState.GameOver)
            {
                // The game must not end while neither player holds more than half.
                Assert.True(game.squarePlayer1Percent <= 50 && game.squarePlayer2Percent <= 50);
                var offered = GameHost.ColourButtons();
                Assert.NotEmpty(offered);
                GameHost.Click(offered[0].ToString());
            }
            // One more frame draws the game-over screen.
            GameHost.Frames(1);
        });

        Assert.Contains("Sound: GameOver", output);
        // The player with more tiles is the expected winner.
        string winner = game.squarePlayer1 > game.squarePlayer2 ? "Player 1" : "Player 2";
        Assert.True(Math.Max(game.squarePlayer1Percent, game.squarePlayer2Percent) > 50);
        Assert.Contains("GAME OVER", GUI.Labels);
        Assert.Contains("Winner: " + winner, GUI.Labels);
        Assert.Empty(GameHost.ColourButtons());
        Assert.Contains("NewGame", GUI.Buttons);
        Assert.DoesNotContain("Pause", GUI.Buttons);

        output = GameHost.Output(() =>
        {
            GameHost.Click("NewGame");
            GameHost.Seconds(0.4f);
        });

        // NewGame prints the ad line and restarts play on a board where both players hold under
        // 10%.
        Assert.Contains("Ad: an interstitial would show here.", output);
        Assert.Equal(ePlayState.Play, GameState.PlayState);
        Assert.True(game.squarePlayer1Percent < 10 && game.squarePlayer2Percent < 10);
        Assert.Contains("Pause", GUI.Buttons);
        Assert.NotEmpty(GameHost.ColourButtons());
    }
}
