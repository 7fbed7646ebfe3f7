/// <summary>
/// Triggers the monitor once the frame rate stays below MinimumFramerate (default 15) for more than
/// MaximumDurationInSeconds (default 10). Any faster frame resets the count.
/// </summary>
public class FramerateMonitor : UserReportingMonitor
{
	private float duration;

	public float MaximumDurationInSeconds;

	public float MinimumFramerate;

    public FramerateMonitor()
    {
        MaximumDurationInSeconds = 10;
        MinimumFramerate = 15;
    }

	private void Update()
	{
		float deltaTime = UnityEngine.Time.deltaTime;
		float framerate = 1 / deltaTime;

		if (framerate < MinimumFramerate)
			this.duration += deltaTime;
		else
			this.duration = 0;

		if (this.duration > this.MaximumDurationInSeconds)
		{
			this.duration = 0;
			this.Trigger();
		}
	}
}
