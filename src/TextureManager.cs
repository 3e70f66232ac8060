/*
 * Holds the GUI textures assigned in the inspector and exposes them through a static Instance.
 * Init must receive a component on the same GameObject before the first Instance read, because
 * Instance finds the TextureManager through that component and caches it.
 */
using UnityEngine;

public class TextureManager : MonoBehaviour
{
    private static Component _component;

    public static TextureManager _instance;
    public Texture2D ButtonTexturePause;
    public Texture2D ButtonTexturePlay;
    public Texture2D ButtonTextureReload;
    public Texture2D ButtonTextureMenu;
    public Texture2D PauseDialogBackground;
    public Texture2D ButtonRectTexture;
    public Texture2D RulesDialogBackground;
    public Texture2D CheckboxFalseTexture;
    public Texture2D CheckboxTrueTexture;
    public Texture2D SoundOn;
    public Texture2D SoundOff;
    public Texture2D MusicOn;
    public Texture2D MusicOff;

    private TextureManager() { }

    public static TextureManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // If that object has no TextureManager, Instance stays null and is looked up again
                // on the next read.
                _instance = _component.GetComponent<TextureManager>();
            }

            return _instance;
        }
    }

    public static void Init(Component component)
    {
        _component = component;
    }
}
