/// <summary>
/// An empty placeholder whose Init and Exit methods do nothing.
/// </summary>
public static class AssetBundlesManager
{

    public static void Init()
    {
    }

    public static void Exit()
    {
    }
}
