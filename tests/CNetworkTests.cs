/*
 * Exercises CNetworkManager against the gateway served by the test host. Each test first lets the
 * app run briefly. Where a user is needed, it logs in through strLogin. It then fires requests
 * whose callbacks set local flags and blocks in vWaitUntil until every expected answer has
 * arrived. Login state is shared through CNetworkManager.Token, fLoggedIn and UserInfo, so reads
 * that need a user must follow a successful login in the same test. Calls made without a login
 * either report an error or produce empty data.
 */
using System.Collections.Generic;
using Xunit;

public class CNetworkTests : CAppTest
{
    // Logs in through CNetworkManager; the error's header and text, or null on success.
    string strLogin(string p_strUser, string p_strPassword)
    {
        bool t_fDone = false;
        string t_strError = null;
        // Both callbacks set t_fDone, so the wait below ends on success and on failure alike. Only
        // the error path fills t_strError, which is why a null return means the login succeeded.
        CNetworkManager.vLogin(p_strUser, p_strPassword, delegate { t_fDone = true; }, delegate(string p_strHeader, string p_strText) { t_strError = p_strHeader + ": " + p_strText; t_fDone = true; });
        vWaitUntil(delegate { return t_fDone; });
        return t_strError;
    }

    [Fact]
    public void LoginAnswersTheUserOrAnErrorForWrongOrEmptyFields()
    {
        // Each test lets the app run for 0.1 s before touching any manager.
        vRun("wait 0.1");
        Assert.Null(strLogin("mara.quill", "quill-417"));
        Assert.Equal("u1001", CNetworkManager.Token);
        Assert.Equal("Northgate Electronics 0417 Riverton", CNetworkManager.UserInfo.strStoreName + " " + CNetworkManager.UserInfo.strStoreNumber + " " + CNetworkManager.UserInfo.strCity);
        // Four failing pairs: wrong password, both fields empty, empty password and unknown user.
        // All must give the same 101 error. Each must leave Token empty and fLoggedIn false, even
        // the first one, which follows a successful login.
        foreach (string[] t_astrTry in new string[][] { new string[] { "mara.quill", "quill-418" }, new string[] { "", "" }, new string[] { "mara.quill", "" }, new string[] { "nobody", "quill-417" } })
        {
            Assert.Equal("Error 101: Unknown username or wrong password.", strLogin(t_astrTry[0], t_astrTry[1]));
            Assert.Equal("", CNetworkManager.Token);
            Assert.False(CNetworkManager.fLoggedIn);
        }
    }

    [Fact]
    public void EachGatewayReadReturnsTheUsersData()
    {
        vRun("wait 0.1");
        strLogin("mara.quill", "quill-417");
        int t_nDone = 0;
        // One counter is shared by the six list reads below, so the wait needs exactly six
        // completions. Their error callbacks are null.
        Callback t_cbDone = delegate { t_nDone++; };
        CNetworkManager.vGetCompleted(t_cbDone, null);
        CNetworkManager.vGetProducts(t_cbDone, null);
        CNetworkManager.vGetTournament(t_cbDone, null);
        CNetworkManager.vGetChallenges(t_cbDone, null);
        CNetworkManager.vGetTeam(t_cbDone, null);
        CNetworkManager.vGetLeaderboards(t_cbDone, null);
        List<string> t_lstTheirs = null;
        // Reads another user's quizzes by id; u1002 is the id the team lookup below maps
        // theo.brandt to.
        CNetworkManager.vGetUserQuizzes("u1002", delegate(List<string> p_lstQuizzes) { t_lstTheirs = p_lstQuizzes; }, null);
        vWaitUntil(delegate { return t_nDone == 6 && t_lstTheirs != null; });

        Assert.Equal(6, CNetworkManager.Products.Count);
        Assert.Equal(2u, CNetworkManager.productFind("Classic Desk Phone").unMaxAttempts);
        Assert.True(CNetworkManager.Tournament.fAvailable);
        Assert.Equal("Winter Know-It-All Cup", CNetworkManager.tournamentFind("Winter Know-It-All Cup").strName);
        List<string> t_lstChallenges = new List<string>();
        foreach (CChallengeEntry t_Challenge in CNetworkManager.Challenges)
        {
            // Completed takes precedence over incoming, and incoming over outgoing; " ?" marks an
            // entry with none of the three flags set.
            t_lstChallenges.Add(t_Challenge.strChallenger + (t_Challenge.fCompleted ? " done" : t_Challenge.fIncoming ? " in" : t_Challenge.fOutgoing ? " out" : " ?"));
        }
        Assert.Equal(new List<string>() { "theo.brandt in", "mara.quill out", "theo.brandt done" }, t_lstChallenges);
        Assert.Equal("theo.brandt", Assert.Single(CNetworkManager.Team).strUsername);
        Assert.Equal("u1002", CNetworkManager.TeammateID("theo.brandt"));
        Assert.Equal(6, CNetworkManager.Leaderboards.Count);
        Assert.Equal(new List<string>() { "Nebula Office Suite", "Trailblazer Laptop X2", "Echo Wave Headset" }, t_lstTheirs);

        // Results per product: attempts and best score; a product never played answers an error.
        int t_nCount = 0;
        CQuizResults t_Results = null;
        // The asserts follow with no wait, so the callback is expected to have run before
        // vGetQuizResults returns.
        CNetworkManager.vGetQuizResults("Classic Desk Phone", delegate(CQuizResults p_Results, int p_nCount) { t_Results = p_Results; t_nCount = p_nCount; }, null);
        Assert.Equal(2, t_nCount);
        Assert.Equal(35f, t_Results.rTotalScore);
        string t_strError = null;
        CNetworkManager.vGetQuizResults("Starfall Saga", null, delegate(string p_strHeader, string p_strText) { t_strError = p_strHeader; });
        Assert.Equal("NETWORK ERROR", t_strError);
        // Four products have results, and Starfall Saga is not among them.
        Assert.Equal(4, CNetworkManager.QuizResults.Count);
    }

    [Fact]
    public void CallsWithoutALoginOrForAnUnknownUserAnswerNothing()
    {
        vRun("wait 0.1");
        string t_strError = null;
        // Without a login, the error callback is expected to run before the call returns.
        CNetworkManager.vGetProducts(null, delegate(string p_strHeader, string p_strText) { t_strError = p_strHeader; });
        Assert.Equal("Server Error", t_strError);

        bool t_fDone = false;
        List<string> t_lstQuizzes = null;
        // Without a login the team read still completes, just with an empty list. An unknown user
        // gets an empty quiz list, not null, and the bad entry is written to the log.
        CNetworkManager.vGetTeam(delegate { t_fDone = true; }, null);
        CNetworkManager.vGetUserQuizzes("nobody", delegate(List<string> p_lstQuizzes) { t_lstQuizzes = p_lstQuizzes; }, null);
        vWaitUntil(delegate { return t_fDone && t_lstQuizzes != null; });
        Assert.Empty(CNetworkManager.Team);
        Assert.Empty(t_lstQuizzes);
        Assert.True(fLogged("Bad Quiz Result Data Entry"));
    }
}
