/*
 * Starts a one-player game at each difficulty, makes Player 1's move and lets the computer answer
 * on the frame clock. SavedBoard then rewinds tiles and GameState to the position the computer
 * faced. From there the test checks three things: the computer's colour was allowed, and replaying
 * it by hand gives the same snapshot, so any look-ahead left no change behind. For Middle, no
 * allowed colour would have given Player 2 more tiles.
 */
using System.Linq;
using Xunit;
using static Constants;

// The computer opponent (Player2_AI) in a one-player game.
public class ComputerTests
{
    [Theory]
    [InlineData("Easy")]
    [InlineData("Middle")]
    [InlineData("Hard")]
    public void ComputerAnswersAfterEightTenthsOfASecondAndItsLookAheadLeavesNoTrace(string difficulty)
    {
        var game = GameHost.StartGame("OnePlayer", difficulty);
        GameHost.Click(GameHost.ColourButtons()[0].ToString());
        // While the computer is on turn, no colour buttons are drawn.
        Assert.Empty(GameHost.ColourButtons());
        // Saved right after the click, so Restore returns to the position the computer answered.
        var board = new SavedBoard(game);

        // The computer must still be on turn after 0.7 s and must have answered by 0.9 s.
        GameHost.Seconds(0.7f);
        Assert.Equal(ePlayer.Player2, GameState.NextPlayer);
        GameHost.Seconds(0.2f);
        Assert.Equal(ePlayer.Player1, GameState.NextPlayer);
        var chosen = GameState.colorPlayer2;
        string afterAnswer = GameHost.Snapshot(game);

        board.Restore();
        var allowed = ListColors.Where(c => FillerManager.IsColorForPlayerAllowed(ePlayer.Player2, c)).ToList();
        Assert.Contains(chosen, allowed);
        game.DoPlayerMove(ePlayer.Player2, chosen);
        Assert.Equal(afterAnswer, GameHost.Snapshot(game));

        if (difficulty == "Middle")
        {
            // Each allowed colour is replayed from the saved position, and Player 2's tile count
            // is taken after it. Middle's choice must reach the highest count, ties included.
            var gains = allowed.ToDictionary(c => c, c =>
            {
                board.Restore();
                game.DoPlayerMove(ePlayer.Player2, c, true);
                return GameHost.Tiles(game).Count(s => s.player == ePlayer.Player2);
            });
            Assert.Equal(gains.Values.Max(), gains[chosen]);
        }
    }

    class SavedBoard
    {
        readonly GameManager _game;
        readonly object[][] _tiles;
        /// <summary>
        /// Field initialisers run when the constructor does, so these values come from the same
        /// moment as the tiles.
        /// </summary>
        readonly object[] _state = { GameState.NextPlayer, GameState.colorPlayer1, GameState.colorPlayer2, GameState.PlayState };

        public SavedBoard(GameManager game)
        {
            _game = game;
            // Each row holds the tile, its colour, its owner and its flag, in that order. Restore
            // unpacks them by position.
            _tiles = GameHost.Tiles(game).Select(s => new object[] { s, s.color, s.player, s.isFreierNachbarVorhanden }).ToArray();
        }

        public void Restore()
        {
            foreach (var tile in _tiles)
            {
                var square = (SquareController)tile[0];
                square.color = (eColor)tile[1];
                square.player = (ePlayer)tile[2];
                square.isFreierNachbarVorhanden = (bool)tile[3];
            }
            GameState.NextPlayer = (ePlayer)_state[0];
            GameState.colorPlayer1 = (eColor)_state[1];
            GameState.colorPlayer2 = (eColor)_state[2];
            GameState.PlayState = (ePlayState)_state[3];
        }
    }
}
