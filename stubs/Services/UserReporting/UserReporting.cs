// Stand-in for Unity Cloud User Reporting: a client is configured locally; monitor triggers are recorded, nothing is sent.
using Stubs;
using UnityEngine;

namespace Unity.Cloud.UserReporting.Plugin
{
    public class UserReportingClient
    {
        public void SendUserReport(string summary, string[] attachmentPaths) => ServiceHost.Record("user report: " + summary + " (" + attachmentPaths.Length + " files)");
    }

    public static class UnityUserReporting
    {
        public static UserReportingClient CurrentClient { get; private set; }

        public static void Configure()
        {
            CurrentClient = new UserReportingClient();
            ServiceHost.Record("user reporting configured");
        }
    }
}

public class UserReportingMonitor : MonoBehaviour
{
    public void Trigger() => ServiceHost.Record("user reporting monitor triggered: " + GetType().Name);
}
