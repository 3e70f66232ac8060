/*
 * Packs the shared GameState and the board into byte arrays for NetManager and unpacks them on the
 * other side. The server sends six state bytes and three bytes per board square; the client
 * applies them, then recomputes the free-neighbour flags and the score. The client sends only its
 * chosen colour as one byte, which the server plays as a Player2 move through
 * GameManager.DoPlayerMove. Init must run after the board exists, because the field buffer is
 * sized from its non-null squares.
 */
using UnityEngine;


public class GameNetHelper
{
    static GameManager gameManager = null;
    /// <summary>
    /// Layout by index: next player, colour of Player1, colour of Player2, play state, game mode,
    /// difficulty; GetGameStateFromServer reads the same order.
    /// </summary>
    static byte[] _bufferGameState = new byte[6];
    private const int BYTES_PER_FIELD = 3;
    static byte[] _bufferFields;
    static byte[] _bufferClient = new byte[1];
    
    internal static void Init(GameManager gameMan)
    {
        gameManager = gameMan;

        // Count fields (not null)
        int countFields = 0;
        // The board shape is fixed, so this count holds for every game: N squares give a 3N-byte
        // buffer that each send reuses.
        for (int i = 0; i < GameManager.COUNT_Y; i++)
        {
            for (int j = 0; j < GameManager.COUNT_X; j++)
            {
                if (gameManager.arrSquare[i, j] != null)
                {
                    countFields++;
                }
            }
        }

        // Allocate buffer
        _bufferFields = new byte[countFields*BYTES_PER_FIELD];
    }

    internal static void SendGameDataToClient()
    {
        if (NetManager.IsServer)
        {
            SendGameStateToClient();
            SendGameFieldsToClient();
        }
    }

    static void SendGameStateToClient()
    {
        _bufferGameState[0] = (byte) GameState.NextPlayer;
        _bufferGameState[1] = (byte) GameState.colorPlayer1;
        _bufferGameState[2] = (byte) GameState.colorPlayer2;
        _bufferGameState[3] = (byte) GameState.PlayState;
        _bufferGameState[4] = (byte) GameState.GameMode;
        _bufferGameState[5] = (byte) GameState.Difficulty;
  
        NetManager.SendGameState(_bufferGameState);
    }

    internal static void GetGameStateFromServer(byte[] data)
    {
        Debug.Log("===================================== GetGameStateFromServer: " + data.Length);
        // Shorter messages are ignored entirely, leaving the local state unchanged.
        if (data.Length >= 6)
        {
            GameState.NextPlayer = (Constants.ePlayer) data[0];
            GameState.colorPlayer1 = (Constants.eColor) data[1];
            GameState.colorPlayer2 = (Constants.eColor) data[2];
            GameState.PlayState = (Constants.ePlayState)data[3];
            GameState.GameMode = (Constants.eGameMode)data[4];
            GameState.Difficulty = (Constants.eDifficulty)data[5];
        }
    }

    static void SendGameFieldsToClient()
    {
        int index = 0;
        for (int i = 0; i < GameManager.COUNT_Y; i++)
        {
            for (int j = 0; j < GameManager.COUNT_X; j++)
            {
                if (gameManager.arrSquare[i,j] != null)
                {
                    // Each record holds column, row and one byte with the colour in the low four
                    // bits and the player in the high four. The XOR acts as OR while the colour
                    // value is below 16; colour 3 and player 2 give 3 ^ 32 = 35.
                    _bufferFields[index] = (byte)j;
                    _bufferFields[index + 1] = (byte)i;
                    _bufferFields[index + 2] = (byte) gameManager.arrSquare[i, j].color;
                    _bufferFields[index + 2] ^= (byte)((byte)gameManager.arrSquare[i, j].player << 4);
                    index += BYTES_PER_FIELD;
                }
            }
        }
        NetManager.SendGameFields(_bufferFields);
        Debug.Log("===================================== SendGameFieldsToClient: ");
    }

    internal static void GetGameFieldsFromServer(byte[] data)
    {
        const int PLAYER1_FLAG_X = 2;
        int PLAYER1_FLAG_Y = GameManager.COUNT_Y/2;
        // Reads whole three-byte records only, so trailing bytes are dropped; bytes are unsigned,
        // so only the upper bounds need checking, and records for null cells are skipped.
        for (int index = 0; index + BYTES_PER_FIELD <= data.Length; index+=BYTES_PER_FIELD)
        {
            int x = data[index];
            int y = data[index + 1];
            if (x >= GameManager.COUNT_X || y >= GameManager.COUNT_Y)
            {
                continue;
            }
            if (gameManager.arrSquare[y, x] != null)
            {
                byte compoundByte = data[index + 2];
                // Decoding mirrors the sender: 35 gives colour 35 & 15 = 3 and player 35 >> 4 = 2.
                gameManager.arrSquare[y, x].color = (Constants.eColor) (compoundByte & 0x0F);
                gameManager.arrSquare[y, x].player = (Constants.ePlayer) (compoundByte >> 4);

                if ((x == PLAYER1_FLAG_X) && (y == PLAYER1_FLAG_Y))
                {
                    Debug.Log("===================================== player: " + gameManager.arrSquare[PLAYER1_FLAG_Y, PLAYER1_FLAG_X].player);
                }
            }
        }
        // Recompute the free-neighbour flags and the percentages from the new ownership.
        FillerManager.CheckFlagFreierNachbarVorhanden(Constants.ePlayer.Player1);
        FillerManager.CheckFlagFreierNachbarVorhanden(Constants.ePlayer.Player2);
        gameManager.UpdateScore();
    }

    internal static void SendClientDataToServer(Constants.eColor color)
    {
        _bufferClient[0] = (byte) color;
        NetManager.SendClientData(_bufferClient);
        Debug.Log("===================================== SendClientDataToServer: " + _bufferClient[0]); 
    }

    internal static void GetClientData(byte[] data)
    {
        Debug.Log("===================================== GetClientData: " + data.Length);
        if (data.Length < 1)
        {
            return;
        }
        
        // On the server the client's colour is always played as Player2; DoPlayerMove ignores it
        // if Player2 is not to move or the colour is refused.
        Constants.eColor color = (Constants.eColor) data[0];
        gameManager.DoPlayerMove(Constants.ePlayer.Player2, color);
    }

    internal static void ExitRoom()
    {
        // The game falls back to one-player mode, in which DoPlayerMove lets the AI play Player2.
        GameState.GameMode = Constants.eGameMode.OnePlayer;
        NetManager.ExitRoom();
    }
}
