/*
 * Frames and dispatches the two-player online messages sent through PlayGames. Every message is
 * one eMessageType byte followed by the payload. OnMessageReceived strips the type byte into a
 * shared buffer and routes the payload either to the server-decision handshake handled here or to
 * the OnGameStateAction, OnGameFieldsAction and OnClientDataAction callbacks. StartServerDecision
 * starts a random-number exchange that sets IsServer on both peers and then fires
 * OnStartGameAction. Init must run before SendGameFields, which splits large field data into
 * several messages.
 */
using System;
using System.Linq;
using UnityEngine;

public class NetManager {
    /// <summary>
    /// This cap covers the whole message, type byte included.
    /// </summary>
    private const int MAX_BYTES_PER_MESSAGE = 1400;

    /// <summary>
    /// This buffer is reused for every message: incoming payloads are copied here, and SendMessage
    /// also builds outgoing messages in it. A handler that keeps this array sees its contents
    /// overwritten by the next send or receive.
    /// </summary>
    private static byte[] _bufferMessageReceived = new byte[MAX_BYTES_PER_MESSAGE];
    private static byte[] _bufferMessageSend;
    private static int _bufferSendSize = 0;
    private const int BYTES_PER_SQUARE  	  = 3;
    public static bool IsConnected;
    public static bool IsRoomCreated;
    public static bool IsServer;
    public static Action OnStartGameAction;
    public static Action<byte[]> OnGameStateAction;
    public static Action<byte[]> OnGameFieldsAction;
    public static Action<byte[]> OnClientDataAction;

    public enum eMessageType {
        ServerDecision,
        ServerInitialisation,
        GameState,
        GameFields,
        ClientData,
    }//eMessageType

    //------------------------------------------------------------------------------------
    public static void Init() {
        // Chunks are two bytes below the cap, so a full chunk plus its type byte comes to 1399
        // bytes.
        _bufferSendSize = MAX_BYTES_PER_MESSAGE - 2;
        _bufferMessageSend = new byte[_bufferSendSize];
    }

    //------------------------------------------------------------------------------------
    public static void OnMessageReceived(bool isReliable, string senderId, byte[] data) {
        // A message needs a type byte plus at least one payload byte, and the payload must fit the
        // 1400-byte buffer; anything else is dropped.
        if ((data != null) && (data.Length > 1) && (data.Length - 1 <= _bufferMessageReceived.Length)) {
            byte messageType = data[0];
            int messageLength = data.Length - 1;
            for (int i = 1; i <= messageLength; i++) {
                _bufferMessageReceived[i-1] = data[i];
            }
            // Type values that match no case are ignored.
            switch ((eMessageType)messageType) {
                case eMessageType.ServerDecision:
                    OnServerDecision(_bufferMessageReceived, messageLength);
                    break;
                case eMessageType.ServerInitialisation:
                    OnServerInitialisation(_bufferMessageReceived, messageLength);
                    break;
                case eMessageType.GameState:
                    OnGameState(_bufferMessageReceived, messageLength);
                    break;
                case eMessageType.GameFields:
                    OnGameFields(_bufferMessageReceived, messageLength);
                    break;
                    case eMessageType.ClientData:
                    OnClientData(_bufferMessageReceived, messageLength);
                    break;
            }
        }
    }

    //------------------------------------------------------------------------------------
    public static void SendMessage(eMessageType messageType, byte[] data) {
        _bufferMessageReceived[0] = (byte)messageType;
        for (int i = 0; i < data.Length; i++) {
            _bufferMessageReceived[i + 1] = data[i];
        }

        // Take trims the 1400-byte scratch buffer down to the type byte plus the payload, e.g. a
        // 4-byte int payload becomes a 5-byte message.
        var msg = _bufferMessageReceived.Take(data.Length + 1).ToArray();

        PlayGames.SendMessage(msg);
    }

    //------------------------------------------------------------------------------------
    static void OnServerDecision(byte[] messageBuffer, int messageLength) {
        // A ServerDecision payload must be exactly one 4-byte int.
        if (messageLength == sizeof(int)) {
            int     val       = BitConverter.ToInt32(messageBuffer, 0);

            // Each side compares the peer's number with its own. Equal numbers restart the draw.
            // The side with the higher number becomes server and tells its peer, while the lower
            // side waits for ServerInitialisation. E.g. with local 700 and remote 300, the local
            // side becomes server and sends byte 0.
            if (val == _serverDecisionValue) {
                StartServerDecision();
            }
            else if (_serverDecisionValue > val) {
                IsServer            = true;
                // Sends 0 when this side is the server, which the peer reads as "you are not the
                // server".
                _serverDecisionBuffer[0] = (byte)(IsServer ? 0 : 1);
                SendMessage(eMessageType.ServerInitialisation, _serverDecisionBuffer);
                if (OnStartGameAction != null) {
                    OnStartGameAction();
                }
            }
        }
    }

    //------------------------------------------------------------------------------------
    static void OnServerInitialisation(byte[] messageBuffer, int messageLength) {
        if (messageLength == 1) {
            // Byte 0 means the peer took the server role, so this side becomes the client; any
            // other byte makes it the server.
            IsServer = messageBuffer[0] == 0 ? false : true;

            if (OnStartGameAction != null) {
                OnStartGameAction();
            }
        }
    }

    private static byte[] _serverDecisionBuffer = new byte[1];
    private static int    _serverDecisionValue;

    //------------------------------------------------------------------------------------
    public static void StartServerDecision() {
        System.Random random = new System.Random();

        // The value is in 0..999, since the upper bound is exclusive.
        _serverDecisionValue = random.Next(0, 1000);
        SendMessage(eMessageType.ServerDecision, BitConverter.GetBytes(_serverDecisionValue));
    }

    //------------------------------------------------------------------------------------
    static void OnGameState(byte[] messageBuffer, int messageLength) {
        // The handler receives the whole shared buffer, not a copy sized to messageLength; only
        // the first messageLength bytes belong to this message.
        if (OnGameStateAction != null) {
            OnGameStateAction(messageBuffer);
        }
    }

    //------------------------------------------------------------------------------------
    public static void SendGameState(byte[] data) {
        SendMessage(eMessageType.GameState, data);
    }

    //------------------------------------------------------------------------------------
    static void OnGameFields(byte[] messageBuffer, int messageLength) {
        if (OnGameFieldsAction != null) {
            OnGameFieldsAction(messageBuffer);
        }
    }

    //------------------------------------------------------------------------------------
    public static void SendGameFields(byte[] data) {
        // Example with 3000 bytes and 1398-byte chunks: the messages carry 1398, 1398 and 204
        // bytes, then sended reaches 4194 and the loop ends. Empty data sends nothing.
        int sended = 0;
        while (sended < data.Length)
        {
            int countBytes = data.Length - sended;
            if ((data.Length - sended) > _bufferSendSize)
            {
                countBytes = _bufferSendSize;
            }

            for (int i = 0; i < countBytes; i++)
            {
                _bufferMessageSend[i] = data[sended+i];
            }

            // A short last chunk is trimmed with Take, while a full chunk sends the whole send
            // buffer directly.
            if (countBytes < _bufferSendSize)
            {
                var msg = _bufferMessageSend.Take(countBytes).ToArray();

                SendMessage(eMessageType.GameFields, msg);
            }
            else
            {
                SendMessage(eMessageType.GameFields, _bufferMessageSend);
            }
            sended += _bufferSendSize;
        }
    }

    //------------------------------------------------------------------------------------
    private static void OnClientData(byte[] messageBuffer, int messageLength) {
        if (OnClientDataAction != null) {
            OnClientDataAction(messageBuffer);
        }
    }

    //------------------------------------------------------------------------------------
    internal static void SendClientData(byte[] data) {
        SendMessage(eMessageType.ClientData, data);
    }

    //------------------------------------------------------------------------------------
    internal static void ExitRoom() {
        // The server role is cleared before leaving, so the next handshake starts with IsServer
        // false.
        IsServer = false;
        PlayGames.ExitRoom();
    }
}
