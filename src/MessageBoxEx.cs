/*
 * A static yes/no modal dialog drawn with immediate-mode GUI. Init must supply the GameManager
 * before the first Show, because the first Show builds the shared styles from its font and then
 * caches them. Show records the text and callback and sizes a centred window. A host must call
 * OnGUI on each GUI pass to draw the dialog, and Update each frame so the back key can answer it.
 * Only one dialog exists at a time, so a second Show replaces the text and callback.
 */
using System;
using UnityEngine;

public class MessageBoxEx
{
    public enum eDialogResult{ Yes, No};

    /// <summary>
    /// True from Show until a button or the back key closes the dialog; while it is false, OnGUI
    /// draws nothing.
    /// </summary>
    public static bool IsActive;

    private static eDialogResult _dialogResult;
    private static Action _onYes;
    private static string _text;

    private static GUIStyle _guiStyle;
    private static GUIStyle _guiStyleBackground;
    private static GUIStyle _guiStyleButton;

    private static GameManager _gameManager;

    private static Vector2 _textRect;

    private static Rect _windowRect;

    private static int _buttonWidth = 30;
    private static int _spaceBetweenButtons = 20;

    /// <summary>
    /// When true, the back key counts as Yes and runs the callback; otherwise it closes the dialog
    /// as No.
    /// </summary>
    public static bool YesOnBackButton;

    public static void Init(GameManager gameManager)
    {
        _gameManager = gameManager;
    }

    public static void Show(string text, Action onYes)
    {
        Show(text, false, onYes);
    }

    /// <summary>
    /// Each call resets the result to No and overwrites YesOnBackButton, so back-key behaviour from
    /// an earlier dialog does not carry over.
    /// </summary>
    public static void Show(string text, bool yesOnBackButton, Action onYes)
    {
        YesOnBackButton = yesOnBackButton;

        _dialogResult = eDialogResult.No;
        IsActive = true;

        _onYes = onYes;

        _text = text;
     
        // Styles are built once and reused. They read TextureManager.Instance and the GameManager
        // font, so both must be ready by the first Show.
        if (_guiStyle == null)
        {
            GUIStyleState guiStyleState = new GUIStyleState()
            {
                textColor = Color.white,
            };

            GUIStyleState guiStyleStateBackground = new GUIStyleState()
            {
                textColor = Color.black,
            };

            GUIStyleState guiStyleStateYesNo = new GUIStyleState()
            {
                textColor = Color.white,
                background = TextureManager.Instance.ButtonTexturePause
            };

            GUIStyleState guiStyleStateYesNoActive = new GUIStyleState()
            {
                textColor = new Color(0.8f, 0.85f, 0.8f),
                background = TextureManager.Instance.ButtonTexturePause
            };

            GUIStyleState guiStyleStateYesNoHover = new GUIStyleState()
            {
                textColor = new Color(0.9f, 0.95f, 0.9f),
                background = TextureManager.Instance.ButtonTexturePause

            };
            int fontSize = 26;
            Font font = _gameManager.fontMain;

            _guiStyle = new GUIStyle()
            {
                normal = guiStyleState,
                fontSize = fontSize,
                alignment = TextAnchor.MiddleCenter,
                font = font
            };

            _guiStyleBackground = new GUIStyle()
            {
                normal = guiStyleStateBackground,
                fontSize = fontSize,
                alignment = TextAnchor.MiddleCenter,
                font = font
            };

            _guiStyleButton = new GUIStyle() 
            { 
                normal = guiStyleStateYesNo, 
                hover = guiStyleStateYesNoHover, 
                active = guiStyleStateYesNoActive, 
                fontSize = fontSize,
                alignment = TextAnchor.MiddleCenter,
                font = font
            };                   
        }

        // The window is the text's measured size plus fixed padding. For text measuring 300 by 40
        // the window is 440 by 140, and it is centred by subtracting half of each size from the
        // screen midpoint.
        int hor = 140;
        int ver = 100;

        _textRect = _guiStyle.CalcSize(new GUIContent(_text));
        _textRect.x += hor;
        _textRect.y += ver;

        _windowRect = new Rect((Screen.width / 2) - (_textRect.x / 2), (Screen.height / 2) - (_textRect.y / 2), _textRect.x, _textRect.y);
    }

    public static void OnGUI()
    {
        if (IsActive)
        {
            GUI.ModalWindow(0, _windowRect, DialogWindow, string.Empty);
        }
    }

    public static void DialogWindow(int id)
    {
        GUILayout.BeginVertical();

        GUILayout.Label(_text, _guiStyle);

        GUILayout.Space(20);

        GUILayout.BeginHorizontal();

        GUILayout.FlexibleSpace();

        // The dialog is closed before the callback runs, so a callback that calls Show again
        // leaves the new dialog open.
        if (GUILayout.Button("Yes", _guiStyleButton, GUILayout.Width(128), GUILayout.Height(32)))
        {
            CloseDialog(eDialogResult.Yes);
            if (_onYes != null)
            {
                _onYes();
            }
        }

        // Only the gap between the two buttons comes from a field; the button sizes are fixed at
        // 128 by 32.
        GUILayout.Space(_spaceBetweenButtons);

        if (GUILayout.Button("No", _guiStyleButton, GUILayout.Width(128), GUILayout.Height(32)))
        {
            CloseDialog(eDialogResult.No);
        }

        GUILayout.FlexibleSpace();

        GUILayout.EndHorizontal();

        GUILayout.EndVertical();
    }

    /// <summary>
    /// Returns true when it consumed the back key this frame, so the caller can skip its own Escape
    /// handling. It returns false whenever the dialog is inactive.
    /// </summary>
    internal static bool Update()
    {
        bool backButtonProcessed = false;

        if (IsActive && Input.GetKeyDown(KeyCode.Escape))
        {
            backButtonProcessed = true;

            if (!YesOnBackButton)
            {
                CloseDialog(eDialogResult.No);
            }
            else
            {
                CloseDialog(eDialogResult.Yes);
                if (_onYes != null)
                {
                    _onYes();
                }
            }
        }

        return backButtonProcessed;
    }

    private static void CloseDialog(eDialogResult dialogResult)
    {
        IsActive = false;
        _dialogResult = dialogResult;
    }
}
