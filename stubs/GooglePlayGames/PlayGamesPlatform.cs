// Stand-in for Google Play Games (sign-in and leaderboards): the social platform that Social
// forwards to once activated. It signs the player in and records the scores reported to it.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated; // host only (read)

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback?.Invoke(true);
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
        public readonly Dictionary<string, long> reportedScores = new Dictionary<string, long>(); // host only (read): last score by leaderboard id
        public int leaderboardUIShown; // host only (read): times ShowLeaderboardUI was asked

        public static PlayGamesPlatform Instance { get; private set; }

        // Each activation starts a new platform, signed out, with no scores.
        public static PlayGamesPlatform Activate()
        {
            Instance = new PlayGamesPlatform();
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return user; } }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated) { callback?.Invoke(false); return; }
            reportedScores[board] = score;
            callback?.Invoke(true);
        }

        public void ShowLeaderboardUI()
        {
            leaderboardUIShown++;
        }
    }
}
