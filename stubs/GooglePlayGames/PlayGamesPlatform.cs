// Stand-in for Google Play Games: the platform and its signed-in player.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesClientConfiguration configuration;
        static PlayGamesPlatform instance;

        public static bool DebugLogEnabled { get; set; }

        // Host-visible: the progress last reported per achievement id.
        public static readonly Dictionary<string, double> reportedProgress = new Dictionary<string, double>();

        // Host-visible: how many times the achievements screen was shown.
        public static int achievementsUIShown;

        readonly PlayGamesLocalUser localUser = new PlayGamesLocalUser();
        readonly PlayGamesEventsClient events = new PlayGamesEventsClient();
        readonly PlayGamesSavedGameClient savedGame = new PlayGamesSavedGameClient();

        PlayGamesPlatform()
        {
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            PlayGamesPlatform.configuration = configuration;
        }

        public static void Activate()
        {
            if (instance == null)
                instance = new PlayGamesPlatform();
            Social.SetActive(instance, instance.localUser);
            Log("activated");
        }

        public IEventsClient Events { get { return events; } }

        public ISavedGameClient SavedGame
        {
            get
            {
                if (!configuration.savedGamesEnabled)
                    throw new InvalidOperationException("Play Games: saved games were not enabled in the client configuration (EnableSavedGames before InitializeInstance)");
                return savedGame;
            }
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            // Progress is recorded locally and the callback gets true at once; no service is
            // contacted, so a report never fails.
            reportedProgress[achievementID] = progress;
            Log("progress " + achievementID + " = " + progress);
            if (callback != null)
                callback(true);
        }

        public void ShowAchievementsUI(Action<UIStatus> callback)
        {
            achievementsUIShown++;
            Console.WriteLine("PlayGames: achievements screen shown");
            if (callback != null)
                callback(UIStatus.Valid);
        }

        internal static void Log(string message)
        {
            if (DebugLogEnabled)
                Console.WriteLine("PlayGames: " + message);
        }

        internal static void ResetState()
        {
            configuration = new PlayGamesClientConfiguration();
            instance = null;
            DebugLogEnabled = false;
            reportedProgress.Clear();
            achievementsUIShown = 0;
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        int signIns;

        /// <summary>
        /// The player id is fixed and the same on every run.
        /// </summary>
        public string id { get { return "g12345678901234567890"; } }

        public bool authenticated { get; private set; }

        internal PlayGamesLocalUser()
        {
        }

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in always succeeds at once, with no account picker or network, and each call
            // adds a session for GetStats.
            authenticated = true;
            signIns++;
            PlayGamesPlatform.Log("signed in as " + id);
            if (callback != null)
                callback(true);
        }

        public void GetStats(Action<CommonStatusCodes, PlayerStats> callback)
        {
            // Only Valid and NumberOfSessions are filled; every other stat stays zero.
            callback(CommonStatusCodes.Success, new PlayerStats { Valid = true, NumberOfSessions = signIns });
        }
    }
}
