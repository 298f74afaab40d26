using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

/// <summary>
/// Wraps Google Play Games sign-in and leaderboard calls behind Unity's Social API. Initialize runs
/// once: it activates the Play Games platform before authenticating, so that Social calls are
/// routed to it. The callbacks of both sign-in and score posting only log whether they succeeded.
/// </summary>
public static class GameServices
{   
    private static bool isInit = false;
    private const string challengeLeaderboardId = "YOUR_LEADERBOARD_ID";

    public static void Initialize()
    {
        // The isInit flag is set before activation, so a second call does nothing even if the
        // first sign-in failed.
        if (!isInit)
        {
            isInit = true;

            PlayGamesPlatform.Activate();
             Social.localUser.Authenticate((bool success) => 
                                          {
                                              Debug.Log("user signed in success "+ success);
                                          });
        }
    }

    public static void PostChallengeScore(int score)
    {
        Social.ReportScore (score, challengeLeaderboardId, (bool success) => {
            Debug.Log("Score submission success "+ success);
        });
    }

    public static void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }
}
