/*
 * Difficulty menu. Escape goes back to the main menu scene. Each difficulty handler shows an
 * interstitial ad, stores its difficulty in the shared GameState, then loads the game scene.
 */
using UnityEngine;

public class MenuDifficulty : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel("MenuScene");
        }
	}

    /// <summary>
    /// The three handlers differ only in the difficulty they store. Each one calls the ad before
    /// setting state and loading the scene.
    /// </summary>
    public void Easy()
    {
        AdsManager.ShowInterstitial();
        GameState.Difficulty = Constants.eDifficulty.Easy;
        Application.LoadLevel("MainScene");
    }

    public void Middle()
    {
        AdsManager.ShowInterstitial();
        GameState.Difficulty = Constants.eDifficulty.Middle;
        Application.LoadLevel("MainScene");
    }

    public void Hard()
    {
        AdsManager.ShowInterstitial();
        GameState.Difficulty = Constants.eDifficulty.Hard;
        Application.LoadLevel("MainScene");
    }
}
