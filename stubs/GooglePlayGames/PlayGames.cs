// Stand-in for the games-service SDK: sign-in of one local player, a leaderboard that keeps the
// best scores reported to it in a file, ranks and pages them, the profiles of its players, and
// saved games kept as files under Engine.DataPath by name. Answers arrive on a later frame, as
// the service's do.
// Only a test's own call adds another player's score or makes sign-in fail.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesScore : IScore
    {
        /// <summary>
        /// date, leaderboardId and metadata are dropped here. The SDK's score keeps them, for
        /// example as its date and leaderboardID.
        /// </summary>
        public PlayGamesScore(DateTime date, string leaderboardId, ulong rank, string playerId, ulong value, string metadata)
        {
            this.rank = (int) rank;
            userID = playerId;
            this.value = (long) value;
        }

        public string userID { get; private set; }
        public long value { get; private set; }
        public int rank { get; private set; }
    }

    class Profile : IUserProfile
    {
        public string userName { get; set; }
        public string id { get; set; }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        public const string LocalPlayerId = "local";
        public static bool DebugLogEnabled;
        static PlayGamesPlatform _instance;
        readonly string _dataPath = Engine.DataPath;

        /// <summary>Set by a test to make sign-in fail.</summary>
        public static bool SignInFails;

        internal readonly Dictionary<string, Profile> Players = new Dictionary<string, Profile>();
        internal readonly Dictionary<string, long> Best = new Dictionary<string, long>();
        readonly LocalUser _localUser;
        internal bool Authenticated;

        PlayGamesPlatform()
        {
            _localUser = new LocalUser(this);
            Players[LocalPlayerId] = new Profile {id = LocalPlayerId, userName = Environment.UserName};
            if (!File.Exists(BoardPath)) return;
            foreach (var fields in File.ReadAllLines(BoardPath).Select(line => line.Split('\t')))
            {
                if (fields[0] != LocalPlayerId) Players[fields[0]] = new Profile {id = fields[0], userName = fields[1]};
                Best[fields[0]] = long.Parse(fields[2]);
            }
        }

        /// <summary>The leaderboard's file: a line of id, name and best score per player.</summary>
        string BoardPath { get { return Path.Combine(_dataPath, "Leaderboard.tsv"); } }

        /// <summary>One service per data folder, so a run with a new folder meets a new service.</summary>
        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null || _instance._dataPath != Engine.DataPath) _instance = new PlayGamesPlatform();
                return _instance;
            }
        }
        public ILocalUser localUser { get { return _localUser; } }
        public ISavedGameClient SavedGame { get { return new SavedGameClient(); } }

        /// <summary>
        /// The configuration is ignored here. The SDK uses it to set up the client, such as turning
        /// saved games on.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration config) { }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        /// <summary>A test's own call: another player with a best score on the leaderboard.</summary>
        public static void AddPlayer(string id, string name, long score)
        {
            Instance.Players[id] = new Profile {id = id, userName = name};
            Instance.Best[id] = score;
        }

        /// <summary>
        /// Does nothing here. The SDK shows its leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI() { }

        /// <summary>
        /// silent is ignored here: no sign-in screen is shown, and the answer depends only on
        /// SignInFails.
        /// </summary>
        public void Authenticate(Action<bool> callback, bool silent)
        {
            Later(() =>
            {
                Authenticated = !SignInFails;
                callback(Authenticated);
            });
        }

        /// <summary>
        /// board is ignored, so every report goes to the single leaderboard this stub keeps.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (Authenticated && (!Best.ContainsKey(LocalPlayerId) || Best[LocalPlayerId] < score))
            {
                Best[LocalPlayerId] = score;
                Directory.CreateDirectory(_dataPath);
                File.WriteAllLines(BoardPath, Best.Select(p => p.Key + "\t" + Players[p.Key].userName + "\t" + p.Value));
            }
            var ok = Authenticated;
            Later(() => callback(ok));
        }

        /// <summary>
        /// leaderboardId, start, collection and timeSpan are ignored, so pages begin at the top of
        /// all stored scores. The SDK can center on the player or limit the scores to friends or to
        /// a day or week.
        /// </summary>
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            LoadPage(0, rowCount, callback);
        }

        public void LoadMoreScores(ScorePageToken token, int rowCount, Action<LeaderboardScoreData> callback)
        {
            LoadPage(token.Offset, rowCount, callback);
        }

        void LoadPage(int offset, int rowCount, Action<LeaderboardScoreData> callback)
        {
            var ranked = Best.OrderByDescending(p => p.Value).Select((p, i) => (IScore) new PlayGamesScore(DateTime.Now, "", (ulong) (i + 1), p.Key, (ulong) p.Value, "")).ToList();
            offset = Mathf.Clamp(offset, 0, Mathf.Max(0, ranked.Count - 1));
            var data = new LeaderboardScoreData
            {
                Scores = ranked.Skip(offset).Take(rowCount).ToArray(),
                PlayerScore = ranked.FirstOrDefault(s => s.userID == LocalPlayerId) ?? new PlayGamesScore(DateTime.Now, "", 0, LocalPlayerId, 0, ""),
                NextPageToken = offset + rowCount < ranked.Count ? new ScorePageToken(offset + rowCount) : null,
                PrevPageToken = offset > 0 ? new ScorePageToken(Mathf.Max(0, offset - rowCount)) : null
            };
            Later(() => callback(data));
        }

        public void LoadUsers(string[] userIds, Action<IUserProfile[]> callback)
        {
            var profiles = userIds.Where(Players.ContainsKey).Select(id => (IUserProfile) Players[id]).ToArray();
            Later(() => callback(profiles));
        }

        internal static void Later(Action action) { Dispatcher.Queue(action); }

        class LocalUser : ILocalUser
        {
            readonly PlayGamesPlatform _platform;
            public LocalUser(PlayGamesPlatform platform) { _platform = platform; }
            public string userName { get { return _platform.Players[LocalPlayerId].userName; } }
            public string id { get { return LocalPlayerId; } }
            public void Authenticate(Action<bool> callback) { _platform.Authenticate(callback, false); }
        }
    }

    /// <summary>Runs the service's answers on the next frame.</summary>
    class Dispatcher : MonoBehaviour
    {
        static Dispatcher _instance;
        readonly List<Action> _queue = new List<Action>();

        internal static void Queue(Action action)
        {
            if (!_instance)
            {
                var go = new GameObject("PlayGamesDispatcher");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<Dispatcher>();
            }
            _instance._queue.Add(action);
        }

        void Update()
        {
            var now = _queue.ToList();
            _queue.Clear();
            foreach (var action in now) action();
        }
    }

    class SavedGameClient : ISavedGameClient
    {
        static string Folder { get { return Path.Combine(Engine.DataPath, "SavedGames"); } }

        class Metadata : ISavedGameMetadata
        {
            public string Filename { get; set; }
        }

        /// <summary>
        /// No screen is shown: the most recently written save is picked, or UserClosedUI is sent
        /// when there is none. The SDK lets the player choose.
        /// </summary>
        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            var newest = Directory.Exists(Folder) ? new DirectoryInfo(Folder).GetFiles("*.save").OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault() : null;
            PlayGamesPlatform.Later(() =>
            {
                if (newest == null) callback(SelectUIStatus.UserClosedUI, null);
                else callback(SelectUIStatus.SavedGameSelected, new Metadata {Filename = Path.GetFileNameWithoutExtension(newest.Name)});
            });
        }

        /// <summary>
        /// source and resolutionStrategy are ignored, and saves never conflict here.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            var status = PlayGamesPlatform.Instance.Authenticated ? SavedGameRequestStatus.Success : SavedGameRequestStatus.AuthenticationError;
            PlayGamesPlatform.Later(() => callback(status, new Metadata {Filename = filename}));
        }

        /// <summary>
        /// The metadata update, such as played time and description, is not stored here, unlike in
        /// the SDK.
        /// </summary>
        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(Path.Combine(Folder, metadata.Filename + ".save"), updatedBinaryData);
            PlayGamesPlatform.Later(() => callback(SavedGameRequestStatus.Success, metadata));
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            var path = Path.Combine(Folder, metadata.Filename + ".save");
            var exists = File.Exists(path);
            var data = exists ? File.ReadAllBytes(path) : new byte[0];
            PlayGamesPlatform.Later(() => completedCallback(exists ? SavedGameRequestStatus.Success : SavedGameRequestStatus.BadInputError, data));
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart { TopScores, PlayerCentered }
    public enum LeaderboardCollection { Public, Social }
    public enum LeaderboardTimeSpan { Daily, Weekly, AllTime }
    public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }

    public class ScorePageToken
    {
        internal readonly int Offset;
        internal ScorePageToken(int offset) { Offset = offset; }
    }

    public class LeaderboardScoreData
    {
        public IScore[] Scores { get; internal set; }
        public IScore PlayerScore { get; internal set; }
        public ScorePageToken NextPageToken { get; internal set; }
        public ScorePageToken PrevPageToken { get; internal set; }
    }

    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames() { return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success, TimeoutError, InternalError, AuthenticationError, BadInputError }
    public enum SelectUIStatus { SavedGameSelected, UserClosedUI, InternalError, TimeoutError, AuthenticationError, BadInputError }
    public enum ConflictResolutionStrategy { UseLongestPlaytime, UseOriginal, UseUnmerged }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    public class SavedGameMetadataUpdate
    {
        public TimeSpan? PlayedTime { get; private set; }
        public string Description { get; private set; }

        public class Builder
        {
            readonly SavedGameMetadataUpdate _update = new SavedGameMetadataUpdate();
            public Builder WithUpdatedPlayedTime(TimeSpan playedTime) { _update.PlayedTime = playedTime; return this; }
            public Builder WithUpdatedDescription(string description) { _update.Description = description; return this; }
            public SavedGameMetadataUpdate Build() { return _update; }
        }
    }

    public interface ISavedGameClient
    {
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
    }
}
