/*
 * Checks the board and a single move in a two-player game started through GameHost. Each test
 * reads the tile grid through GameHost.Tiles and GameHost.Neighbours, and reads the turn and both
 * players' colours from the static GameState. It then either clicks colour buttons, which run
 * whole frames, or calls DoPlayerMove and FillerManager directly after editing tiles by hand. The
 * grid is indexed row first, with Player 1's flag at arrSquare[18, 0] and Player 2's at
 * arrSquare[18, 36].
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Constants;

// The board (GameManager.InitLevel / InitPlayerFlag) and a move (colour buttons, DoPlayerMove,
// FillerManager).
public class BoardTests
{
    /// <summary>
    /// Passes when every tile the player owns has one colour, taken from the first owned tile, and
    /// no free tile of that colour touches the area, so the claim has reached every free neighbour
    /// it could. A player who owns no tile makes owned[0] throw.
    /// </summary>
    static void AssertClaimComplete(GameManager game, ePlayer player)
    {
        var owned = GameHost.Tiles(game).Where(s => s.player == player).ToList();
        var colour = owned[0].color;
        Assert.All(owned, s => Assert.Equal(colour, s.color));
        Assert.DoesNotContain(owned.SelectMany(s => GameHost.Neighbours(game, s)), n => n.player == ePlayer.None && n.color == colour);
    }

    /// <summary>
    /// 1027 is the tile count asserted below, so 40 tiles give 40 / 1027 * 100 = 3.89..., shown as
    /// "3.9%", the form the score labels use.
    /// </summary>
    static string Percent(int count)
    {
        return String.Format("{0:f1}%", count / 1027f * 100);
    }

    [Fact]
    public void BoardIsBuiltWithTwoFlagsInDifferentColoursAndTheirFirstClaims()
    {
        var game = GameHost.StartGame("TwoPlayer");
        // Each deal starts after the last one, whose colours stay in GameState.
        for (int deal = 0; deal < 40; deal++)
        {
            // The tile count must not change from one deal to the next.
            Assert.Equal(1027, GameHost.Tiles(game).Count());
            var flag1 = game.arrSquare[18, 0];
            var flag2 = game.arrSquare[18, 36];
            Assert.Equal(ePlayer.Player1, flag1.player);
            Assert.Equal(ePlayer.Player2, flag2.player);
            Assert.NotEqual(flag1.color, flag2.color);
            // The flags' colours must be the ones GameState holds, in player order, and Player 1
            // moves first on every deal.
            Assert.Equal(new[] { flag1.color, flag2.color }, new[] { GameState.colorPlayer1, GameState.colorPlayer2 });
            Assert.Equal(ePlayer.Player1, GameState.NextPlayer);
            AssertClaimComplete(game, ePlayer.Player1);
            AssertClaimComplete(game, ePlayer.Player2);
            int count1 = GameHost.Tiles(game).Count(s => s.player == ePlayer.Player1);
            int count2 = GameHost.Tiles(game).Count(s => s.player == ePlayer.Player2);
            // The first three labels drawn are Player 1's share, a dash and Player 2's share.
            Assert.Equal(new[] { Percent(count1), "-", Percent(count2) }, GUI.Labels.Take(3));

            game.ResetGame();
            // One frame runs between the reset and the next pass's checks, which include the drawn
            // labels.
            GameHost.Frames(1);
        }
    }

    [Fact]
    public void MoveTakesTheFreeNeighboursOfTheColourUpdatesTheScoreAndPassesTheTurn()
    {
        var game = GameHost.StartGame("TwoPlayer");
        var offered = GameHost.ColourButtons();
        // The buttons must be exactly the colours FillerManager allows Player 1, compared without
        // regard to order.
        Assert.Equal(ListColors.Where(c => FillerManager.IsColorForPlayerAllowed(ePlayer.Player1, c)).OrderBy(c => c), offered.OrderBy(c => c));
        var colour = offered[0];
        int before = game.squarePlayer1;
        var flag = game.arrSquare[18, 0].transform;
        var pose = flag.rotation;
        // Time at the end of the click's first frame, one Step on from now, from which the flip is
        // timed.
        float started = Time.time + GameHost.Step;

        // The captured console output holds the click sound's line.
        string output = GameHost.Output(() => GameHost.Click(colour.ToString()));

        Assert.Contains("Sound: Click", output);
        Assert.All(GameHost.Tiles(game).Where(s => s.player == ePlayer.Player1), s => Assert.Equal(colour, s.color));
        AssertClaimComplete(game, ePlayer.Player1);
        Assert.True(game.squarePlayer1 > before);
        Assert.Equal(Percent(game.squarePlayer1), GUI.Labels[0]);
        Assert.Equal(ePlayer.Player2, GameState.NextPlayer);
        Assert.Equal(colour, GameState.colorPlayer1);
        // The background particles take the chosen colour, converted by Utils.ConvertColor.
        Assert.Equal(Utils.ConvertColor(colour), GameObject.Find(PARTICLE_BACKGROUND).GetComponent<ParticleSystem>().startColor);
        // After the move, each button shown must be a colour Player 2 may take.
        Assert.All(GameHost.ColourButtons(), c => Assert.True(FillerManager.IsColorForPlayerAllowed(ePlayer.Player2, c)));
        // Each tile's sprite is named after its colour, so re-coloured tiles got new sprites.
        Assert.All(GameHost.Tiles(game), s => Assert.Equal(s.color.ToString(), s.GetComponent<SpriteRenderer>().sprite.name));
        // The flip starts in the click's first frame and turns the tile forward and back in 0.3 s
        // each; finer frames keep the landing steps short.
        while (!flag.rotation.Equals(pose) && Time.time < started + 1)
        {
            Engine.Frame(0.01f);
        }
        // The two 0.3 s turns make 0.6 s, and the 0.05 s above that allows for the frame in which
        // the tile lands.
        Assert.InRange(Time.time - started, 0.6f, 0.65f);
    }

    [Fact]
    public void RefusedColourChangesNothing()
    {
        var game = GameHost.StartGame("TwoPlayer");
        var offered = GameHost.ColourButtons();
        string before = GameHost.Snapshot(game);

        // Player 1 tries every colour it is not offered.
        foreach (var colour in ListColors.Where(c => !offered.Contains(c)))
        {
            game.DoPlayerMove(ePlayer.Player1, colour);
        }
        // Player 2 is not on turn, so every colour must be refused, even one it could take on its
        // own turn.
        foreach (var colour in ListColors)
        {
            game.DoPlayerMove(ePlayer.Player2, colour);
        }

        Assert.Equal(before, GameHost.Snapshot(game));
    }

    [Fact]
    public void OpponentsColourIsOfferedOnlyWhenNoOtherColourIsReachable()
    {
        var game = GameHost.StartGame("TwoPlayer");
        // Gives Player 1 the tiles with X 0 to 1 and Y 16 to 20 around its flag, in its colour, so
        // its area has a wider border.
        foreach (var tile in GameHost.Tiles(game).Where(s => s.X <= 1 && Math.Abs(s.Y - 18) <= 2))
        {
            tile.player = ePlayer.Player1;
            tile.color = GameState.colorPlayer1;
        }
        FillerManager.CheckFlagFreierNachbarVorhanden(ePlayer.Player1);
        // The free tiles touching Player 1's area, with Distinct dropping tiles that several owned
        // tiles share.
        var frontier = GameHost.Tiles(game).Where(s => s.player == ePlayer.Player1)
            .SelectMany(s => GameHost.Neighbours(game, s)).Where(n => n.player == ePlayer.None).Distinct().ToList();
        // A colour that neither player holds.
        var other = ListColors.First(c => c != GameState.colorPlayer1 && c != GameState.colorPlayer2);

        // With one border tile in the opponent's colour and the rest in another colour, another
        // colour can still be reached, so the opponent's colour is refused.
        frontier.ForEach(s => s.color = other);
        frontier[0].color = GameState.colorPlayer2;
        Assert.False(FillerManager.IsColorForPlayerAllowed(ePlayer.Player1, GameState.colorPlayer2));

        // With the whole border in the opponent's colour, that colour is Player 1's only way on
        // and is allowed. Player 2 may not pick its own current colour.
        frontier.ForEach(s => s.color = GameState.colorPlayer2);
        Assert.True(FillerManager.IsColorForPlayerAllowed(ePlayer.Player1, GameState.colorPlayer2));
        Assert.False(FillerManager.IsColorForPlayerAllowed(ePlayer.Player2, GameState.colorPlayer2));
    }

    [Fact]
    public void MoveTakesTheFreeAreasThatTheOpponentCanNoLongerReach()
    {
        var game = GameHost.StartGame("TwoPlayer");
        var enclosed = game.arrSquare[18, 18];
        var open = game.arrSquare[18, 24];
        // Rings the tile at [18, 18] with Player 1's tiles so that Player 2 cannot reach it. The
        // tile at [18, 24] is left unwalled.
        foreach (var wall in GameHost.Neighbours(game, enclosed))
        {
            wall.player = ePlayer.Player1;
        }
        // Both tiles are made free, whatever the deal gave them.
        enclosed.player = open.player = ePlayer.None;
        var colour = GameHost.ColourButtons()[0];

        game.DoPlayerMove(ePlayer.Player1, colour);

        // The enclosed tile goes to Player 1 in the move's colour even if its own colour was
        // different. The open tile stays free.
        Assert.Equal(ePlayer.Player1, enclosed.player);
        Assert.Equal(colour, enclosed.color);
        Assert.Equal(ePlayer.None, open.player);
    }
}
