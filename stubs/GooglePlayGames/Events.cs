// Stand-in for Google Play Games: events, whose counts the host sets.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi.Events;

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEventsClient
    {
        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);
    }

    public interface IEvent
    {
        ulong CurrentCount { get; }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesEventsClient : IEventsClient
    {
        static readonly Dictionary<string, ulong> counts = new Dictionary<string, ulong>();

        // Host: the count the service holds for an event.
        public static void SetEventCount(string id, ulong count)
        {
            counts[id] = count;
        }

        public void FetchEvent(BasicApi.DataSource source, string eventId, Action<BasicApi.ResponseStatus, IEvent> callback)
        {
            ulong count;
            // The data source is ignored, so every fetch reads the host's counts, and an id never
            // set gives 0.
            counts.TryGetValue(eventId, out count);
            callback(BasicApi.ResponseStatus.Success, new PlayGamesEvent(count));
        }

        internal static void ResetState()
        {
            counts.Clear();
        }

        class PlayGamesEvent : IEvent
        {
            public ulong CurrentCount { get; private set; }

            public PlayGamesEvent(ulong count)
            {
                CurrentCount = count;
            }
        }
    }
}
