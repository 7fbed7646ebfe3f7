// Stand-in for UnityEngine.Store (UnityChannel login): the store service is not available; Initialize only records the call.
using Stubs;

namespace UnityEngine.Store
{
    public class AppInfo
    {
        public string appId;
        public string appKey;
        public string clientId;
        public string clientKey;
        public bool debug;
    }

    public class UserInfo
    {
    }

    public interface ILoginListener
    {
        void OnInitialized();
        void OnInitializeFailed(string message);
        void OnLogin(UserInfo userInfo);
        void OnLoginFailed(string message);
    }

    public static class StoreService
    {
        public static void Initialize(AppInfo appInfo, ILoginListener listener)
        {
            ServiceHost.Record("StoreService.Initialize: store login not available");
        }
    }
}
