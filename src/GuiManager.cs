/*
 * Draws the in-game HUD with Unity's immediate-mode GUI: the two score percentages, the pause or
 * new-game button, each player's colour buttons and the game-over banner. Init must run first,
 * because it builds the colour and texture lists and every GUIStyle that OnGUI reads. OnGUI runs
 * on every GUI pass with the GameManager. A colour button press goes to GameManager.DoPlayerMove
 * and, in online games, is also passed on through GameNetHelper. Update only watches Escape, and
 * it opens the same PauseDialog as the pause button; while that dialog's IsActive flag is set, the
 * pause button is hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------------
//------------------------------------------------------------------------------------
public class GuiManager {
    private static GameManager   _gameManager;

    /// <summary>
    /// Parallel to _listTexture: entry i of each list belongs to the same colour button, so both
    /// lists must keep the same order and length.
    /// </summary>
    private static List<Constants.eColor> _listColor           = null;
    private static List<Texture>          _listTexture         = null;

    private static GUIStyle _guiStyleButtonPause               = null;
    private static GUIStyle _guiStyleButtonNewGame             = null;
    private static GUIStyle _guiStyleLeft                      = null;
    private static GUIStyle _guiStyleMiddle                    = null;
    private static GUIStyle _guiStyleRight                     = null;
    private static GUIStyle _guiStyleDebug                     = null;
    private static GUIStyle _guiStyleGameOver = null;
    private static GuiHelper _flashHelperPause = new GuiHelper();

    public static string    DebugString                        = String.Empty;

    //------------------------------------------------------------------------------------
    public static void Init(GameManager gameManager) {
        _gameManager                       = gameManager;

        _listColor                         = new List<Constants.eColor> { Constants.eColor.Red, Constants.eColor.Green, Constants.eColor.Blue, Constants.eColor.Purple, Constants.eColor.Yellow, Constants.eColor.Orange };
        _listTexture                       = new List<Texture>          { gameManager.textureRed, gameManager.textureGreen, gameManager.textureBlue, gameManager.texturePurple, gameManager.textureYellow, gameManager.textureOrange };

        Texture2D texturePause             = gameManager.texturePause as Texture2D;
        // The pause texture is cloned with Instantiate, and the clone is the background of both
        // pause button states.
        Texture2D textureClone             = UnityEngine.Object.Instantiate(texturePause) as Texture2D;

        Texture2D textureNewGame           = gameManager.textureNewGame as Texture2D;

        GUIStyleState styleNormalPause     = new GUIStyleState { textColor = Color.black, background = textureClone };
        GUIStyleState styleHoverPause      = new GUIStyleState { textColor = Color.green, background = textureClone };
        GUIStyleState styleNormalNewGame   = new GUIStyleState { textColor = Color.black, background = textureNewGame };
        GUIStyleState styleHoverNewGame    = new GUIStyleState { textColor = Color.green, background = textureNewGame };
        GUIStyleState styleText            = new GUIStyleState { textColor = Color.white };

        Font font                          = new Font("MainFont");
        font = gameManager.fontMain;

        int fontSize                       = 32;
        // The font size follows the screen height with integer division, e.g. 1080 / 14 = 77.
        fontSize                           = Screen.height / 14;

        // The two button styles define only active and hover states and have no normal state.
        _guiStyleButtonPause               = new GUIStyle { active = styleNormalPause, hover = styleHoverPause, fontSize = fontSize, alignment = TextAnchor.MiddleRight, font = font };
        _guiStyleButtonNewGame             = new GUIStyle { active = styleNormalNewGame, hover = styleHoverNewGame, fontSize = fontSize, alignment = TextAnchor.MiddleRight, font = font };
        _guiStyleLeft                      = new GUIStyle { normal = styleText, fontSize = fontSize, alignment = TextAnchor.MiddleRight, font = font };
        _guiStyleMiddle                    = new GUIStyle { normal = styleText, fontSize = fontSize, alignment = TextAnchor.MiddleCenter, font = font };
        _guiStyleRight                     = new GUIStyle { normal = styleText, fontSize = fontSize, alignment = TextAnchor.MiddleLeft, font = font };
        // The debug text keeps a fixed size of 12 at every screen size.
        _guiStyleDebug                     = new GUIStyle { normal = styleText, fontSize = 12, alignment = TextAnchor.MiddleLeft, font = font };

        _guiStyleGameOver = new GUIStyle { normal = styleText, fontSize = 50, alignment = TextAnchor.MiddleCenter, font = font, fontStyle = FontStyle.Bold };
    }

    //------------------------------------------------------------------------------------
    internal static void Update() {
        // Escape opens the pause dialog only while no MessageBoxEx is showing.
        if (MessageBoxEx.IsActive == false) {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                PauseDialog.Show();
            }
        }
    }

    //------------------------------------------------------------------------------------
    public static void OnGUI(GameManager gameManager) {
        // Layout example for 1920x1080: buttonsize 108, button width 151 (108 × 1.4 truncated),
        // spaceSize 64, startRight 1920 - 64 - 151 = 1705.
        int buttonsize                     = Screen.height / 10;
        int buttonsizeWithoutSpace         = (int)(buttonsize * 1.4f);
        int spaceSize                      = Screen.width / 30;
        int startRight                     = Screen.width - spaceSize - buttonsizeWithoutSpace;
        int startBottom                    = Screen.height - buttonsize - spaceSize;
        // The integer division runs first and the scaling second: 1080 / 10 = 108, and 108 × 8.7 =
        // 939.6 truncates to 939. This puts the bottom row at about 87 % of the height.
        startBottom                        = (int)(Screen.height / 10 * 8.7);

        // The three labels have zero width and sit at the centre and ±20 px from it. Right, centre
        // and left alignment put Player 1's percentage just left of the dash and Player 2's just
        // right of it. f1 gives one decimal, e.g. 53.14 becomes "53.1%".
        GUI.Label(new Rect(Screen.width / 2 - 20, startBottom, 0, 40), String.Format("{0:f1}%", gameManager.squarePlayer1Percent), _guiStyleLeft);
        GUI.Label(new Rect(Screen.width / 2     , startBottom, 0, 40), "-", _guiStyleMiddle);
        GUI.Label(new Rect(Screen.width / 2 + 20, startBottom, 0, 40), String.Format("{0:f1}%", gameManager.squarePlayer2Percent), _guiStyleRight);

        // The top-left button is not drawn while the pause dialog is open, so it can't be pressed
        // again from behind the dialog.
        if (PauseDialog.IsActive == false) {
            int btnSize                    = Screen.height / 8;
            int buttonLeft                 = Screen.height / 40;
            // The square button is h/8 in size with an h/40 margin. After game over it shows the
            // new-game texture, and a press shows an interstitial ad and resets the game instead
            // of pausing.
            var guiStyle                   = GameState.PlayState == Constants.ePlayState.GameOver ? _guiStyleButtonNewGame : _guiStyleButtonPause;
            var texture                    = GameState.PlayState == Constants.ePlayState.GameOver ? gameManager.textureNewGame : gameManager.texturePause;

            _flashHelperPause.Flash(() =>
                                    {
                                        return GUI.Button(new Rect(buttonLeft, buttonLeft, btnSize, btnSize), texture, guiStyle);
                                    },
                                    () =>
                                    {
                                        if (GameState.PlayState != Constants.ePlayState.GameOver) {
                                            PauseDialog.Show();
                                        }
                                        else {
                                            AdsManager.ShowInterstitial();
                                            gameManager.ResetGame();
                                        }
                                    });
        }

        // Player 1's buttons are drawn in local modes or on the online server, so an online device
        // only offers the colours of the player it controls.
        if ((GameState.GameMode != Constants.eGameMode.Online) || (NetManager.IsServer == true)) {
            // index counts only the buttons actually drawn, so the allowed colours pack from the
            // left edge with no gaps. In the example layout the first sits at x = 64 and the
            // second at 215.
            int index                      = 0;
            var player = Constants.ePlayer.Player1;
            for (int i = 0; i < _listColor.Count; i++) {
                var color              = _listColor[i];

                if (IsButton(gameManager, player, color)) {
                    if (GUI.Button(new Rect(spaceSize + buttonsizeWithoutSpace * index, startBottom, buttonsizeWithoutSpace, buttonsize), _listTexture[i])) {
                        gameManager.DoPlayerMove(player, color);
                        // After the host moves, its full game data goes to the client so both
                        // boards stay in step.
                        if ((GameState.GameMode == Constants.eGameMode.Online) && (NetManager.IsServer == true)) {
                            GameNetHelper.SendGameDataToClient();
                        }
                    }

                    index++;
                }
            }
        }

        // Player 2's colours are drawn in local play, or on the online client; in OnePlayer,
        // Player2_AI moves instead.
        if ((GameState.GameMode != Constants.eGameMode.Online) || (NetManager.IsServer == false)) {
            if (GameState.GameMode != Constants.eGameMode.OnePlayer) {
                // Mirror of Player 1's row: these buttons run leftwards from startRight, with the
                // first at 1705 and the next at 1554 in the example layout.
                int index                  = 0;
                for (int i = 0; i < _listColor.Count; i++) {
                    var color              = _listColor[i];

                    var player = Constants.ePlayer.Player2;
                    if (IsButton(gameManager, player, color)) {
                        if (GUI.Button(new Rect(startRight - buttonsizeWithoutSpace * index, startBottom, buttonsizeWithoutSpace, buttonsize), _listTexture[i])) {
                            gameManager.DoPlayerMove(player, color);
                            // The online client applies the move locally and sends only the chosen
                            // colour to the server.
                            if ((GameState.GameMode == Constants.eGameMode.Online) && (NetManager.IsServer == false)) {
                                GameNetHelper.SendClientDataToServer(color);
                            }
                        }

                        index++;
                    }
                }
            }
        }

        if (GameState.PlayState == Constants.ePlayState.GameOver) {
            // Each line is drawn twice: first in black, shifted 2 px right and down as a shadow,
            // then in white at the true position on top.
            int offset                     = 2;
            string text                    = "GAME OVER";
            // Player 1 wins only with strictly more squares; an equal count shows "Player 2".
            string text2                   = "Winner: " + (gameManager.squarePlayer1 > gameManager.squarePlayer2 ? "Player 1" : "Player 2");
            GUI.color                      = Color.black;
            GUI.Label(new Rect(Screen.width / 2 - 200 + offset, Screen.height / 2 - 30 + offset, 400f, 20f), text, _guiStyleGameOver);
            GUI.Label(new Rect(Screen.width / 2 - 200 + offset, Screen.height / 2 + 30 + offset, 400f, 20f), text2, _guiStyleGameOver);
            GUI.color                      = Color.white;
            GUI.Label(new Rect(Screen.width / 2 - 200, Screen.height / 2 - 30, 400f, 20f), text, _guiStyleGameOver);
            GUI.Label(new Rect(Screen.width / 2 - 200, Screen.height / 2 + 30, 400f, 20f), text2, _guiStyleGameOver);
        }
    }

    //------------------------------------------------------------------------------------
    private static bool IsButton(GameManager gameManager, Constants.ePlayer player, Constants.eColor color) {
        // A colour button is shown only when it is this player's turn, the game is still running
        // and FillerManager allows the colour for the next player, who by the first test is this
        // player.
        bool                           result = true;
        if ((GameState.NextPlayer != player) || (GameState.PlayState == Constants.ePlayState.GameOver) || (FillerManager.IsColorForPlayerAllowed(GameState.NextPlayer, color) == false)) {
            result = false;
        }
        return result;
    }

}
