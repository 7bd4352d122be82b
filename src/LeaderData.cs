/*
 * Holds one leaderboard row taken from an IScore. Name stays "Player" until Leaderboarder fills in
 * the profile name.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Object = System.Object;

public class LeaderData
{
    public string Id;
    public long Score;
    public int Rank;
    public string Name = "Player";

    public LeaderData(IScore scoreData)
    {
        Rank = scoreData.rank;
        Id = scoreData.userID;
        Score = scoreData.value;
    }
    
    public void Log()
    {
        Debug.LogFormat("{0}  {1}  {2}", Rank, Name, Score);
    }
}
