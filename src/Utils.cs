/*
 * Maps a game color value to a Unity Color for drawing. Orange and purple use custom RGB values,
 * and any value outside the six handled cases falls back to white.
 */
using UnityEngine;

public class Utils
{
    public static Color ConvertColor(Constants.eColor color)
    {
        Color retColor = Color.white;

        switch (color)
        {
            case Constants.eColor.Blue: retColor = Color.blue; break;
            case Constants.eColor.Green: retColor = Color.green; break;
            case Constants.eColor.Orange: retColor = new Color(1.0f, 0.5686f, 0.0431f); break;
            case Constants.eColor.Purple: retColor = new Color(0.7551f, 0.1098f, 0.9333f); break;
            case Constants.eColor.Red: retColor = Color.red; break;
            case Constants.eColor.Yellow: retColor = Color.yellow; break;
        }

        return retColor;
    }
}
