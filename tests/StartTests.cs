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
        SceneManager.Layout = i => { if (i == 0) new GameObject("Init").AddComponent<Init>(); };
        Engine.LoadScene(0);
        Engine.Frame();
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Contains("Initialize", GameAnalytics.Events);
        Assert.Contains("init YOUR_APPSFLYER_DEV_KEY", AppsFlyer.Calls);
        Assert.Equal(14, SceneManager.GetActiveScene().buildIndex);
    }
}
