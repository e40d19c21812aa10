// Screen transitions and platform scaling.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CScreenTests : CAppTest
{
    // A product whose background is still loading, for as long as the test says.
    class CLoadingProduct : CProductEntry
    {
        /// <summary>
        /// Exposes fIsLoadingBG so the test decides how long the background counts as loading.
        /// </summary>
        public void vSetLoading(bool p_fLoading)
        {
            fIsLoadingBG = p_fLoading;
        }
    }

    /// <summary>
    /// First object with a CSonyTransition, or null when none is left, which the last test uses to
    /// see the fade finish.
    /// </summary>
    static CSonyTransition Transition()
    {
        foreach (GameObject t_Object in Engine.Objects)
        {
            if (t_Object != null && t_Object.GetComponent<CSonyTransition>() != null)
            {
                return t_Object.GetComponent<CSonyTransition>();
            }
        }
        return null;
    }

    [Fact]
    public void ScreenChangeFadesOutLoadsAndFadesIn()
    {
        vRun("wait 0.1", "click Splash");
        // Advances one frame so the transition created by the click exists.
        CHost.vStep();
        CSonyTransition t_Transition = Transition();
        Assert.Equal(SMTransitionState.Out, t_Transition.state);
        Assert.True(t_Transition.LoadingSprite.invert);
        float t_rStart = Time.time;
        List<float> t_lstOut = new List<float>();
        // Samples the loading sprite's fill on every step until the fade turns from Out to In.
        vWaitUntil(delegate
        {
            t_lstOut.Add(t_Transition.LoadingSprite.fillAmount);
            return t_Transition.state == SMTransitionState.In;
        });
        // Each half of the transition takes about 2 s; the window allows up to 0.2 s over.
        Assert.InRange(Time.time - t_rStart, 2f, 2.2f);
        Assert.True(fOnScreen<CLoginScreen>() && !fOnScreen<CSplashScreen>());
        Assert.True(fLogged("[Audio] play 'LoadingSound' at volume 0.25"));
        Assert.False(t_Transition.LoadingSprite.invert);
        Assert.Equal(0f, t_lstOut[0], 2);
        Assert.Equal(1f, t_lstOut[t_lstOut.Count - 1], 2);

        t_rStart = Time.time;
        List<float> t_lstIn = new List<float>();
        vWaitUntil(delegate
        {
            t_lstIn.Add(t_Transition.Panel.alpha);
            return !fOnScreen<SMTransition>();
        });
        Assert.InRange(Time.time - t_rStart, 2f, 2.2f);
        Assert.Equal(1f, t_lstIn[0], 2);
        Assert.Equal(0f, t_lstIn[t_lstIn.Count - 1], 2);
        // The fill must never fall while fading out, and the alpha must never rise while fading
        // in.
        for (int i = 1; i < t_lstOut.Count; ++i)
        {
            Assert.True(t_lstOut[i] >= t_lstOut[i - 1]);
        }
        for (int i = 1; i < t_lstIn.Count; ++i)
        {
            Assert.True(t_lstIn[i] <= t_lstIn[i - 1]);
        }
    }

    [Fact]
    public void TransitionWaitsWhileTheQuizBackgroundLoads()
    {
        vToLogin();
        CLoadingProduct t_Product = new CLoadingProduct();
        CGlobals.InterimData.vSetRegistry(t_Product, 5);
        t_Product.vSetLoading(true);
        // While the background loads, the transition must hold in Out and the login screen must
        // stay.
        CTools.vLoadScene("scn_Account");
        vRun("wait 3");
        Assert.Equal(SMTransitionState.Out, Transition().state);
        Assert.True(fOnScreen<CLoginScreen>());

        // Once loading ends, the account screen must appear within 1 s.
        t_Product.vSetLoading(false);
        vWaitUntil(delegate { return fOnScreen<CAccountScreen>(); }, 1f);
        // Loading again during the fade-in must hold the transition in In until loading ends.
        t_Product.vSetLoading(true);
        vRun("wait 3");
        Assert.Equal(SMTransitionState.In, Transition().state);
        t_Product.vSetLoading(false);
        vWaitUntil(delegate { return Transition() == null; }, 1f);
    }

    [Fact]
    public void FadeToSceneRunsTheTransitionItNames()
    {
        vToLogin();
        CTools.vFadeToScene("scn_Account");
        SMTransition t_Fade = null;
        foreach (GameObject t_Object in Engine.Objects)
        {
            // The null-coalescing operator keeps the first SMTransition found.
            t_Fade = t_Fade ?? t_Object.GetComponent<SMTransition>();
        }
        // The exact type is required, so a subclass such as CSonyTransition would fail.
        Assert.Equal(typeof(SMTransition), t_Fade.GetType());
        vRun("wait 0.1");
        Assert.True(fOnScreen<CAccountScreen>() && !fOnScreen<CLoginScreen>() && !fOnScreen<SMTransition>());
    }

    [Fact]
    public void CameraViewAndRootScaleFollowTheScreenAspect()
    {
        vToLogin();
        Camera t_Camera = Find("Camera").GetComponent<Camera>();
        Transform t_Root = Find("UIRoot").transform;
        // The field of view is -78 × width/height + 120. At 1080 × 1920 that is 76.125; at 1000 ×
        // 2000, 81; at 1600 × 1000, -4.8. The root's x and y scale take the same value, with z at
        // 1.
        Assert.Equal(-78f * 1080f / 1920f + 120f, t_Camera.fieldOfView, 3);

        Screen.SetResolution(1000, 2000, true);
        // The wait gives the app time to apply the new resolution.
        vRun("wait 0.6");
        Assert.Equal(81f, t_Camera.fieldOfView, 3);
        Assert.Equal(new Vector3(81f, 81f, 1f), t_Root.localScale);

        Screen.SetResolution(1600, 1000, true);
        vRun("wait 0.6");
        Assert.Equal(-4.8f, t_Camera.fieldOfView, 3);
        Assert.Equal(-4.8f, t_Root.localScale.x, 3);
        Assert.Equal(1f, t_Root.localScale.z);
    }
}
