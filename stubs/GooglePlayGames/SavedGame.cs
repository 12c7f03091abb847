// Stand-in for Google Play Games: saved games, kept in memory by file name.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    public interface ISavedGameMetadata
    {
        /// <summary>
        /// Only the play time is exposed; the plug-in's metadata also carries the file name,
        /// description, open state and more.
        /// </summary>
        TimeSpan TotalTimePlayed { get; }
    }

    public enum SavedGameRequestStatus
    {
        Success = 1
    }

    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime
    }

    public struct SavedGameMetadataUpdate
    {
        internal string description;
        internal TimeSpan? playedTime;

        public struct Builder
        {
            string description;
            TimeSpan? playedTime;

            public Builder WithUpdatedDescription(string description)
            {
                this.description = description;
                return this;
            }

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                playedTime = newPlayedTime;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate { description = description, playedTime = playedTime };
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesSavedGameClient : ISavedGameClient
    {
        class Entry
        {
            public byte[] data = new byte[0];
            public TimeSpan played;
        }

        class Metadata : ISavedGameMetadata
        {
            public string filename;
            public TimeSpan TotalTimePlayed { get; set; }
        }

        static readonly Dictionary<string, Entry> store = new Dictionary<string, Entry>();

        // Host: a copy of the saved game's bytes, or null when there is none by that name.
        public static byte[] ReadSaved(string filename)
        {
            Entry entry;
            return store.TryGetValue(filename, out entry) ? (byte[])entry.data.Clone() : null;
        }

        // Host: puts a saved game on the service, as a save from another phone would.
        public static void WriteSaved(string filename, byte[] data, TimeSpan played)
        {
            store[filename] = new Entry { data = (byte[])data.Clone(), played = played };
        }

        internal static void ClearSaves()
        {
            store.Clear();
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // One copy per name here, so there is never a conflict to resolve.
            Entry entry;
            // The data source and strategy are ignored; an unknown name gets an empty save with
            // zero play time.
            if (!store.TryGetValue(filename, out entry))
            {
                entry = new Entry();
                store[filename] = entry;
            }
            callback(SavedGameRequestStatus.Success, new Metadata { filename = filename, TotalTimePlayed = entry.played });
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            var entry = Find(metadata);
            // The callback runs before this method returns, with a copy of the bytes, so changing
            // them leaves the store as it was.
            completedCallback(SavedGameRequestStatus.Success, (byte[])entry.data.Clone());
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            var entry = Find(metadata);
            // The same metadata can be committed again or read after a commit; the service closes
            // a save once it is committed, so it must be opened again first.
            entry.data = (byte[])updatedBinaryData.Clone();
            if (updateForMetadata.playedTime.HasValue)
                entry.played = updateForMetadata.playedTime.Value;
            // The description is only logged here, not stored or returned in the metadata, while
            // the service keeps it with the save.
            if (PlayGamesPlatform.DebugLogEnabled)
                Console.WriteLine("PlayGames: saved " + ((Metadata)metadata).filename + " (" + entry.data.Length + " bytes, played " + entry.played + "): " + updateForMetadata.description);
            callback(SavedGameRequestStatus.Success, new Metadata { filename = ((Metadata)metadata).filename, TotalTimePlayed = entry.played });
        }

        static Entry Find(ISavedGameMetadata metadata)
        {
            var meta = metadata as Metadata;
            Entry entry;
            if (meta == null || !store.TryGetValue(meta.filename, out entry))
                throw new ArgumentException("the saved game was not opened by this client");
            return entry;
        }
    }
}
