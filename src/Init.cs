/*
 * Caps the frame rate at 60, starts GameAnalytics and AppsFlyer with the device identifier and app
 * id, then loads scene 14.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;

public class Init : MonoBehaviour
{

    void Start()
    {
        Application.targetFrameRate = 60;

        GameAnalytics.Initialize();
        AppsFlyerInit();

        SceneManager.LoadScene(14);
    }

    void AppsFlyerInit()
    {
        AppsFlyer.setCustomerUserID (SystemInfo.deviceUniqueIdentifier);
        AppsFlyer.setIsDebug (false);
        AppsFlyer.setAppID (Application.identifier);
        AppsFlyer.init ("YOUR_APPSFLYER_DEV_KEY");
    }
}
