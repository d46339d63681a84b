// Stand-ins for Unity's Social API, Unity's ad service (UnityEngine.Monetization) and Google Play Games
// sign-in; not the real services, and nothing leaves the machine.
// Ads: Initialize makes every placement ready; Show() counts a shown ad; Show(callback) answers
// Monetization.result, Finished unless a test sets another. Sign-in: until PlayGamesPlatform.Activate,
// Social answers false; after it, Authenticate signs a local player in, ReportProgress records an
// achievement and answers true only while signed in, ShowAchievementsUI records that it opened.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new Local();
        public static ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();

        /// <summary>The platform before any is activated: no player, every answer false.</summary>
        internal class Local : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser => this;
            public void Authenticate(Action<bool> callback) => callback(false);
            public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback(false);
            public void ShowAchievementsUI() { }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        internal static PlayGamesPlatform instance;
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance => instance = instance ?? new PlayGamesPlatform();

        bool signedIn;
        public readonly List<string> achievements = new List<string>();
        public int achievementsUIShown;

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) => instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            UnityEngine.Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => this;
        public bool IsAuthenticated() => signedIn;
        public void SignOut() => signedIn = false;

        public void Authenticate(Action<bool> callback)
        {
            signedIn = true;
            callback(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (signedIn) achievements.Add(achievementID);
            callback(signedIn);
        }

        public void ShowAchievementsUI() => achievementsUIShown++;
    }
}

namespace UnityEngine.Monetization
{
    public enum ShowResult { Finished, Skipped, Failed }

    public delegate void ShowAdFinishCallback(ShowResult result);

    public class PlacementContent
    {
        public string placementId;
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        public void Show() => Monetization.shown.Add(placementId);

        public void Show(ShowAdFinishCallback callback)
        {
            Show();
            callback(Monetization.result);
        }
    }

    public static class Monetization
    {
        static bool ready;
        public static readonly List<string> shown = new List<string>();
        public static ShowResult result = ShowResult.Finished;

        public static void Initialize(string gameId, bool testMode) => ready = true;
        public static bool IsReady(string placementId) => ready;
        public static PlacementContent GetPlacementContent(string placementId) => ready ? new ShowAdPlacementContent { placementId = placementId } : null;

        internal static void Reset()
        {
            ready = false;
            shown.Clear();
            result = ShowResult.Finished;
        }
    }
}
