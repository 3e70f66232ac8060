// Stand-in for Google Play Games: sign-in always succeeds, and the real-time room (RealTimeClient)
// joins two copies of the game on this machine over loopback TCP. Leaderboards and achievements
// only say on the screen output what the service would show.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform _instance;
        readonly LocalUser _localUser = new LocalUser();
        readonly RealTimeClient _realTime = new RealTimeClient();

        public static bool DebugLogEnabled;

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlayGamesPlatform();
                }
                return _instance;
            }
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return _localUser; }
        }

        public RealTimeClient RealTime
        {
            get { return _realTime; }
        }

        public void Authenticate(Action<bool> callback)
        {
            _localUser.Authenticate(callback);
        }

        public void SignOut()
        {
            _localUser.authenticated = false;
            Engine.Say("Play Games: signed out.");
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Engine.Say("Play Games would show the leaderboard " + leaderboardId + ".");
        }

        public void ShowAchievementsUI()
        {
            Engine.Say("Play Games would show the achievements.");
        }
    }
}
