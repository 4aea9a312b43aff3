using UnityEngine;

/// <summary>
/// The boot scene's splash: it starts the phone SDK and, once the SDK is ready, the platform
/// sign-in (whose answer leads to EFGlobal's game sign-in).
/// </summary>
public class SplashScreen : MonoBehaviour
{
    void Start()
    {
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
