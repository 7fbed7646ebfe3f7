/*
 * Connects the game to Google Play Games achievements. Init reads a stored PlayerPrefs flag to
 * decide whether to try signing in; TryAuthenticate activates the platform and records the
 * outcome; the static reporting methods send progress only while IsActivated is true. Achievement
 * enum values are turned into store-specific ids through the ScriptableObjectsManager achievement
 * configs, filtered by the store chosen in Init. So reporting depends on Init having run and
 * sign-in having succeeded first. CheckForAlreadyCompletedAchievements replays completions from
 * saved user data, and Exit writes the current sign-in state back to the flag when it already
 * exists.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AchievementsManager : MonoBehaviour
{
    /// <summary>
    /// The stored value is 1 when the last sign-in succeeded and 0 otherwise; Init skips automatic
    /// sign-in when it reads 0.
    /// </summary>
    public const string GPGS_AUTHENTICATION_PREFERENCE_PLAYERPREFS_KEY = "GPGS_Auth_Preference";

    /// <summary>
    /// Static so the static reporting methods can gate on it; it is set from the authentication
    /// callback and reset to false when setup throws.
    /// </summary>
    public static bool IsActivated { get; private set; }
    /// <summary>
    /// Stays null until Init runs; while null, GetAchievementID matches no store entry and returns
    /// null.
    /// </summary>
    private static StoreWithAchievementEnum? _store;

    public event EventHandler OnAuthenticateEvent;
    private void RaiseOnAuthenticateEvent(bool success)
    {
        // The success flag travels inside BoolEventArgs, so subscribers must cast the arguments to
        // read it.
        if (OnAuthenticateEvent != null) OnAuthenticateEvent(this, new BoolEventArgs(success));
    }

    public void Init()
    {
        IsActivated = false;
        _store = StoreWithAchievementEnum.GooglePlay;

        bool hasAuthenticationPreference = PlayerPrefs.HasKey(GPGS_AUTHENTICATION_PREFERENCE_PLAYERPREFS_KEY);

        // Cases: no key gives false here but the missing key still allows the attempt below; key 1
        // allows it; key 0 blocks it, so no sign-in prompt is shown until TryAuthenticate is
        // called directly.
        bool authenticateWillSucceed = hasAuthenticationPreference && PlayerPrefs.GetInt(GPGS_AUTHENTICATION_PREFERENCE_PLAYERPREFS_KEY) == 1;
        if (authenticateWillSucceed || !hasAuthenticationPreference)
        {
            TryAuthenticate();
        }
    }

    public void TryAuthenticate()
    {
        try
        {
            // initialize google play games platform
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
            // The configuration is registered before Activate makes Play Games the active Social
            // platform, so Social.localUser below goes through it.
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = Debug.isDebugBuild;
            PlayGamesPlatform.Activate();

            // authenticate user
            Social.localUser.Authenticate((bool success) =>
            {
                // Runs asynchronously once sign-in finishes; a failure stores 0, which stops later
                // Init calls from retrying automatically.
                IsActivated = success;
                PlayerPrefs.SetInt(GPGS_AUTHENTICATION_PREFERENCE_PLAYERPREFS_KEY, IsActivated ? 1 : 0);
                if (!success)
                {
                    DebugHelper.LogWarning("(AchievementsManager) NOT Authenticated");
                }
                RaiseOnAuthenticateEvent(IsActivated);
            });
        }
        catch(Exception e)
        {
            // An exception during setup leaves IsActivated false and raises no
            // OnAuthenticateEvent, so subscribers are not notified in this case.
            IsActivated = false;
            DebugHelper.LogException(e);
        }
    }

    /// <summary>
    /// Only overwrites a preference that already exists; if no key was ever written, nothing is
    /// stored here.
    /// </summary>
    public void Exit()
    {
        // save user preferences for login on GPGS
        if (PlayerPrefs.HasKey(GPGS_AUTHENTICATION_PREFERENCE_PLAYERPREFS_KEY))
        {
            bool authenticated = Social.localUser.authenticated;
            PlayerPrefs.SetInt(GPGS_AUTHENTICATION_PREFERENCE_PLAYERPREFS_KEY, authenticated ? 1 : 0);
        }
    }

    public StoreWithAchievementEnum? Store => _store;

    /// <summary>
    /// Completion is sent as 100 percent progress, and nothing is sent while not signed in.
    /// </summary>
    public static void CompleteAchievement(AchievementEnum achievement)
    {
        if(IsActivated)
        {
            ReportProgress(achievement, 100f);
        }
    }

    public static void ReportProgress(AchievementEnum achievement, float progress)
    {
        if (IsActivated)
        {
            // May be null when no config exists for this achievement and the current store.
            var id = GetAchievementID(achievement);
            Social.ReportProgress(id, progress, (bool result) =>
            {
                if (result)
                {
                    DebugHelper.Log("(AchievementsManager) Successfully reported achievement " + achievement + " progress to " + progress + "%", true);
                    // Logged for every successful report, including partial progress below 100.
                    AnalyticsManager.LogUnlockAchievementEvent(achievement.ToString());
                }
            });
        }
    }

    private static string GetAchievementID(AchievementEnum achievement)
    {
        var achievementConfig = ScriptableObjectsManager.Achievements.Get(achievement);
        if (achievementConfig != null)
        {
            // SingleOrDefault throws if two entries share the same store, so each achievement may
            // list a given store at most once.
            var storeConfig = achievementConfig.StoresConfig.SingleOrDefault(e => e.Store == _store);
            if (storeConfig != null)
            {
                return storeConfig.Id;
            }
        }

        return null;
    }

    public void DisplayAchievementsList()
    {
        Social.ShowAchievementsUI();
    }

    /// <summary>
    /// Takes a zero-based rank: rank 1 becomes case 2 and completes Rank2; only ranks 1 to 11 are
    /// accepted, and any other value throws.
    /// </summary>
    public static void CompleteReachedRank(int rank)
    {
        switch (rank + 1)
        {
            case 2:
                CompleteAchievement(AchievementEnum.Rank2);
                break;
            case 3:
                CompleteAchievement(AchievementEnum.Rank3);
                break;
            case 4:
                CompleteAchievement(AchievementEnum.Rank4);
                break;
            case 5:
                CompleteAchievement(AchievementEnum.Rank5);
                break;
            case 6:
                CompleteAchievement(AchievementEnum.Rank6);
                break;
            case 7:
                CompleteAchievement(AchievementEnum.Rank7);
                break;
            case 8:
                CompleteAchievement(AchievementEnum.Rank8);
                break;
            case 9:
                CompleteAchievement(AchievementEnum.Rank9);
                break;
            case 10:
                CompleteAchievement(AchievementEnum.Rank10);
                break;
            case 11:
                CompleteAchievement(AchievementEnum.Rank11);
                break;
            case 12:
                CompleteAchievement(AchievementEnum.Rank12);
                break;
            default:
                throw new Exception("(AchievementsManager) CompleteReachedRank : rank " + rank + " not managed");
        }
    }

    public void CheckForAlreadyCompletedAchievements()
    {
        // completed ranks
        var maxRankReached = UserDataManager.GameCompletion.LevelCollection.Rank;
        // Starting at 1 means rank 0 reports nothing; a saved rank above 11 makes
        // CompleteReachedRank throw, which skips the pattern pack check below.
        for (int i = 1; i <= maxRankReached; i++)
        {
            CompleteReachedRank(i);
        }

        // completed pattern packs
        CheckCollectingPatternPacksAchievements(UserDataManager.GameCompletion.SavedOwnedPatternPackIds.Count);
    }

    /// <summary>
    /// Thresholds are cumulative: nb of 7 completes both the 3-pack and the 6-pack achievements.
    /// </summary>
    public static void CheckCollectingPatternPacksAchievements(int nb)
    {
        if (nb >= 3)
        {
            CompleteAchievement(AchievementEnum.Completed3PatternPacks);
        }
        if (nb >= 6)
        {
            CompleteAchievement(AchievementEnum.Completed6PatternPacks);
        }
        if (nb >= 9)
        {
            CompleteAchievement(AchievementEnum.Completed9PatternPacks);
        }
        if (nb >= 12)
        {
            CompleteAchievement(AchievementEnum.Completed12PatternPacks);
        }
    }
}
