/*
 * Plays the other side of an online match. OtherCopy joins the same Play Games real-time room as
 * the game, sends messages whose first byte is a NetManager.eMessageType, and queues what it
 * receives. Tests pump game frames with RunUntil while messages travel. One test lets the game win
 * the host draw, then checks that it sends its state and board and applies the client's colour.
 * The other makes the game a client and feeds it the host's state, with a board split across
 * several messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using Xunit;
using static Constants;

// Online play: NetManager and GameNetHelper as the Play Games room delivers the messages, with the
// test as the other copy of the game.
public class OnlineTests
{
    /// <summary>
    /// Stands in for the second copy of the game, as both room listener and sender; Received keeps
    /// messages in arrival order until Next consumes them.
    /// </summary>
    class OtherCopy : RealTimeMultiplayerListener, IDisposable
    {
        public readonly RealTimeClient Room = new RealTimeClient();
        public readonly List<byte[]> Received = new List<byte[]>();
        public bool Connected;
        public bool PeerLeft;

        public OtherCopy()
        {
            // Binding port 0 lets the system pick a free loopback port, which is published through
            // the RealTimeClient.PortSetting variable before the listener stops and the room is
            // created.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Environment.SetEnvironmentVariable(RealTimeClient.PortSetting, ((IPEndPoint)free.LocalEndpoint).Port.ToString());
            free.Stop();
            // Asks for a quick game with exactly one opponent, with this object receiving the room
            // callbacks.
            Room.CreateQuickGame(1, 1, 0, this);
        }

        // Both sides leave the room, so a failed test leaves none open.
        public void Dispose()
        {
            Room.LeaveRoom();
            PlayGamesPlatform.Instance.RealTime.LeaveRoom();
        }

        public void OnRoomSetupProgress(float percent) { }
        public void OnRoomConnected(bool success) { Connected = success; }
        public void OnLeftRoom() { }
        public void OnPeersConnected(string[] participantIds) { }
        /// <summary>
        /// Set when the game's copy leaves, which the first test waits for after going back to the
        /// menu.
        /// </summary>
        public void OnPeersDisconnected(string[] participantIds) { PeerLeft = true; }
        public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data) { Received.Add(data); }

        public void Send(NetManager.eMessageType type, byte[] payload)
        {
            // Messages go reliably, with the type byte placed in front of the payload; this is the
            // same layout Next strips off.
            Room.SendMessageToAll(true, new[] { (byte)type }.Concat(payload).ToArray());
        }

        // Waits for the next message of the type from the game, and takes it and all before it.
        public byte[] Next(NetManager.eMessageType type)
        {
            // RunUntil can give up before the message arrives, so the index is checked before use.
            // Removing everything up to it means a later Next never sees older messages, and the
            // returned payload has the type byte dropped.
            RunUntil(() => Received.Any(m => m[0] == (byte)type));
            int index = Received.FindIndex(m => m[0] == (byte)type);
            Assert.True(index >= 0, "no " + type + " message");
            var message = Received[index];
            Received.RemoveRange(0, index + 1);
            return message.Skip(1).ToArray();
        }
    }

    // Runs frames while the room's messages travel, until the condition holds or 400 frames pass.
    static void RunUntil(Func<bool> done)
    {
        // Each round sleeps 5 ms before one frame, so a failing wait lasts at least two seconds.
        // It returns without failing, and callers assert afterwards.
        for (int frame = 0; frame < 400 && !done(); frame++)
        {
            System.Threading.Thread.Sleep(5);
            GameHost.Frames(1);
        }
    }

    static byte[] FieldsOf(GameManager game)
    {
        // Lists tiles in row order, y then x, as x, y and the colour ORed with the player shifted
        // left by four; for example, colour 2 and player 1 give 0x12.
        return GameHost.Tiles(game).OrderBy(s => s.Y).ThenBy(s => s.X)
            .SelectMany(s => new[] { (byte)s.X, (byte)s.Y, (byte)((int)s.color | (int)s.player << 4) }).ToArray();
    }

    [Fact]
    public void LargerNumberHostsAfterADrawAndSendsItsBoardAndTakesTheClientsColour()
    {
        using (var other = new OtherCopy())
        {
            DBRules.SetHideRules(true);
            GameHost.Load(MENU_SCENE);
            GameHost.Click("Online");

            // The game sends its drawn number first. Echoing it back makes a tie, after which the
            // game draws again while still in the menu.
            var drawn = other.Next(NetManager.eMessageType.ServerDecision);
            other.Send(NetManager.eMessageType.ServerDecision, drawn);
            other.Next(NetManager.eMessageType.ServerDecision);
            Assert.Equal(MENU_SCENE, Engine.LoadedScene);
            // The test relies on -1 being below the game's new number, which makes the game the
            // host.
            other.Send(NetManager.eMessageType.ServerDecision, BitConverter.GetBytes(-1));

            Assert.Equal(new byte[] { 0 }, other.Next(NetManager.eMessageType.ServerInitialisation));
            Assert.True(NetManager.IsServer);
            var state = other.Next(NetManager.eMessageType.GameState);
            var fields = new List<byte>();
            // The board may arrive in several GameFields messages, so payloads are joined until
            // 1027 tiles of three bytes each, 3081 bytes, have arrived.
            while (fields.Count < 1027 * 3)
            {
                fields.AddRange(other.Next(NetManager.eMessageType.GameFields));
            }
            var game = GameHost.Game;
            Assert.Equal(MAIN_SCENE, Engine.LoadedScene);
            // The state begins with the player to move and then both players' colours.
            Assert.Equal(new[] { (byte)ePlayer.Player1, (byte)GameState.colorPlayer1, (byte)GameState.colorPlayer2 }, state.Take(3));
            Assert.Equal(FieldsOf(game), fields);

            // The game's player moves first, and the state it sends afterwards names Player2 as
            // next.
            GameHost.Click(GameHost.ColourButtons()[0].ToString());
            Assert.Equal((byte)ePlayer.Player2, other.Next(NetManager.eMessageType.GameState)[0]);
            // Replies as the client with the first colour Player 2 may take, then waits until the
            // game hands the turn back.
            var colour = ListColors.First(c => FillerManager.IsColorForPlayerAllowed(ePlayer.Player2, c));
            other.Send(NetManager.eMessageType.ClientData, new[] { (byte)colour });
            RunUntil(() => GameState.NextPlayer == ePlayer.Player1);
            Assert.Equal(colour, GameState.colorPlayer2);
            Assert.Contains(GameHost.Tiles(game), s => s.player == ePlayer.Player2 && s.color == colour);

            // Going back and choosing Menu must leave the room and reset NetManager and the game
            // mode.
            GameHost.Back();
            GameHost.Click("Menu");
            GameHost.Seconds(0.4f);
            RunUntil(() => other.PeerLeft);
            Assert.True(other.PeerLeft);
            Assert.False(NetManager.IsServer);
            Assert.Equal(eGameMode.OnePlayer, GameState.GameMode);
        }
    }

    [Fact]
    public void SmallerNumberWaitsForTheHostAndTakesItsStateAndBoardInSeveralMessages()
    {
        using (var other = new OtherCopy())
        {
            DBRules.SetHideRules(true);
            GameHost.Load(MENU_SCENE);
            // Sets the mode and starts the room directly instead of clicking Online.
            GameState.GameMode = eGameMode.Online;
            PlayGamesPlatform.Instance.RealTime.CreateQuickGame(1, 1, 0, PlayGames.Instance);
            other.Next(NetManager.eMessageType.ServerDecision);
            // 1000 is above the game's number here, so the game must wait for the host's
            // ServerInitialisation rather than send one.
            other.Send(NetManager.eMessageType.ServerDecision, BitConverter.GetBytes(1000));
            GameHost.Frames(5);
            Assert.DoesNotContain(other.Received, m => m[0] == (byte)NetManager.eMessageType.ServerInitialisation);
            Assert.Equal(MENU_SCENE, Engine.LoadedScene);

            other.Send(NetManager.eMessageType.ServerInitialisation, new byte[] { 0 });
            // The host's board: Player 2 holds the right fifth, every free tile has a colour of its own row.
            other.Send(NetManager.eMessageType.GameState, new byte[] { (byte)ePlayer.Player2, (byte)eColor.Red, (byte)eColor.Blue, 0, (byte)eGameMode.Online, 0 });
            var fields = new List<byte>();
            for (int y = 0; y < GameManager.COUNT_Y; y++)
            {
                for (int x = 0; x < GameManager.COUNT_X; x++)
                {
                    // Only tile (0, 18) belongs to Player 1, and columns from 30 on belong to
                    // Player 2.
                    var player = x == 0 && y == 18 ? ePlayer.Player1 : x >= 30 ? ePlayer.Player2 : ePlayer.None;
                    var colour = player == ePlayer.Player1 ? eColor.Red : player == ePlayer.Player2 ? eColor.Blue : ListColors[y % 6];
                    fields.AddRange(new[] { (byte)x, (byte)y, (byte)((int)colour | (int)player << 4) });
                }
            }
            // A chunk of 1398 bytes holds 466 whole tiles, so no tile's three bytes are split
            // between messages.
            for (int offset = 0; offset < fields.Count; offset += 1398)
            {
                other.Send(NetManager.eMessageType.GameFields, fields.Skip(offset).Take(1398).ToArray());
            }
            // Predicts each tile's colour from the board above, so the wait ends only once the
            // whole board has been applied.
            Func<SquareController, eColor> sent = s => s.X >= 30 ? eColor.Blue : s.X == 0 && s.Y == 18 ? eColor.Red : ListColors[s.Y % 6];
            RunUntil(() => Engine.LoadedScene == MAIN_SCENE && GameHost.Game.arrSquare != null && GameHost.Tiles(GameHost.Game).All(s => s.color == sent(s)));

            var game = GameHost.Game;
            Assert.False(NetManager.IsServer);
            Assert.All(GameHost.Tiles(game), s => Assert.Equal(sent(s), s.color));
            Assert.Equal(ePlayer.Player2, GameState.NextPlayer);
            // The game's count of Player 2's tiles must come from the received board.
            Assert.Equal(GameHost.Tiles(game).Count(s => s.X >= 30), game.squarePlayer2);
            Assert.Equal(eColor.Blue, GameState.colorPlayer2);

            var chosen = GameHost.ColourButtons()[0];
            // Player 2 moves next, so the game sends the chosen colour as ClientData.
            GameHost.Click(chosen.ToString());
            Assert.Equal(new[] { (byte)chosen }, other.Next(NetManager.eMessageType.ClientData));
            var owned = GameHost.Tiles(game).Where(s => s.player == ePlayer.Player2).ToList();
            // After the move, no free neighbour of Player 2's area keeps the chosen colour, and
            // the area has grown beyond its starting columns.
            Assert.DoesNotContain(owned.SelectMany(s => GameHost.Neighbours(game, s)), n => n.player == ePlayer.None && n.color == chosen);
            Assert.True(owned.Count > GameHost.Tiles(game).Count(s => s.X >= 30));
        }
    }
}
