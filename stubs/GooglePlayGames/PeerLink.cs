// Part of the Play Games stand-in: the link between two copies of the game on this machine. The
// first copy to ask listens on the loopback port, the second connects; each message travels whole
// and in order, behind its length.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GooglePlayGames.BasicApi.Nearby
{
    public class PeerLink
    {
        readonly object _sendLock = new object();
        TcpListener _server;
        TcpClient _client;
        volatile bool _closed;

        public PeerLink(int port, Action onConnected, Action<byte[]> onMessage, Action onPeerLeft)
        {
            new Thread(() => Run(port, onConnected, onMessage, onPeerLeft)) { IsBackground = true }.Start();
        }

        void Run(int port, Action onConnected, Action<byte[]> onMessage, Action onPeerLeft)
        {
            try
            {
                TcpClient client;
                try
                {
                    _server = new TcpListener(IPAddress.Loopback, port);
                    _server.Start();
                }
                catch (SocketException)
                {
                    _server = null;
                }
                if (_server != null)
                {
                    client = _server.AcceptTcpClient();
                    _server.Stop();
                }
                else
                {
                    client = new TcpClient();
                    client.Connect(IPAddress.Loopback, port);
                }
                lock (_sendLock)
                {
                    _client = client;
                }
                onConnected();

                var reader = new BinaryReader(client.GetStream());
                while (true)
                {
                    int length = reader.ReadInt32();
                    onMessage(reader.ReadBytes(length));
                }
            }
            catch (Exception) when (!_closed)
            {
                onPeerLeft();
            }
            catch (Exception)
            {
                // Closed by this side.
            }
        }

        public void Send(byte[] data)
        {
            lock (_sendLock)
            {
                if (_client != null && !_closed)
                {
                    var stream = _client.GetStream();
                    stream.Write(BitConverter.GetBytes(data.Length), 0, 4);
                    stream.Write(data, 0, data.Length);
                }
            }
        }

        public void Close()
        {
            _closed = true;
            lock (_sendLock)
            {
                if (_server != null)
                {
                    _server.Stop();
                }
                if (_client != null)
                {
                    _client.Close();
                }
            }
        }
    }
}
