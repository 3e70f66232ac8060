/*
 * Static modal rules dialog with a "do not show again" checkbox, drawn with immediate-mode GUI.
 * Like the message box, it needs OnGUI on each GUI pass and Update each frame. Show does nothing
 * on screens under 576 pixels tall; otherwise it stores the callback, opens the dialog, and on
 * first use builds the styles and layout sizes. Closing by the button or the back key passes the
 * checkbox value to the callback.
 */
using System;
using UnityEngine;

public class RulesDialog
{
    public static bool IsActive = false;

    private static GameManager _gameManager;

    private static Rect _windowRect;

    private static GUIStyle _guiStyleRulesCapture;
    private static GUIStyle _guiStyleRulesText;
    private static GUIStyle _guiStyleCheckboxFalse;
    private static GUIStyle _guiStyleCheckboxTrue;
    private static GUIStyle _guiStyleCheckboxLabel;
    private static GUIStyle _guiStyleButtonClose;
    private static GUIStyle _guiStyleBackground;

    private static int _offset;
    private static int _areaOffset;
    private static bool _checkBoxValue;
    private static Action<bool> _callback;

    public static void Init(GameManager gameManager)
    {
        _gameManager = gameManager;
    }

    public static void Show(Action<bool> callback)
    {
        // On short screens the dialog never opens and the callback is never invoked, so the caller
        // hears nothing back.
        if (Screen.height < 576)
        {
            return;
        }

        _callback = callback;

        IsActive = true;

        // Styles and sizes are built once, so _offset, _areaOffset and _windowRect keep the screen
        // width from that first call.
        if (_guiStyleRulesText == null)
        {
            GUIStyleState guiStyleStateModeProfile = new GUIStyleState()
            {
                textColor = Color.white,
            };

            _guiStyleRulesCapture = new GUIStyle()
            {
                fontSize = 32,
                normal = guiStyleStateModeProfile,
                alignment = TextAnchor.MiddleCenter,
            };

            _guiStyleRulesText = new GUIStyle()
            {
                fontSize = 22,
                normal = guiStyleStateModeProfile,
                wordWrap = true
            };

            _guiStyleCheckboxLabel = new GUIStyle()
            {
                fontSize = 18,
                normal = guiStyleStateModeProfile,
            };

            _guiStyleCheckboxFalse = new GUIStyle()
            {
                normal = new GUIStyleState()
                {
                    background = TextureManager.Instance.CheckboxFalseTexture
                }
            };

            _guiStyleCheckboxTrue = new GUIStyle()
            {
                normal = new GUIStyleState()
                {
                    background = TextureManager.Instance.CheckboxTrueTexture
                }
            };

            GUIStyleState guiStyleStateClose = new GUIStyleState()
            {
                textColor = Color.white,
                background = TextureManager.Instance.ButtonRectTexture
            };

            GUIStyleState guiStyleStateCloseActive = new GUIStyleState()
            {
                textColor = new Color(0.8f, 0.85f, 0.8f),
                background = TextureManager.Instance.ButtonRectTexture
            };

            GUIStyleState guiStyleStateCloseHover = new GUIStyleState()
            {
                textColor = new Color(0.9f, 0.95f, 0.9f),
                background = TextureManager.Instance.ButtonRectTexture
            };

            _guiStyleButtonClose = new GUIStyle()
            {
                normal = guiStyleStateClose,
                hover = guiStyleStateCloseHover,
                active = guiStyleStateCloseActive,
                alignment = TextAnchor.MiddleCenter,
                fontSize = 24
            };

            GUIStyleState guiStyleStateBackground = new GUIStyleState()
            {
                textColor = Color.white,
                background = TextureManager.Instance.RulesDialogBackground
            };

            _guiStyleBackground = new GUIStyle()
            {
                normal = guiStyleStateBackground
            };

            // On a 1280 by 720 screen, _offset is 128 and _areaOffset is 49 after integer
            // division, giving a window at (128, 128) that is 1024 by 464.
            _offset = Screen.width / 10;
            _areaOffset = Screen.width / 26;

            _windowRect = new Rect(_offset, _offset, Screen.width - _offset * 2, Screen.height - _offset * 2);
        }
    }

    public static void OnGUI()
    {
        if (IsActive)
        {
           GUI.ModalWindow(0, _windowRect, DialogWindow, string.Empty, _guiStyleBackground);       
        }
    }

    public static void DialogWindow(int id)
    {
        // The area is inset by _areaOffset inside the window and reads Screen.width at draw time.
        // In the 1280 by 720 example it is 926 by 366.
        GUILayout.BeginArea(new Rect(_areaOffset, _areaOffset, Screen.width - (_offset + _areaOffset) * 2, Screen.height - (_offset + _areaOffset) * 2));

        GUILayout.Space(2);

        GUILayout.Label(Constants.RULES_CAPTURE, _guiStyleRulesCapture);

        GUILayout.Space(20);

        GUILayout.Label(Constants.RULES_TEXT, _guiStyleRulesText);

        GUILayout.BeginVertical();

        GUILayout.Space(30);

        GUILayout.BeginHorizontal();

        // Spacing scales with screen width: 1280 / 3.5 leaves about 366 pixels before the
        // checkbox.
        GUILayout.Space(Screen.width / 3.5f);

        // The toggle picks its style from its current value, because each checkbox style only has
        // a background texture for one state.
        _checkBoxValue = GUILayout.Toggle(_checkBoxValue, string.Empty, _checkBoxValue ? _guiStyleCheckboxTrue : _guiStyleCheckboxFalse, GUILayout.Width(28), GUILayout.Height(28));

        // The label is a button so that tapping the text also flips the checkbox.
        if (GUILayout.Button("   Do not show again", _guiStyleCheckboxLabel))
        {
            _checkBoxValue = !_checkBoxValue;
        }

        GUILayout.Space(Screen.width / 12);

        if (GUILayout.Button("Close", _guiStyleButtonClose, GUILayout.Width(128), GUILayout.Height(48)))
        {
            CloseDialog();
        }

        GUILayout.EndHorizontal();

        GUILayout.EndVertical();

        GUILayout.EndArea();
    }

    /// <summary>
    /// Returns true when the back key closed the dialog, so the caller can skip its own Escape
    /// handling.
    /// </summary>
    internal static bool Update()
    {
        bool backButtonProcessed = false;

        if (IsActive && Input.GetKeyDown(KeyCode.Escape))
        {
            backButtonProcessed = true;

            CloseDialog();
        }

        return backButtonProcessed;
    }

    /// <summary>
    /// _checkBoxValue is not reset here, so the last choice is shown again the next time the dialog
    /// opens.
    /// </summary>
    private static void CloseDialog()
    {
        IsActive = false;
        if (_callback != null)
        {
            _callback(_checkBoxValue);
        }        
    }
}
