/*
 * Chooses Player 2's colour when the computer plays, according to the difficulty. Easy picks a
 * random allowed colour. Middle and Hard try each allowed colour on the live GameManager board and
 * score it by how many squares Player 2 then owns; Hard also adds the best follow-up moves for up
 * to two more levels. GetCountSquareOnColor snapshots the board and the GameState fields before
 * each trial move and restores them afterwards, using one scratch board per search depth. Init
 * allocates those boards and must be called before DoPlay.
 */
using System;

public class Player2_AI
{
    static GameManager gameManager;

    public static void Init(GameManager gameMan)
    {
        gameManager = gameMan;

        // There is one snapshot board per search depth: depth 0 uses copy 1, depth 1 copy 2 and
        // depth 2 copy 3. With a single shared board, the nested snapshot would overwrite the
        // outer one before it was restored.
        arrSquareCopy1 = new Square[GameManager.COUNT_Y, GameManager.COUNT_X];
        arrSquareCopy2 = new Square[GameManager.COUNT_Y, GameManager.COUNT_X];
        arrSquareCopy3 = new Square[GameManager.COUNT_Y, GameManager.COUNT_X];
        for (int i = 0; i < GameManager.COUNT_Y; i++)
        {
            for (int ii = 0; ii < GameManager.COUNT_X; ii++)
            {
                arrSquareCopy1[i, ii] = new Square();
                arrSquareCopy2[i, ii] = new Square();
                arrSquareCopy3[i, ii] = new Square();
            }
        }
    }

    /// <summary>
    /// Holds the three per-square fields that are saved before a trial move and put back after it.
    /// </summary>
    struct Square
    {
        public Constants.eColor color;
        public Constants.ePlayer player;
        public bool isFreierNachbarVorhanden;
    }

    public static void DoPlay()
    {
        // If the difficulty matches no case, Red is played.
        Constants.eColor color = Constants.eColor.Red;

        switch (GameState.Difficulty)
        {
            case Constants.eDifficulty.Easy:
                color = GetColorLevelEasy();
                break;
            case Constants.eDifficulty.Middle:
                color = GetColorLevelMiddle();
                break;
            case Constants.eDifficulty.Hard:
                color = GetColorLevelHard();
                break;
        }

        gameManager.DoPlayerMove(Constants.ePlayer.Player2, color);
    }

    static Constants.eColor GetColorLevelEasy()
    {
        Constants.eColor color = gameManager.GetRandomColor();
        // Draws random colours until FillerManager allows one for Player 2.
        while (FillerManager.IsColorForPlayerAllowed(Constants.ePlayer.Player2, color) == false)
        {
            color = gameManager.GetRandomColor();
        }

        return color;
    }

    static Constants.eColor GetColorLevelMiddle()
    {
        Constants.eColor result = Constants.eColor.Red;
        int maxWin = 0;

        for (int index = 0; index < Constants.ListColors.Count; index++)
        {
            var color = Constants.ListColors[index];

            if (FillerManager.IsColorForPlayerAllowed(Constants.ePlayer.Player2, color) == false)
            {
                continue;
            }

            int player2Count = GetCountSquareOnColor(0, arrSquareCopy1, Constants.ePlayer.Player2, color, DoMove);
            // The strict comparison keeps the earlier colour on ties, and if no allowed colour
            // scores above zero the result stays Red.
            if (player2Count > maxWin)
            {
                maxWin = player2Count;
                result = color;
            }
        }

        return result;
    }

    /// <summary>
    /// Plays the trial move on the live board and counts the squares owned by the moving player,
    /// skipping null cells. GetCountSquareOnColor restores the board afterwards.
    /// </summary>
    static int DoMove(int deepCount, Constants.ePlayer player, Constants.eColor color)
    {
        int result = 0;

        gameManager.DoPlayerMove(player, color, true);

        for (int iY = 0; iY < GameManager.COUNT_Y; iY++)
        {
            for (int iX = 0; iX < GameManager.COUNT_X; iX++)
            {
                if (gameManager.arrSquare[iY, iX] != null)
                {
                    if (gameManager.arrSquare[iY, iX].player == player)
                    {
                        result++;
                    }
                }
            }
        }

        return result;
    }

    static Constants.eColor GetColorLevelHard()
    {
        Constants.eColor result = Constants.eColor.Red;
        int maxWin = 0;

        for (int index = 0; index < Constants.ListColors.Count; index++)
        {
            var color = Constants.ListColors[index];

            if (FillerManager.IsColorForPlayerAllowed(Constants.ePlayer.Player2, color) == false)
            {
                continue;
            }

            int player2Count = GetCountSquareOnColor(0, arrSquareCopy1, Constants.ePlayer.Player2, color, DoMoveHard);
            if (player2Count > maxWin)
            {
                maxWin = player2Count;
                result = color;
            }
        }

        return result;
    }

    /// <summary>
    /// The score is the squares owned after this move plus, at depths 0 and 1, the best score of a
    /// further Player 2 move from the resulting board, so depth 0 sums three levels. E.g. 10
    /// squares now, a best second move of 12 and its best third move of 15 give 10 + 12 + 15 = 37.
    /// </summary>
    static int DoMoveHard(int deepCount, Constants.ePlayer player, Constants.eColor color)
    {
        int result = 0;

        gameManager.DoPlayerMove(player, color, true);

        for (int iY = 0; iY < GameManager.COUNT_Y; iY++)
        {
            for (int iX = 0; iX < GameManager.COUNT_X; iX++)
            {
                if (gameManager.arrSquare[iY, iX] != null)
                {
                    if (gameManager.arrSquare[iY, iX].player == player)
                    {
                        result ++;
                    }
                }
            }
        }

        if (deepCount < 2)
        {
            // Clears Player 1's colour in GameState before the look-ahead; the enclosing
            // GetCountSquareOnColor call restores it afterwards.
            GameState.colorPlayer1 = Constants.eColor.None;
            // Depth 0 passes copy 2 and depth 1 passes copy 3, so each nested snapshot has its own
            // board.
            var arr = deepCount == 0 ? arrSquareCopy2 : arrSquareCopy3;

            int maxCount = 0;
            for (int index = 0; index < Constants.ListColors.Count; index++)
            {
                var player2Color = Constants.ListColors[index];

                if (FillerManager.IsColorForPlayerAllowed(Constants.ePlayer.Player2, player2Color) == false)
                {
                    continue;
                }

                int r = GetCountSquareOnColor(deepCount + 1, arr, Constants.ePlayer.Player2, player2Color, DoMoveHard);
                // maxCount starts at 0, so nothing is added when no colour is allowed.
                if (r > maxCount)
                {
                    maxCount = r;
                }
            }

            result += maxCount;
        }

        return result;
    }

    static Square[,] arrSquareCopy1;
    static Square[,] arrSquareCopy2;
    static Square[,] arrSquareCopy3;
    static int GetCountSquareOnColor(int deepCount, Square[,] arrSquareCopy, Constants.ePlayer player, Constants.eColor color, Func<int, Constants.ePlayer, Constants.eColor, int> callback)
    {
        int result = 0;

        // Saves these six GameState values so they can be put back after the callback.
        Constants.ePlayer nextPlayer = GameState.NextPlayer;
        Constants.eColor colorPlayer1 = GameState.colorPlayer1;
        Constants.eColor colorPlayer2 = GameState.colorPlayer2;
        Constants.ePlayState playState = GameState.PlayState;
        Constants.eGameMode gameMode = GameState.GameMode;
        Constants.eDifficulty difficulty = GameState.Difficulty;

        for (int iY = 0; iY < GameManager.COUNT_Y; iY++)
        {
            for (int iX = 0; iX < GameManager.COUNT_X; iX++)
            {
                // Only non-null cells are copied and later restored, and for each cell only the
                // colour, player and isFreierNachbarVorhanden are saved.
                if (gameManager.arrSquare[iY, iX] != null)
                {
                    arrSquareCopy[iY, iX].color = gameManager.arrSquare[iY, iX].color;
                    arrSquareCopy[iY, iX].player = gameManager.arrSquare[iY, iX].player;
                    arrSquareCopy[iY, iX].isFreierNachbarVorhanden = gameManager.arrSquare[iY, iX].isFreierNachbarVorhanden;
                }
            }
        }

        result = callback(deepCount, player, color);

        for (int iY = 0; iY < GameManager.COUNT_Y; iY++)
        {
            for (int iX = 0; iX < GameManager.COUNT_X; iX++)
            {
                if (gameManager.arrSquare[iY, iX] != null)
                {
                    gameManager.arrSquare[iY, iX].color = arrSquareCopy[iY, iX].color;
                    gameManager.arrSquare[iY, iX].player = arrSquareCopy[iY, iX].player;
                    gameManager.arrSquare[iY, iX].isFreierNachbarVorhanden = arrSquareCopy[iY, iX].isFreierNachbarVorhanden;
                }
            }
        }

        // With the board and GameState both restored, the next trial starts from exactly the state
        // before this one.
        GameState.NextPlayer = nextPlayer;
        GameState.colorPlayer1 = colorPlayer1;
        GameState.colorPlayer2 = colorPlayer2;
        GameState.PlayState = playState;
        GameState.GameMode = gameMode;
        GameState.Difficulty = difficulty;
        return result;
    }
}
