/*
 * Board square behaviour that shows one of six sprites matching its color field. It refreshes the
 * renderer only on frames where color has changed since the last refresh.
 */
using UnityEngine;

public class SquareController : MonoBehaviour
{
    public Sprite spriteRed;
    public Sprite spriteGreen;
    public Sprite spriteBlue;
    public Sprite spriteYellow;
    public Sprite spritePurple;
    public Sprite spriteOrange;

    public Constants.eColor color;
    /// <summary>
    /// colorOld starts at the enum's zero value, so a color equal to that value causes no sprite
    /// update until color changes.
    /// </summary>
    private Constants.eColor colorOld;

    public Constants.ePlayer player;

    public int X;
    public int Y;

    public bool isFreierNachbarVorhanden;

    private SpriteRenderer myRenderer;

	// Use this for initialization
	void Start ()
    {
        myRenderer = gameObject.GetComponent<SpriteRenderer>();
	}	

	// Update is called once per frame
	void Update ()
    {
        // Other code only writes color; this comparison turns each write into a single sprite
        // swap.
        if (color != colorOld)
        {
            switch (color)
            {
                case Constants.eColor.Red: myRenderer.sprite = spriteRed; break;
                case Constants.eColor.Green: myRenderer.sprite = spriteGreen; break;
                case Constants.eColor.Blue: myRenderer.sprite = spriteBlue; break;
                case Constants.eColor.Yellow: myRenderer.sprite = spriteYellow; break;
                case Constants.eColor.Purple: myRenderer.sprite = spritePurple; break;
                case Constants.eColor.Orange: myRenderer.sprite = spriteOrange; break;
            } 

            colorOld = color;
        }
	}
}
