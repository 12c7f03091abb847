// Stand-in for Google Play Games: the client configuration, player stats and status codes.
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        internal bool savedGamesEnabled;

        public class Builder
        {
            bool savedGames;

            public Builder EnableSavedGames()
            {
                savedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                // The configuration keeps only the saved-games flag; the plug-in's builder has
                // many more options.
                return new PlayGamesClientConfiguration { savedGamesEnabled = savedGames };
            }
        }
    }

    public enum CommonStatusCodes
    {
        SuccessCached = -1,
        Success = 0
    }

    public class PlayerStats
    {
        public bool Valid { get; internal set; }
        public int NumberOfSessions { get; internal set; }
        public float SessPercentile { get; internal set; }
        public float AvgSessonLength { get; internal set; }
        public int DaysSinceLastPlayed { get; internal set; }
        public float SpendPercentile { get; internal set; }
        public float SpendProbability { get; internal set; }
        public float ChurnProbability { get; internal set; }
    }

    public enum DataSource
    {
        ReadCacheOrNetwork = 0
    }

    public enum ResponseStatus
    {
        Success = 1,
        SuccessWithStale = 2
    }

    public enum UIStatus
    {
        Valid = 1
    }
}
