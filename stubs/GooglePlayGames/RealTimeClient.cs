// Stand-in for the Play Games real-time room: a quick game joins the one other copy on this machine
// that asks for one, over loopback TCP (PeerLink). Every listener callback is queued to the main
// thread and runs from the frame loop.
using System;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.Nearby;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public class RealTimeClient
    {
        // The setting that names the room's loopback port.
        public const string PortSetting = "PLAY_GAMES_ROOM_PORT";
        const int DefaultPort = 47474;

        RealTimeMultiplayerListener _listener;
        PeerLink _link;

        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
        {
            _listener = listener;
            string port = Environment.GetEnvironmentVariable(PortSetting);
            _link = new PeerLink(port == null ? DefaultPort : int.Parse(port),
                () => Engine.Post(() =>
                {
                    listener.OnRoomSetupProgress(100);
                    listener.OnRoomConnected(true);
                }),
                data => Engine.Post(() => listener.OnRealTimeMessageReceived(true, "peer", data)),
                () => Engine.Post(() => listener.OnPeersDisconnected(new[] { "peer" })));
        }

        public void SendMessageToAll(bool reliable, byte[] data)
        {
            if (_link != null)
            {
                _link.Send(data);
            }
        }

        public void LeaveRoom()
        {
            if (_link != null)
            {
                _link.Close();
                _link = null;
                var listener = _listener;
                Engine.Post(() => listener.OnLeftRoom());
            }
        }
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public interface RealTimeMultiplayerListener
    {
        void OnRoomSetupProgress(float percent);
        void OnRoomConnected(bool success);
        void OnLeftRoom();
        void OnPeersConnected(string[] participantIds);
        void OnPeersDisconnected(string[] participantIds);
        void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
    }
}
