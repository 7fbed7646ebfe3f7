/*
 * Sends a user report with the save files attached, so a failed load or save can be looked into.
 */
using System.IO;
using Unity.Cloud.UserReporting.Plugin;
using UnityEngine;

public class CrashReporter : MonoBehaviour
{
    public void SendUserReportWithSaveFiles()
    {
        if (UnityUserReporting.CurrentClient == null)
        {
            UnityUserReporting.Configure();
        }
        UnityUserReporting.CurrentClient.SendUserReport("Save data error", Directory.GetFiles(Application.persistentDataPath));
    }
}
