/*
 * OnShowAchievements opens the Google Play Games achievements screen and ignores its status. It
 * requires PlayGamesPlatform to be the active Social platform, or the cast throws.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;


public class SocialLogin : MonoBehaviour
{
    static System.Action<GooglePlayGames.BasicApi.UIStatus> uiStatusCallback;

    public void OnShowLeaderBoard() {
    }

    public void OnShowAchievements() {
        var platform = (PlayGamesPlatform)Social.Active;
        platform.ShowAchievementsUI(obj => { });
    }

    public void PostScore(int score)
    {
        if (Social.localUser.authenticated) {
        }
    }
}
