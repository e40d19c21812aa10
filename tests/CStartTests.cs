/*
 * Checks startup: the name lists CGlobals loads, the hand-off from the first scene to the splash
 * with the singletons kept, and the splash timing.
 */
using UnityEngine;
using Xunit;

public class CStartTests : CAppTest
{
    [Fact]
    public void GlobalsLoadsTheFourNameLists()
    {
        vRun("wait 0.1");
        Assert.Contains("Anna", CGlobals.FirstNames);
        Assert.Equal(12, CGlobals.LastNames.Count);
        Assert.Equal(12, CGlobals.CityNames.Count);
        Assert.Equal(12, CGlobals.StateNames.Count);
    }

    [Fact]
    public void FirstSceneLoadsTheSplashAndKeepsTheSingletons()
    {
        vRun("wait 0.1");
        // The AutoLoad object must be gone once the splash shows.
        Assert.False(fExists("AutoLoad"));
        Assert.True(fOnScreen<CSplashScreen>());
        CGlobals t_Globals = CGlobals.Instance;
        vToLogin();
        // The same CGlobals instance must survive the scene change.
        Assert.True(t_Globals == CGlobals.Instance);
        Assert.True(fExists("NetworkManager") && fExists("MusicBox") && fExists("Globals"));
    }

    [Fact]
    public void SplashGoesOnAfterItsTimeOrAtOnceOnATap()
    {
        // The splash holds at 1.5 s and has handed over to a transition by 2.5 s.
        vRun("wait 1.5");
        Assert.True(fOnScreen<CSplashScreen>());
        vRun("wait 1");
        Assert.True(fOnScreen<SMTransition>());
        // Restarts the app so a tap can be tested from a fresh start.
        Engine.Reset();
        CHost.vStart();
        vRun("wait 0.1", "click Splash", "wait 0.1");
        Assert.True(fOnScreen<SMTransition>());
        vToLogin();
    }
}
