using UnityEngine;

public static class AndroidHelper
{
    // The Java class of the native store plugin; it exists only in the Android build.
    private const string IapManagerClass = "com.iap.IapManager";

    /// <summary>
    /// The native store plugin's manager; LaunchPageManager reads its platformCode to pick the
    /// store ids. Only reached on Android.
    /// </summary>
    public static AndroidJavaObject getIapManagerAndroidObject()
    {
        return new AndroidJavaObject(IapManagerClass);
    }
}
