/// <summary>
/// Holds the turn, each player's last chosen colour, the play state, the mode and the difficulty as
/// static fields shared by the game, the move rules and the network code. Reset starts a game with
/// Player1 to move and the flag colours stored, and FlipNext records the mover's colour and passes
/// the turn.
/// </summary>
public class GameState
{
    public static Constants.ePlayer NextPlayer;
    public static Constants.eColor colorPlayer1;
    public static Constants.eColor colorPlayer2;
    public static Constants.ePlayState PlayState;
    public static Constants.eGameMode GameMode;
    public static Constants.eDifficulty Difficulty;
        
    public static void Reset(Constants.eColor colPlayer1, Constants.eColor colPlayer2)
    {
        NextPlayer = Constants.ePlayer.Player1;
        colorPlayer1 = colPlayer1;
        colorPlayer2 = colPlayer2;
    }

    // <HexagonLogic>
    public static void FlipNext(Constants.eColor color)
    {
        if (NextPlayer == Constants.ePlayer.Player1)
        {
            colorPlayer1 = color;
            NextPlayer = Constants.ePlayer.Player2;
        }
        else
        {
            colorPlayer2 = color;
            NextPlayer = Constants.ePlayer.Player1;
        }
    }
    // </HexagonLogic>
}
