using UnityEngine;

/// <summary>
/// The boot scene's splash: it starts the phone SDK and, once the SDK is ready, the platform
/// sign-in (whose answer leads to EFGlobal's game sign-in).
/// </summary>
public class SplashScreen : MonoBehaviour
{
    void Start()
    {
        // The boot and the Reset scene both start here: a reset that led here is over.
        EFGlobal.isInResetMode = false;
        EFGlobal.isLockReset = false;
        SDKProxy.Init();
    }

    /// <summary>
    /// The SDK is ready: the player signs in to the platform.
    /// </summary>
    public static void OnSDKInited()
    {
        SDKProxy.Login();
    }
}
