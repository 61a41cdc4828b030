/*
 * Signs in to Google Play Games on request and reports leaderboard scores. LoadSocial answers at
 * once when the player is already signed in; otherwise it activates the platform and passes the
 * callback to Authenticate.
 */
using System;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Play Games sign-in and leaderboards.
/// </summary>
public class SocialController : MonoBehaviour
{
    public static SocialController instance;

    public enum LeaderBoardID { Id02_Monster }

    Dictionary<int, long> posted = new Dictionary<int, long>();

    void Awake()
    {
        instance = this;
    }

    public void LoadSocial(Action<bool> action)
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            action(true);
            return;
        }
        PlayGamesPlatform.Activate();
        PlayGamesPlatform.Instance.Authenticate(action);
    }

    /// <summary>
    /// Called every frame: only a signed-in player's changed score is reported.
    /// </summary>
    public void PostScore(int leaderBoard, long score)
    {
        // posted is set before the report's result is known, so the same score is not sent again
        // even if its report fails.
        if (!PlayGamesPlatform.Instance.IsAuthenticated() || (posted.ContainsKey(leaderBoard) && posted[leaderBoard] == score)) return;
        posted[leaderBoard] = score;
        // The board is sent under the enum member's name, so 0 becomes "Id02_Monster". An int with
        // no member becomes its digits.
        PlayGamesPlatform.Instance.ReportScore(score, ((LeaderBoardID)leaderBoard).ToString(), (bool success) =>
        {
            print("Social: score posted " + success);
        });
    }
}
