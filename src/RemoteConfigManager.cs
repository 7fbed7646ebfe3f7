/*
 * Wraps Firebase Remote Config for three settings: a minimum app version, a crash reporter switch
 * and a user feedback form switch. Init must succeed first, and it only does so once the
 * FirebaseManager on the same GameObject reports itself initialized; it registers local defaults
 * so reads work before any fetch. FetchRemoteConfigDataAsync then fetches, and its continuation
 * FetchComplete activates the result and copies it into the public fields. Until a copy happens
 * the fields keep their initializers: crash reporter on, feedback form off, minimum version 0.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase;
using Firebase.RemoteConfig;
using UnityEngine;

public class RemoteConfigManager : MonoBehaviour
{
    [NonSerialized]
    public bool IsCrashReporterEnabled = true;
    [NonSerialized]
    public long MinimumVersion;
    [NonSerialized]
    public bool IsUserFeedbackFormEnabled;

    private bool _isInitialized = false;

    /// <summary>
    /// Guarded so no Firebase read happens before defaults have been registered by Init.
    /// </summary>
    private void GetValues()
    {
        if (!this._isInitialized)
        {
            return;
        }
        MinimumVersion = FirebaseRemoteConfig.GetValue("MinimumVersion").LongValue;
        IsCrashReporterEnabled = FirebaseRemoteConfig.GetValue("IsCrashReporterEnabled").BooleanValue;
        IsUserFeedbackFormEnabled = FirebaseRemoteConfig.GetValue("IsUserFeedbackFormEnabled").BooleanValue;
    }

    public bool IsInitialized
    {
        get
        {
            return _isInitialized;
        }
    }

    public void Init()
    {
        if (this._isInitialized)
        {
            return;
        }
        FirebaseManager firebaseManager = base.GetComponent<FirebaseManager>();
        if (!firebaseManager.IsInitialized)
        {
            DebugHelper.LogWarning("(RemoteConfigManager) NOT initialized because Firebase Manager was not initialized", null);
            return;
        }
        // Developer mode is enabled in debug builds only.
        FirebaseRemoteConfig.Settings = new ConfigSettings
        {
            IsDeveloperMode = (Debug.isDebugBuild)
        };
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        // The default minimum version is the running app's own version as an int, so without a
        // fetched value MinimumVersion equals the installed version.
        dictionary.Add("MinimumVersion", ApplicationHelper.GetAppVersionAsInt());
        dictionary.Add("IsCrashReporterEnabled", true);
        dictionary.Add("IsUserFeedbackFormEnabled", true);
        FirebaseRemoteConfig.SetDefaults(dictionary);
        DebugHelper.Log("(RemoteConfigManager) Initialized", false, null);
        // Set only after every step succeeds, so an early return above leaves Init callable again
        // later.
        _isInitialized = true;
    }

    public Task FetchRemoteConfigDataAsync()
    {
        if (!this._isInitialized)
        {
            // Returns null rather than a completed task, so a caller that awaits this must check
            // for null first.
            return null;
        }
        // The cache expiry is zero in debug builds, so each call fetches fresh data; release
        // builds reuse data up to four hours old.
        Task task = FirebaseRemoteConfig.FetchAsync((!Debug.isDebugBuild) ? TimeSpan.FromHours(4.0) : TimeSpan.Zero);
        return task.ContinueWith(FetchComplete);
    }

    private void FetchComplete(Task fetchTask)
    {
        if (fetchTask.IsCanceled)
        {
            DebugHelper.Log("(RemoteConfigManager) Fetch canceled", false, null);
        }
        else if (fetchTask.IsFaulted)
        {
            DebugHelper.Log("(RemoteConfigManager) Fetch encountered an error", false, null);
        }
        // Cancel and fault only log above; what gets applied is decided from the status Firebase
        // records for the last fetch.
        ConfigInfo info = FirebaseRemoteConfig.Info;
        LastFetchStatus lastFetchStatus = info.LastFetchStatus;
        if (lastFetchStatus == LastFetchStatus.Success)
        {
            FirebaseRemoteConfig.ActivateFetched();
            GetValues();
        }
        else if (lastFetchStatus == LastFetchStatus.Failure)
        {
            FetchFailureReason lastFetchFailureReason = info.LastFetchFailureReason;
            if (lastFetchFailureReason == FetchFailureReason.Error)
            {
                DebugHelper.Log("(RemoteConfigManager) Fetch failed for unknown reason", false, null);
            }
            else if (lastFetchFailureReason == FetchFailureReason.Throttled)
            {
                // When throttled nothing new was fetched, but the currently active values
                // (defaults or an earlier activation) are still copied into the fields. On an
                // Error failure the fields stay unchanged.
                DebugHelper.Log("(RemoteConfigManager) Fetch throttled until " + info.ThrottledEndTime, false, null);
                GetValues();
            }
        }
        else if (lastFetchStatus == LastFetchStatus.Pending)
        {
            // A pending fetch copies nothing; the fields keep their previous values.
            DebugHelper.Log("(RemoteConfigManager) Latest Fetch call still pending.", false, null);
        }
    }

    public void Exit()
    {
    }
}
