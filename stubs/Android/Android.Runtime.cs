// Stand-in for Xamarin.Android's Android.Runtime (Mono.Android): the handle ownership an Application is made with, and the
// resource-id updater that the generated Resource.Designer.cs calls (there is no library project whose ids need updating here).
namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
        DoNotRegister = 16,
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
