// Stand-in for the Unity engine's social API. The engine's default platform signs its local user in
// at once; a plug-in (here the Play Games stand-in) makes itself the active platform.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active = new LocalPlatform();

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ShowAchievementsUI();
    }

    public class LocalUser : ILocalUser
    {
        public bool authenticated { get; set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }
    }

    public class LocalPlatform : ISocialPlatform
    {
        readonly LocalUser _localUser = new LocalUser();

        public ILocalUser localUser
        {
            get { return _localUser; }
        }

        public void ShowAchievementsUI()
        {
            Engine.Say("Achievements: the local platform has none to show.");
        }
    }
}
