/*
 * Runs Firebase's dependency check once and tracks its progress through FirebaseInitStatusEnum.
 * When the check finishes, it raises OnInitializeEvent with a BoolEventArgs that carries the
 * result. AnalyticsManager.Init reads IsInitialized, so analytics setup has to wait for a
 * successful result.
 */
using System;
using Firebase;

using UnityEngine;
using UnityToolbag;

public class FirebaseManager : MonoBehaviour
{
    public enum FirebaseInitStatusEnum
    {
        NotInitialized,
        Checking,
        Initialized,
        CouldNotInitialize
    }
    
    private FirebaseInitStatusEnum _firebaseInitStatus = FirebaseInitStatusEnum.NotInitialized;

    /// <summary>
    /// Only the Initialized state counts as ready. Checking and CouldNotInitialize both report
    /// false.
    /// </summary>
    public bool IsInitialized { get { return _firebaseInitStatus == FirebaseInitStatusEnum.Initialized; } }
    
    public event EventHandler OnInitializeEvent;

    private void RaiseOnInitializeEvent(bool success)
    {
        if (OnInitializeEvent != null)
        {
            OnInitializeEvent(this, new BoolEventArgs(success));
        }
    }

    public void Init()
    {
        // Any call after the first returns at once, including calls after a failure, so a failed
        // check is never retried.
        if (_firebaseInitStatus != FirebaseInitStatusEnum.NotInitialized)
        {
            return;
        }
        _firebaseInitStatus = FirebaseInitStatusEnum.Checking;
 
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            var dependencyStatus = task.Result;
            if (dependencyStatus == DependencyStatus.Available)
            {
                // The status is set before the event is dispatched, so handlers already see
                // IsInitialized as true.
                _firebaseInitStatus = FirebaseInitStatusEnum.Initialized;
                // UnityToolbag's Dispatcher runs the handlers on the Unity main thread rather than
                // on the continuation's thread.
                Dispatcher.Invoke(() =>
                {
                    RaiseOnInitializeEvent(true);
                });
            }
            else
            {
                Debug.LogError("(FirebaseManager) Could not resolve all Firebase dependencies: " + dependencyStatus);
                _firebaseInitStatus = FirebaseInitStatusEnum.CouldNotInitialize;
                Dispatcher.Invoke(() =>
                {
                    RaiseOnInitializeEvent(false);
                });

                // Firebase Unity SDK is not safe to use here.
            }
        });
    }
}
