/*
 * Configures the user reporting client at start unless one already exists.
 */
using UnityEngine;
using Unity.Cloud.UserReporting.Plugin;

public class UserReportingConfigureOnly : MonoBehaviour
{
	private void Start()
	{
		if (UnityUserReporting.CurrentClient == null)
		{
            UnityUserReporting.Configure();
		}
	}
}
