 /*
  * Builds a hexagon-shaped board of SquareController objects in a 37 by 37 array, gives each
  * square a random colour, places the two player flags and runs the game around it. Start sets up
  * the helper classes in a set order. FillerManager is initialised before InitLevel because the
  * flag setup calls into it, and GameNetHelper after InitLevel because it sizes its buffer from
  * the built board. A move goes through DoPlayerMove: FillerManager recolours and floods the
  * player's area, OnMove recounts the score and animates, GameState passes the turn, CheckGameOver
  * tests the 50 percent mark, and in one-player mode the AI answers after a delay. Cells outside
  * the hexagon stay null in arrSquare, so every loop over it skips nulls.
  */
 using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public int squareTotal;
    public int squarePlayer1;
    public int squarePlayer2;
    public float squarePlayer1Percent;
    public float squarePlayer2Percent;
    public Transform curPrefab;
    public Transform backgroundPrefab;
    public Texture texturePause;
    public Texture textureNewGame;
    public Texture textureRed;
    public Texture textureGreen;
    public Texture textureBlue;
    public Texture texturePurple;
    public Texture textureYellow;
    public Texture textureOrange;
    public Font fontMain;
    public AudioClip clickAudio;
    public AudioClip gameOverAudio;
    public AudioClip backgroundMusic;
    /// <summary>
    /// Indexed [row, column], that is [y, x]; cells outside the hexagon are null, and each square
    /// also stores its own X and Y.
    /// </summary>
    public SquareController[,] arrSquare;
    Vector3 vecRotation;
    /// <summary>
    /// Number of colours GetRandomColor draws from; its switch has exactly six cases, so a larger
    /// value would fall through and give Red.
    /// </summary>
    static int COLOR_COUNT = 6;
    static float STEP = 0.6f;
    public static int COUNT_X = 37;
    public static int COUNT_Y = 37;
    /// <summary>
    /// 18, from integer division of 37 by 2; the shape tests in InitLevel and the flag row are
    /// measured from it.
    /// </summary>
    readonly static int COUNT_X_ARROW = COUNT_Y / 2;
    static float SCALE_VALUE = 0.66f;
    Quaternion initQuaternion;
    ParticleSystem _particleBackground;
    
    /// <summary>
    /// Logs every entry that is not a plain Log again, with its stack trace; the type filter also
    /// keeps the Debug.Log call inside from feeding back into this callback.
    /// </summary>
    static void HandleException(string condition, string stackTrace, LogType type)
    {
        if (type != LogType.Log)
        {
            Debug.Log("---- EXCEPTON!!! " + condition + "\n" + stackTrace);
        }
    }

    // ------------------------------------------------------------------------
    // Start
    // ------------------------------------------------------------------------
    void Start()
    {
        Application.RegisterLogCallback(new Application.LogCallback(HandleException));

        // The background particle system is optional; when no such object exists
        // _particleBackground stays null and DoPlayerMove skips the colour change.
        var particleBackgroundGameObj = GameObject.Find("ParticleBackground");
        if (particleBackgroundGameObj != null)
        {
            _particleBackground = particleBackgroundGameObj.GetComponent<ParticleSystem>();
        }

        PlayGames.Init();

        PauseDialog.Init(this);
        RulesDialog.Init(this);
        MessageBoxEx.Init(this);
        GuiManager.Init(this);
        Player2_AI.Init(this);
        SoundManager.Init(this);
        TextureManager.Init(this);
        FillerManager.Init(this);

        // Axis for the flip animation in OnMove: squares turn about the world y axis.
        vecRotation = new Vector3(0, 1, 0);

        InitLevel();
        GameNetHelper.Init(this);
        NetManager.Init();

        // The rules are shown until the player ticks the hide option, which the callback stores
        // through DBRules.
        if (!DBRules.GetHideRules())
        {
            RulesDialog.Show(delegate(bool hideRules) { DBRules.SetHideRules(hideRules); });
        }

        StartGame();
        SoundManager.PlayBackgroundMusic();
    }

    // ------------------------------------------------------------------------
    // Update
    // ------------------------------------------------------------------------
    void Update()
    {
        // GuiManager only gets input while RulesDialog.Update and PauseDialog.Update return false.
        if (!RulesDialog.Update() && !PauseDialog.Update())
        {
            GuiManager.Update();
        }
        // MessageBoxEx is updated every frame, even while a dialog holds the input.
        MessageBoxEx.Update();
    }

    // ------------------------------------------------------------------------
    // OnGUI
    // ------------------------------------------------------------------------
    void OnGUI()
    {
        // Dialogs are drawn after the main GUI, so in Unity's immediate-mode GUI they appear over
        // it.
        GuiManager.OnGUI(this);
        PauseDialog.OnGUI();
        RulesDialog.OnGUI();
        MessageBoxEx.OnGUI();
    }

    // ------------------------------------------------------------------------
    // StartGame
    // ------------------------------------------------------------------------
    public void StartGame()
    {
        // Only an online server acts here, pushing state and board to the client; the other modes
        // need nothing at game start.
        switch (GameState.GameMode)
        {
            case Constants.eGameMode.OnePlayer:
                break;

            case Constants.eGameMode.TwoPlayer:
                break;

            case Constants.eGameMode.Online:
                if (NetManager.IsServer)
                {
                    GameNetHelper.SendGameDataToClient();
                }
                break;
        }
    }

    // ------------------------------------------------------------------------
    // InitLevel
    // ------------------------------------------------------------------------
    void InitLevel()
    {
        GameState.PlayState = Constants.ePlayState.Play;
        // Counters restart at zero; squareTotal is rebuilt by the loop below and the player counts
        // by UpdateScore.
        squarePlayer1 = squarePlayer2 = squareTotal = 0;
        // <HexagonLogic>
        initQuaternion = Quaternion.AngleAxis(45, new Vector3(0, 0, 1));
        // Worked numbers: initX = -(37 * 0.6 / 2 - 0.3) = -10.8, so column 0 sits at -10.8 and
        // column 36 at +10.8, with odd rows 0.3 further right; initZ = -(18 * 0.6 / 2 - 0.48) +
        // 0.3 = -4.62, with rows 0.3 apart. initZ feeds the Vector3's y and initY its z.
        float initY = 0;
        // breite Hexagonfeld in Weltkoordinaten / 2, dann von rechts weg erstes Sechseck-Mitte = 16
        float initX = -(COUNT_X * STEP / 2f - STEP / 2f);  // ( HexagonWidth / 2 - Halbeswidth )
        // Höhe hexagonfeld in Weltkoordinaten / 2, dann von unten weg
        float initZ = -((COUNT_Y / 2 * STEP / 2f) - (STEP * 0.8f)) + 0.3f;

        arrSquare = new SquareController[COUNT_Y, COUNT_X];

        for (int i = 0; i < COUNT_Y; i++)
        {
            // Odd rows shift half a step right; with rows only half a step apart, this staggering
            // gives the hexagon layout.
            float offset = STEP / 2 * (i % 2);
            // The two tests below leave a cell null when it lies outside the hexagon. Traced for
            // the end columns: at j = 0 only rows 17, 18 and 19 pass, at j = 35 rows 16 to 20, and
            // at j = 36 only row 18, which is where the flags and the cells painted after this
            // loop sit.
            for (int j = 0; j < COUNT_X; j++)
            {
                // für jede Hexagon in Hexfeld gucken, ob ausserhalb von der Grund Sechseckformel -> nicht instanzieren
                // x mal y 2er schritte ist Sechseck, in y Richtung pro Schritt eins weiter links
                if (i + i % 2 < COUNT_X_ARROW - j * 2 || i + COUNT_X_ARROW - i % 2 > (COUNT_X_ARROW * 2 + j * 2))
                {
                    continue;
                }
                // x Richtung von Mitte aus zähl'n
                if (((i - i % 2) / 2 <= j - (COUNT_X - COUNT_X_ARROW / 2)) || (COUNT_Y - i - i % 2 - 1 <= COUNT_X_ARROW - (COUNT_X - j) * 2))
                {
                    continue;
                }
                // </HexagonLogic>

                var fieldInstanz = Instantiate(curPrefab, new Vector3(j * STEP + offset + initX, i * STEP / 2 + initZ, initY),
                                              initQuaternion);

                // The prefab's SquareController is the board cell; it is scaled to 0.66 of the
                // prefab size and told its array coordinates, which FillerManager's enclosure
                // check and the network code read.
                SquareController square = (fieldInstanz as Transform).gameObject.GetComponent<SquareController>();
                square.transform.localScale *= SCALE_VALUE;
                square.color = GetRandomColor();
                arrSquare[i, j] = square;
                square.X = j;
                square.Y = i;
                squareTotal++;

                // <HexagonLogic>
            }
        }
        // Ziel der rechten Flagge kreieren
        arrSquare[17, 35].color = arrSquare[19, 35].color = arrSquare[19, 0].color;
        // </HexagonLogic>
        InitPlayerFlag(ref arrSquare);
        // The score already counts the squares the flags flooded during setup.
        UpdateScore();
    }

    public Constants.eColor GetRandomColor()
    {
        // The integer Range excludes its upper bound, so randomValue is 0 to 5, each equally
        // likely.
        var randomValue = UnityEngine.Random.Range(0, COLOR_COUNT);
        var eResultColor = Constants.eColor.Red;

        // The loop stops at the first i above randomValue, that is i = randomValue + 1: 0 gives
        // Red, 3 gives Yellow, 5 gives Orange.
        for (int i = 1; i <= COLOR_COUNT; i++)
        {
            if (randomValue < i)
            {
                switch (i)
                {
                    case 1:
                        eResultColor = Constants.eColor.Red;
                        break;
                    case 2:
                        eResultColor = Constants.eColor.Green;
                        break;
                    case 3:
                        eResultColor = Constants.eColor.Blue;
                        break;
                    case 4:
                        eResultColor = Constants.eColor.Yellow;
                        break;
                    case 5:
                        eResultColor = Constants.eColor.Purple;
                        break;
                    case 6:
                        eResultColor = Constants.eColor.Orange;
                        break;
                }
                break;
            }
        }
        return eResultColor;
    }

    // <HexagonLogic>
    void InitPlayerFlag(ref SquareController[,] arrSquare)
    {
        // Flags go on row 18, Player1 in column 0 and Player2 in column 36. With FillerManager's
        // neighbour rule Player1's flag touches [17,0] and [19,0], and Player2's touches [17,35]
        // and [19,35], which InitLevel has just painted in the colour of [19,0].
        int i = 0;
        int j = COUNT_Y / 2;
        var squareLeftPlayer = arrSquare[j, i];
        if (squareLeftPlayer != null)
        {
            squareLeftPlayer.player = Constants.ePlayer.Player1;
        }

        i = COUNT_X - 1;
        var squareRightPlayer = arrSquare[j, i];
        if (squareRightPlayer != null)
        {
            squareRightPlayer.player = Constants.ePlayer.Player2;
        }

        if (squareLeftPlayer != null && squareRightPlayer != null)
        {
            var color1 = squareLeftPlayer.color;
            // Rerolls Player2's flag until it differs from Player1's; each draw differs with
            // chance 5/6.
            while (color1 == squareRightPlayer.color)
            {
                //Variante 3: Player2 Flagge wird Zufällig neu berechnet, wenn sie den selben Wert hat wie Player1
                squareRightPlayer.color = GetRandomColor();
            }
            var color2 = squareRightPlayer.color;

            // Forces the turn and clears the stored colours (the last game's stay in GameState) so
            // IsColorForPlayerAllowed neither rejects the flag's own colour nor the out-of-turn call.
            GameState.NextPlayer = Constants.ePlayer.Player1;
            GameState.colorPlayer1 = GameState.colorPlayer2 = Constants.eColor.None;

            // The free-neighbour flags are computed first because the flood in
            // SetColor_CheckEingeschlossene_SetFlagFreierNachbar only starts from own squares
            // whose flag is set.
            FillerManager.CheckFlagFreierNachbarVorhanden(Constants.ePlayer.Player1);

            // Floods Player1 into touching free squares of its flag colour; if no neighbour has
            // that colour, IsColorForPlayerAllowed refuses and the call changes nothing.
            FillerManager.SetColor_CheckEingeschlossene_SetFlagFreierNachbar(Constants.ePlayer.Player1, color1);

            // The turn is handed to Player2 by hand; colorPlayer2 takes colorPlayer1, which is
            // still None, so Player2's flag colour is not rejected as already taken.
            GameState.NextPlayer = Constants.ePlayer.Player2;
            GameState.colorPlayer2 = GameState.colorPlayer1;

            FillerManager.CheckFlagFreierNachbarVorhanden(Constants.ePlayer.Player2);
            FillerManager.SetColor_CheckEingeschlossene_SetFlagFreierNachbar(Constants.ePlayer.Player2, color2);

            // Sets the real starting state: Player1 to move, and each player's stored colour is
            // its flag colour.
            GameState.Reset(color1, color2);
        }
    }

    /// <summary>
    /// A refused colour returns before anything changes. testMode only changes the board: no score,
    /// turn change, game-over check, AI reply or particle colour.
    /// </summary>
    public void DoPlayerMove(Constants.ePlayer player, Constants.eColor color, bool testMode = false)
    {
        if (!FillerManager.SetColor_CheckEingeschlossene_SetFlagFreierNachbar(player, color))
        {
            return;
        }

        if (!testMode)
        {
            // Order matters: OnMove recounts the percentages that CheckGameOver reads, and
            // FlipNext stores the colour for the mover, who was NextPlayer because the allowed
            // check requires it.
            OnMove(player);

            GameState.FlipNext(color);
            CheckGameOver();

            if ((GameState.PlayState != Constants.ePlayState.GameOver) && (GameState.GameMode == Constants.eGameMode.OnePlayer)
                && (GameState.NextPlayer == Constants.ePlayer.Player2))
            {
                // The AI replies after 0.8 seconds, only while the game goes on and Player2 is to
                // move in one-player mode.
                StartCoroutine(GuiHelper.WaitTime(0.8f, () =>
                {
                    Player2_AI.DoPlay();
                }));
            }

            // Farbe Hintergrund Particels ändern
            if (_particleBackground != null)
            {
                _particleBackground.startColor = Utils.ConvertColor(color);
            }
        }
    }
    // </HexagonLogic>

    public void OnMove(Constants.ePlayer player)
    {
        UpdateScore();

        for (int i = 0; i < COUNT_Y; i++)
        {
            for (int j = 0; j < COUNT_X; j++)
            {
                SquareController square = arrSquare[i, j];
                if (square == null || square.player != player)
                    continue;

                // Each owned square flips 90 degrees about y and back; see RotateMe.
                StartCoroutine(RotateMe(square.transform, vecRotation * 90, 0.6f));
            }
        }

        SoundManager.OnClick();
    }

    // ------------------------------------------------------------------------
    // CheckGameOver
    // ------------------------------------------------------------------------
    void CheckGameOver()
    {
        // Over half of all board squares ends the game; exactly 50 percent does not. The state is
        // then sent, which GameNetHelper does only on a server.
        if (squarePlayer1Percent > 50 || squarePlayer2Percent > 50)
        {
            GameState.PlayState = Constants.ePlayState.GameOver;
            SoundManager.OnGameOver();

            GameNetHelper.SendGameDataToClient();
        }
    }

    // ------------------------------------------------------------------------
    // UpdateScore
    // ------------------------------------------------------------------------
    public void UpdateScore()
    {
        squarePlayer1 = squarePlayer2 = 0;
        for (int i = 0; i < COUNT_Y; i++)
        {
            for (int j = 0; j < COUNT_X; j++)
            {
                SquareController square = arrSquare[i, j];
                if (square == null)
                    continue;

                if (square.player == Constants.ePlayer.Player1)
                {
                    squarePlayer1++;
                }
                else if (square.player == Constants.ePlayer.Player2)
                {
                    squarePlayer2++;
                }
            }
        }
        // Dividing an int by a float gives fractional percentages, and with no squares the divisor
        // is float max, so both come out 0 rather than NaN. Example: 40 of 200 squares gives 40 /
        // 200 * 100 = 20.
        float dividor = squareTotal == 0 ? Single.MaxValue : squareTotal;
        squarePlayer1Percent = squarePlayer1 / dividor * 100;
        squarePlayer2Percent = squarePlayer2 / dividor * 100;
    }

    // ------------------------------------------------------------------------
    // ResetGame
    // ------------------------------------------------------------------------
    public void ResetGame()
    {
        // Every square object is destroyed before InitLevel allocates a fresh array and
        // instantiates new squares.
        if (arrSquare != null)
        {
            for (int i = 0; i < COUNT_Y; i++)
            {
                for (int j = 0; j < COUNT_X; j++)
                {
                    if (arrSquare[i, j] != null)
                    {
                        GameObject squareGameObject = arrSquare[i, j].gameObject;
                        if (squareGameObject!=null)
                        {
                            Destroy(squareGameObject);
                        }
                    }
                }
            }
        }
        InitLevel();        
    }

    // ------------------------------------------------------------------------
    // RotateMe
    // ------------------------------------------------------------------------
    IEnumerator RotateMe(Transform thisTransform, Vector3 byAngles, float inTime)
    {
        // Plain method that returns the two-pass animation iterator with firstTime set to true.
        return RotateMe(thisTransform, byAngles, inTime, true);
    }
    IEnumerator RotateMe(Transform thisTransform, Vector3 byAngles, float inTime, bool firstTime)
    {
        var fromAngle = thisTransform.rotation;
        var toAngle = Quaternion.Euler(thisTransform.eulerAngles + byAngles);
        // Each pass takes half of inTime: with 0.6 from OnMove, t grows by deltaTime / 0.3, so 0.3
        // seconds forward and 0.3 back.
        float time = inTime / 2;
        var t = 0f;
        while (t < 1)
        {
            thisTransform.rotation = Quaternion.Lerp(fromAngle, toAngle, t);
            yield return null;
            t += Time.deltaTime / time;
        }
        // t usually overshoots 1 in the last frame, so the end rotation is set exactly after the
        // loop.
        thisTransform.rotation = Quaternion.Lerp(fromAngle, toAngle, 1);
        // rotiert Feld zurück
        if (firstTime)
        {
            // The second pass turns back by the negated angle; when it ends, the square snaps to
            // initQuaternion, the 45-degree z tilt InitLevel used, so lerp rounding does not build
            // up over moves.
            StartCoroutine(RotateMe(thisTransform, byAngles * -1f, inTime, !firstTime));
        }
        else
        {
            thisTransform.rotation = initQuaternion;
        }
    }
}
