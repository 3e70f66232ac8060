/*
 * Main menu behaviour. On start it initialises ads and registers the NetManager callbacks the
 * online flow relies on. The button handlers set the game mode before moving on. Online mode loads
 * no scene itself: it signs in, then joins or creates a room, and the game scene is later loaded
 * by the start callback registered here once the network layer invokes it.
 */
using UnityEngine;

public class MenuMain : MonoBehaviour
{
	// ===========================================================
	// Methods for/from SuperClass/Interfaces
	// ===========================================================
    // Use this for initialization
    void Start()
    {
        AdsManager.Init();

        NetManager.OnStartGameAction = () =>
        {
            Debug.Log("................................ START -- ");

            Application.LoadLevel("MainScene");
        };

        // The state, fields and client-data callbacks only hand the received bytes on to
        // GameNetHelper.
        NetManager.OnGameStateAction = (byte[] data) =>
        {
            GameNetHelper.GetGameStateFromServer(data); 
        };

        NetManager.OnGameFieldsAction = (byte[] data) =>
        {
            GameNetHelper.GetGameFieldsFromServer(data);
        };

        NetManager.OnClientDataAction = (byte[] data) =>
        {
            GameNetHelper.GetClientData(data);
        };
    }

    void Update()
    {
        // From this menu Escape quits the application, while the other menus use it to go back.
        if (Input.GetKeyDown(KeyCode.Escape)) 
        {
            Application.Quit();
        }
    }

	// ===========================================================
	// Methods
	// ===========================================================
    public void OnePlayer()
    {
        // One-player goes through the difficulty menu first, while two-player goes straight to the
        // game scene.
        GameState.GameMode = Constants.eGameMode.OnePlayer;
        Application.LoadLevel("DifficultyScene");
    }

    public void TwoPlayer()
    {
        GameState.GameMode = Constants.eGameMode.TwoPlayer;
        Application.LoadLevel("MainScene");
    }

    public void Online()
    {
        GameState.GameMode = Constants.eGameMode.Online;

        PlayGames.Authenticate(() =>
        {
            PlayGames.ConnectOrCreateRoom();
        });      
    }

    public void Exit()
    {
        Application.Quit();
    }
}
