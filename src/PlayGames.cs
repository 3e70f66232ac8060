/*
 * Wraps Google Play Games sign-in, quick-match room setup, the leaderboard and achievement
 * screens, and reliable broadcast of game messages. The single instance serves only as the
 * listener passed to the real-time API; all other members are static. Init activates the platform,
 * Authenticate signs in and runs its callback on success, and ConnectOrCreateRoom then requests a
 * one-opponent quick game. A successful room connection starts NetManager's server decision, and
 * every received message is forwarded to NetManager.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.Nearby;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class PlayGames : RealTimeMultiplayerListener
{
    static bool mAuthenticating = false;
    static string mLeaderboardId = "YOUR_LEADERBOARD_ID";

    private static PlayGames _instance;

    private PlayGames() { }
    public static PlayGames Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PlayGames();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Lets ConnectOrCreateRoom request a room only once per process; nothing shown sets it back to
    /// true.
    /// </summary>
    static bool _firstTime = true;

    //===============
    // Authentication
    //===============

    public static bool Authenticating
    {
        get { return mAuthenticating; }
    }

    public static bool Authenticated { get { return Social.Active.localUser.authenticated; } }

    public static void SignOut()
    {
        ((PlayGamesPlatform)Social.Active).SignOut();
    }
    
    /// <summary>
    /// Skipped when the user is already signed in or a sign-in is in progress, so repeated calls do
    /// not re-activate the platform.
    /// </summary>
    public static void Init()
    {
        if (Authenticated || mAuthenticating)
        {
            return;
        }

        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
    }

    /// <summary>
    /// Sign-in runs in two stages, the Social local-user step and then the PlayGamesPlatform step.
    /// The callback runs only when both succeed, and failures are only logged, so the caller gets
    /// no notice of them.
    /// </summary>
    public static void Authenticate(Action callback)
    {
        // The flag clears as soon as the first stage answers, before the second stage has
        // finished.
        mAuthenticating = true;
        Social.localUser.Authenticate((bool success) =>
        {
            mAuthenticating = false;
            if (success)
            {
                PlayGamesPlatform.Instance.Authenticate((bool isSuccess) => {
                    if (isSuccess)
                    {
                        callback();
                    }
                    else
                    {
                        Debug.Log("-------------------------- Failed to sign in with Google Play Games (PlayGamesPlatform).");
                    }
                });
            }
            else
            {
                Debug.Log("-------------------------- Failed to sign in with Google Play Games.");
            }
        });
    }

    public static void ConnectOrCreateRoom()
    {
        // Needs a signed-in user and an available real-time client. Otherwise the call does
        // nothing and _firstTime stays true, so a later call can try again.
        if (_firstTime && Authenticated && PlayGamesPlatform.Instance.RealTime != null)
        {
            // Minimum and maximum opponents are both 1, so each room holds exactly two players.
            uint minOpponents = 1;
            uint maxOpponents = 1;
            uint variation = 0;
        
            PlayGamesPlatform.Instance.RealTime.CreateQuickGame(minOpponents, maxOpponents, variation, Instance);

            _firstTime = false;
        }
    }

    public void OnRoomSetupProgress(float percent)
    {
        Debug.Log("-------------------------- OnRoomSetupProgress: " + percent);
    }

    /// <summary>
    /// Only a successful connection hands control to NetManager; a failure is just logged.
    /// </summary>
    public void OnRoomConnected(bool success)
    {
        Debug.Log("-------------------------- OnRoomConnected: " + success);

        if (success)
        {
            NetManager.StartServerDecision();
        }
    }

    public void OnLeftRoom()
    {
        Debug.Log("-------------------------- OnLeftRoom");
    }

    public void OnPeersConnected(string[] participantIds)
    {
        Debug.Log("-------------------------- OnPeersConnected: " + participantIds);
    }

    public void OnPeersDisconnected(string[] participantIds)
    {
        Debug.Log("-------------------------- OnPeersDisconnected: " + participantIds);
    }

    public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
    {
        NetManager.OnMessageReceived(isReliable, senderId, data);
    }

    internal static void ExitRoom()
    {
        if (Authenticated && PlayGamesPlatform.Instance.RealTime != null)
        {
            PlayGamesPlatform.Instance.RealTime.LeaveRoom();
        }
    }

    //============
    // Leaderboards
    //============

    public static void ShowLeaderboardUI()
    {
        if (Authenticated)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI(mLeaderboardId);
        }
    }


    //============
    // Achievments
    //============

    public static void ShowAchievementsUI()
    {
        if (Authenticated)
        {
            Social.ShowAchievementsUI();
        }
    }

    /// <summary>
    /// Sends reliably to every participant. It checks neither sign-in nor the real-time client, so
    /// it assumes a room is already connected.
    /// </summary>
    public static void SendMessage(byte[] data)
    {
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, data);
    }
}
