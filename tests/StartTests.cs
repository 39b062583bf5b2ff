/*
 * Checks the boot: 60 fps, analytics and AppsFlyer started, and the main scene at index 14 waiting
 * for a tap. All tests run serially because they share the static host and one prefs file.
 */
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void InitSetsFrameRateStartsServicesAndOpensTheMainGame()
    {
        Player.Start();
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Contains("Initialize", GameAnalytics.Events);
        Assert.Contains("init YOUR_APPSFLYER_DEV_KEY", AppsFlyer.Calls);
        Assert.Equal(14, SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("PlayText \"Tap to play\"", Program.Screen());
    }
}
