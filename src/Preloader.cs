/*
 * Shows a loading screen that loads the target scene in the background, signs in to Google Play
 * Games with saved games enabled, and holds scene activation until both sign-in and the screen's
 * animation are done. Start begins the load and the authentication, Update mirrors the progress
 * and releases the scene, and OnLoggedIn reports player stats to analytics or retries the sign-in.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Collections.Generic;

public class Preloader : MonoBehaviour
{
    public string targetSceneName;

    public LocalizedText textPercent;
    public Slider fillPercent;

    bool allowActivate;

    AsyncOperation op;

    public int numRetry = 3;

    /// <summary>
    /// Takes a value from 0 to 1 and shows it as a rounded percentage and a slider position: 0.456
    /// becomes 46.
    /// </summary>
    float Progress
    {
        set
        {
            textPercent.formatArguments = new object[] { Mathf.RoundToInt(value * 100) };
            fillPercent.value = value;
        }
    }

    void Start ()
    {
        Progress = 0;

        op = SceneManager.LoadSceneAsync(targetSceneName);
        // Holding activation lets the load run while the splash plays; Unity reports progress no
        // higher than 0.9 until activation is allowed.
        op.allowSceneActivation = false;  

        var builder = new PlayGamesClientConfiguration.Builder();
        var config = builder.EnableSavedGames().Build();

        PlayGamesPlatform.DebugLogEnabled = false;

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        Social.localUser.Authenticate(OnLoggedIn);
    }

    // Update is called once per frame
    void Update()
    {
        var animator = GetComponent<Animator>();
        var ended = animator.GetCurrentAnimatorStateInfo(0).IsName("Ended");

        Progress = op.progress;

        // Recomputed every frame, so the scene activates only on a frame where the user is
        // authenticated and the animator's base layer is in the Ended state.
        op.allowSceneActivation = Social.localUser.authenticated && ended;
    }

    void OnLoggedIn(bool success)
    {
        if (success)
        {
            var user = Social.localUser as GooglePlayGames.PlayGamesLocalUser;

            // Stats are sent only for a successful or cached response that is valid, and they are
            // tagged with the player's id.
            user.GetStats(
                (CommonStatusCodes status, PlayerStats stats) => {

                    if(status == CommonStatusCodes.Success || status == CommonStatusCodes.SuccessCached)
                    {
                        if (stats.Valid)
                        {
                            UnityEngine.Analytics.Analytics.SetUserId(user.id);

                            Dictionary<string, object> d = new Dictionary<string, object>();
                            d["days_since_last_played"] = stats.DaysSinceLastPlayed;
                            d["avg_sesson_length"] = stats.AvgSessonLength;
                            d["churn_probability"] = stats.ChurnProbability;
                            d["session_count"] = stats.NumberOfSessions;
                            d["sess_percentile"] = stats.SessPercentile;
                            d["spend_percentile"] = stats.SpendPercentile;
                            d["spend_probability"] = stats.SpendProbability;


                            UnityEngine.Analytics.Analytics.CustomEvent("login_event", d);
                        }
                    }

                });
        }
        else if (numRetry > 0)
        {
            // A failed sign-in retries at once, up to numRetry times; the scene stays held until
            // a sign-in succeeds.
            numRetry--;
            Social.localUser.Authenticate(OnLoggedIn);
        }
    }
}
