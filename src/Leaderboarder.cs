/*
 * Keeps one persistent Google Play Games leaderboard client. Awake activates the platform with
 * saved games and signs in. On success it saves to the cloud and loads the top page of scores; on
 * failure it fills mock rows in the editor or retries sign-in on a device. Each loaded page
 * becomes LeaderData rows, then player names are fetched, and OnScoresUpdatedSignal fires once
 * they are filled in. ShiftPage loads further pages from the tokens of the last page.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Linq;
using Debug = UnityEngine.Debug;

public class Leaderboarder : MonoBehaviour
{
    public LeaderData LocalUser;
    public LeaderData[] Scores;
    public int PageSize = 8;

    public Signal OnScoresUpdatedSignal = new Signal();
    private const string LeaderboardId = "LEADERBOARD_ID";
    /// <summary>
    /// The last page received. HasNextPage, HasPrevPage and ShiftPage read its tokens, so they need
    /// a loaded page first.
    /// </summary>
    private LeaderboardScoreData _scoresData;

    public static Leaderboarder Instance
    {
        get;
        private set;
    }

    private void Awake()
    {
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        Instance = this;
        Initialize();
    }

    public void Show()
    {
        Social.ShowLeaderboardUI();
    }

    public bool HasNextPage()
    {
        return _scoresData.NextPageToken != null;
    }

    public bool HasPrevPage()
    {
        return _scoresData.PrevPageToken != null;
    }

    public void ShiftPage(int direction)
    {
        // A positive direction moves forward; zero or negative moves back.
        ScorePageToken page = direction > 0 ? _scoresData.NextPageToken : _scoresData.PrevPageToken;
        PlayGamesPlatform.Instance.LoadMoreScores(page, PageSize, OnScoresLoaded);
    }

    private void Initialize()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .EnableSavedGames()
            .Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = false;
        PlayGamesPlatform.Activate();

        Social.localUser.Authenticate(ProcessAuthentication);
    }

    public void LoadScores()
    {
        // Requests the first PageSize public, all-time top scores.
        PlayGamesPlatform.Instance.LoadScores(LeaderboardId, LeaderboardStart.TopScores, PageSize, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, OnScoresLoaded);
    }

    public void Post(int score)
    {
        PlayGamesPlatform.Instance.ReportScore(score, LeaderboardId, success =>
        {
            if (success)
            {
                Debug.Log("Score reported successfully");
            }
        });
    }

    private void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("ProcessAuthentication success. Loading scores");
            Aircraft.UserPrefs.Instance.SaveToCloud();
            LoadScores();
        }
        else if (Application.isEditor)
        {
            AddMockupData();
        }
        else
        {
            // On a device, a failed sign-in is retried once, silently; only a success re-enters
            // this method.
            PlayGamesPlatform.Instance.Authenticate(success => { if (success) ProcessAuthentication(true); }, true);
        }
    }

    private void AddMockupData()
    {
        // Editor-only rows: the local user ranks 1 with 1,000,000. Each of the other PageSize - 1
        // rows (seven by default) gets a random score not above the previous one, so the list
        // descends, with ids from "100" and ranks from 2.
        Scores = new LeaderData[PageSize];
        int score = 1000000;
        LocalUser = new LeaderData(new PlayGamesScore(DateTime.Now, LeaderboardId, 1, "local", (ulong) score, string.Empty)) {Name = "CurrentPlayer"};
        Scores[0] = LocalUser;
        int steps = 100;

        for (int i = 1; i < Scores.Length; ++i)
        {
            score = UnityEngine.Random.Range(0, score);
            Scores[i] = new LeaderData(new PlayGamesScore(DateTime.Now, LeaderboardId, (ulong) (i + 1), (steps++).ToString(), (ulong) score, string.Empty)) {Name = string.Format("TestPlayer{0}", i)};
        }
    }

    private void OnScoresLoaded(LeaderboardScoreData data)
    {
        _scoresData = data;
        Scores = new LeaderData[data.Scores.Length];

        for (int i = 0; i < data.Scores.Length; ++i)
        {
            Scores[i] = new LeaderData(data.Scores[i]);
        }

        // The local player's row is built from the first page only; later pages keep it.
        if (LocalUser == null)
        {
            LocalUser = new LeaderData(data.PlayerScore);
            PlayGamesPlatform.Instance.LoadUsers(new[] {LocalUser.Id}, OnLocalUsersLoaded);
        }

        // Names come back asynchronously; until then the rows show the default name.
        PlayGamesPlatform.Instance.LoadUsers(data.Scores.Select(score => score.userID).ToArray(), OnUsersLoaded);
    }

    private void OnLocalUsersLoaded(IUserProfile[] obj)
    {
        // An empty result leaves the local name as it was.
        if (obj.Length == 0)
        {
            Debug.LogErrorFormat("LocalUser name loading failed. No records");
            return;
        }
        
        LocalUser.Name = obj[0].userName;
    }

    private void OnUsersLoaded(IUserProfile[] profiles)
    {
        foreach (IUserProfile profile in profiles)
        {
            // Profiles are matched to rows by id, and a profile with no row is skipped.
            LeaderData leaderData = Array.Find(Scores, data => data.Id == profile.id);
            if (leaderData == null)
            {
                continue;
            }

            leaderData.Name = profile.userName;
        }

        // Dispatched only after the names are applied.
        OnScoresUpdatedSignal.Dispatch();
    }
}
