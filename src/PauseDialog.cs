/*
 * Shows a full-screen modal pause menu, drawn with Unity's GUI on every pass while IsActive is
 * set. Show sets that flag and, on its first call, builds the button styles from TextureManager
 * textures. OnGUI then opens the modal window, and DialogWindow lays out a left-hand column of
 * buttons to resume, restart, leave for the menu and toggle sound and music. Init must supply the
 * GameManager before restart is used, and Update handles Escape while the dialog is open.
 */
using System;
using UnityEngine;

public class PauseDialog {
    public static bool IsActive;
    private static GameManager _gameManager = null;
    private static Rect _windowRect;

    private static GUIStyle _guiStyleButtonPlay = null;
    private static GUIStyle _guiStyleButtonReload = null;
    private static GUIStyle _guiStyleButtonMenu = null;
    private static GUIStyle _guiStyleBackground = null;

    private static GUIStyle _guiStyleSoundOn = null;
    private static GUIStyle _guiStyleSoundOff = null;
    private static GUIStyle _guiStyleMusicOn = null;
    private static GUIStyle _guiStyleMusicOff = null;

    private static GuiHelper _flashHelperPlay = new GuiHelper();
    private static GuiHelper _flashHelperReload = new GuiHelper();
    private static GuiHelper _flashHelperMenu = new GuiHelper();
    private static GuiHelper _flashHelperSound = new GuiHelper();
    private static GuiHelper _flashHelperMusic = new GuiHelper();

    public static void Init(GameManager gameManager) {
        _gameManager = gameManager;
    }

    public static void Show() {
        IsActive = true;
        // The styles are built once, and the reload style serves as the marker for all of them.
        // The window rectangle also takes the screen size from this first call only.
        if (_guiStyleButtonReload == null) {
            _guiStyleButtonPlay         = CreateGuiStyle(TextureManager.Instance.ButtonTexturePlay);
            _guiStyleButtonReload       = CreateGuiStyle(TextureManager.Instance.ButtonTextureReload);
            _guiStyleButtonMenu         = CreateGuiStyle(TextureManager.Instance.ButtonTextureMenu);
            _guiStyleSoundOn            = CreateGuiStyle(TextureManager.Instance.SoundOn);
            _guiStyleSoundOff           = CreateGuiStyle(TextureManager.Instance.SoundOff);
            _guiStyleMusicOn            = CreateGuiStyle(TextureManager.Instance.MusicOn);
            _guiStyleMusicOff           = CreateGuiStyle(TextureManager.Instance.MusicOff);

            GUIStyleState styleText     = new GUIStyleState { textColor = Color.white, background = TextureManager.Instance.PauseDialogBackground };
            _guiStyleBackground         = new GUIStyle { normal = styleText};
            _windowRect                 = new Rect(0, 0, Screen.width, Screen.height);
        }
    }

    /// <summary>
    /// Uses the same texture as the background in the normal, hover and pressed states, with the
    /// text colour dimming slightly from normal to hover to pressed.
    /// </summary>
    private static GUIStyle CreateGuiStyle(Texture2D texture) {
        GUIStyleState style1              = new GUIStyleState { textColor = Color.white, background = texture };
        GUIStyleState style2              = new GUIStyleState { textColor = new Color(0.9f, 0.95f, 0.9f), background = texture };
        GUIStyleState style3              = new GUIStyleState { textColor = new Color(0.8f, 0.85f, 0.8f), background = texture };

        return new GUIStyle { normal = style1, hover = style2, active = style3 };
    }

    public static void OnGUI() {
        if (IsActive == true) {
            // ModalWindow keeps other GUI controls from taking input while the dialog is open; the
            // window has id 0 and no title.
            GUI.ModalWindow(0, _windowRect, DialogWindow, string.Empty, _guiStyleBackground);
        }
    }

    public static void DialogWindow(int id) {
        // Buttons are square at an eighth of the screen height, and gaps are a fortieth, e.g. 135
        // and 27 px at 1080.
        int buttonSize = Screen.height / 8;
        int space = Screen.height / 40;

        GUILayout.BeginHorizontal();
        GUILayout.Space(space);

        GUILayout.BeginVertical();
        GUILayout.Space(space);

        // Each button goes through its own GuiHelper, which receives the draw call (returning
        // whether the button was clicked) and the action to run.
        _flashHelperPlay.Flash(() =>
                               {
                                    return GUILayout.Button(String.Empty, _guiStyleButtonPlay, GUILayout.Width(buttonSize), GUILayout.Height(buttonSize));
                               },
                               () =>
                               {
                                   CloseDialog();
                               });

        GUILayout.Space(space * 2);

        _flashHelperReload.Flash(() =>
                                 {
                                     return GUILayout.Button(String.Empty, _guiStyleButtonReload, GUILayout.Width(buttonSize), GUILayout.Height(buttonSize));
                                 },
                                 () => {
                                     // Restart closes the dialog and calls GameManager.ResetGame,
                                     // which relies on Init having stored the manager.
                                     CloseDialog();

                                     _gameManager.ResetGame();
                                 });

        GUILayout.Space(space);

        _flashHelperMenu.Flash(() =>
                               {
                                   return GUILayout.Button(String.Empty, _guiStyleButtonMenu, GUILayout.Width(buttonSize), GUILayout.Height(buttonSize));
                               },
                               () =>
                               {
                                   // Leaving for the menu closes the dialog, leaves any online
                                   // room through GameNetHelper and loads the MenuScene scene.
                                   CloseDialog();
                                   GameNetHelper.ExitRoom();

                                   Application.LoadLevel("MenuScene");
                               });
        
        GUILayout.Space(space * 6);

        _flashHelperSound.Flash(() =>
                                {
                                    // The style is chosen on every pass from the current setting,
                                    // so the icon flips as soon as the setting is toggled.
                                    return GUILayout.Button(String.Empty, DBSound.PlaySound ? _guiStyleSoundOn : _guiStyleSoundOff, GUILayout.Width(buttonSize), GUILayout.Height(buttonSize));
                                },
                                () =>
                                {
                                    DBSound.SetPlaySound(!DBSound.PlaySound);
                                });

        GUILayout.Space(space);

        _flashHelperMusic.Flash(() =>
                                {
                                    return GUILayout.Button(String.Empty, DBMusic.PlayMusic ? _guiStyleMusicOn : _guiStyleMusicOff, GUILayout.Width(buttonSize), GUILayout.Height(buttonSize));
                                },
                                () =>
                                {
                                    // Flips the stored setting, then starts or stops the
                                    // background music to match it at once.
                                    DBMusic.SetPlayMusic(!DBMusic.PlayMusic);

                                    if (DBMusic.PlayMusic == true) {
                                        SoundManager.PlayBackgroundMusic();
                                    }
                                    else {
                                        SoundManager.StopBackgroundMusic();
                                    }
                                });

        // Pushes the buttons to the top of the column.
        GUILayout.FlexibleSpace();

        GUILayout.EndVertical();

        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Escape while the dialog is open goes straight to the menu, as the menu button does. The
    /// method returns true only in that case, and false when the dialog is closed or Escape was not
    /// pressed.
    /// </summary>
    internal static bool Update() {
        bool                           result = false;
        if (IsActive == true) {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                result             = true;
                CloseDialog();
                GameNetHelper.ExitRoom();
                Application.LoadLevel("MenuScene");
            }
        }
        return result;
    }

    private static void CloseDialog() {
        IsActive = false;
    }
}
