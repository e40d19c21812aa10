/*
 * Checks the challenge features end to end. Each test logs in through the app and drives it with
 * host commands: clicks, method calls and popup buttons. It then compares what the menu lists and
 * popups show with the challenge records the gateway returns. Popups are found by generated names
 * ("+ P1: ", "+ P3: ", "+ PL: " plus the header). Every wait steps frames through vWaitUntil, so a
 * state that never arrives fails with "timed out" instead of hanging. A played quiz's score is
 * read from CGlobals.InterimData.QuizResults and then polled for in the gateway's getchallenges
 * answer.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class CChallengeTests : CQuizPlay
{
    /// <summary>
    /// Quotes the path, as the host commands in these tests do for every name that holds spaces,
    /// such as "+ P3: YOU'VE BEEN CHALLENGED!".
    /// </summary>
    static string strQuoted(Component p_Target)
    {
        return "\"" + CHost.strPath(p_Target.gameObject) + "\"";
    }

    /// <summary>
    /// Keeps only children whose own active flag is set (activeSelf, not activeInHierarchy), in
    /// sibling order, so hidden rows of a table are not counted.
    /// </summary>
    static List<Transform> lstActive(Component p_Parent)
    {
        var t_lstChildren = new List<Transform>();
        for (int i = 0; i < p_Parent.transform.childCount; i++)
        {
            if (p_Parent.transform.GetChild(i).gameObject.activeSelf)
            {
                t_lstChildren.Add(p_Parent.transform.GetChild(i));
            }
        }
        return t_lstChildren;
    }

    // The listings of a menu table or grid, in their order.
    static List<CChallengeQuizListing> lstListings(Component p_Table)
    {
        // Each active row maps to its CChallengeQuizListing; a row without that component gives a
        // null entry rather than being dropped.
        return lstActive(p_Table).ConvertAll(delegate(Transform p_Child) { return p_Child.GetComponent<CChallengeQuizListing>(); });
    }

    static T popupOpen<T>(string p_strName) where T : CPopup
    {
        // fExists matches only active objects, by name or full path, so this waits until the popup
        // is shown, and fails after vWaitUntil's default 60 seconds of game time.
        vWaitUntil(delegate { return fExists(p_strName); });
        return Find(p_strName).GetComponent<T>();
    }

    static void vSelect(string p_strHeader, string p_strOption, params string[] p_astrOptions)
    {
        // Popup-list names are "+ PL: " plus the header, e.g. "+ PL: SELECT A QUIZ".
        CPopupList t_Popup = popupOpen<CPopupList>("+ PL: " + p_strHeader);
        var t_lstOptions = new List<string>();
        foreach (Transform t_Option in lstActive(t_Popup.OptionTable))
        {
            t_lstOptions.Add(t_Option.name);
        }
        // Sorted before comparing, so callers must pass the expected options already sorted, e.g.
        // "Echo Wave Headset", "Nebula Office Suite", "Trailblazer Laptop X2"; the chosen option
        // is a separate argument.
        t_lstOptions.Sort();
        Assert.Equal(p_astrOptions, t_lstOptions);
        // Selects by handing vSelectOption the path of the option row: the popup's path,
        // "/OptionTable/" and the option's name, e.g. ".../OptionTable/theo.brandt".
        vRun("call " + strQuoted(t_Popup) + " vSelectOption \"" + CHost.strPath(t_Popup.gameObject) + "/OptionTable/" + p_strOption + "\"");
    }

    // The gateway's newest challenge between the two users over the product. Asked as theo.brandt (u1002), who
    // plays in none of these tests: the gateway reads a challenge answer from the player's last request.
    static JsonObject jsonChallenge(string p_strChallenger, string p_strPID, string p_strRecipient)
    {
        JsonObject t_Newest = null;
        // Each matching entry overwrites the one before, so the match latest in the gateway's
        // array is returned; null means no challenge between these two over that product yet.
        foreach (JsonNode t_Entry in jsonGateway("r=getchallenges&z=u1002"))
        {
            if ((string)t_Entry["CID"] == p_strChallenger && (string)t_Entry["PID"] == p_strPID && (string)t_Entry["RID"] == p_strRecipient)
            {
                t_Newest = t_Entry.AsObject();
            }
        }
        return t_Newest;
    }

    void vToChallenges()
    {
        vToMenu();
        vOpenChallenges();
    }

    // Opens the challenges panel once the menu is back and lists its three challenges.
    void vOpenChallenges()
    {
        // It waits for exactly three listings, not just for the menu. That keeps
        // vChallengesPressed from running before the table is filled, which matters when the
        // declining test returns here from a quiz.
        vWaitUntil(delegate { return fOnScreen<CMenuScreen>() && !fOnScreen<SMTransition>() && lstListings(CMenuScreen.Instance.ChallengesTable).Count == 3; });
        vRun("call Menu vChallengesPressed");
    }

    void vPlayAndWaitSent(string p_strChallenger, string p_strPID, string p_strRecipient, string p_strScore)
    {
        vPlay(EAnswer.Right, CQuestionInfo.EQuestionType.Standard);
        // Rounded to the whole number the gateway field is compared with, e.g. 37.6 becomes 38;
        // requiring it above zero keeps it apart from the 0 a decline sends.
        int t_nScore = Mathf.RoundToInt(CGlobals.InterimData.QuizResults.rTotalScore);
        Assert.True(t_nScore > 0);
        // Polls the gateway each frame until the newest matching challenge holds this score in the
        // named field (RECS or CHS), so the test waits for the send itself, not just the end of
        // the quiz.
        vWaitUntil(delegate
        {
            JsonObject t_Challenge = jsonChallenge(p_strChallenger, p_strPID, p_strRecipient);
            return t_Challenge != null && (int)t_Challenge[p_strScore] == t_nScore;
        });
    }

    [Fact]
    public void ListsShowOpenYoursAndOldWithResultsOfFinishedAndWaiting()
    {
        vToChallenges();
        // The grid holds one listing, for Trailblazer Laptop X2, the challenge the accepting and
        // declining tests answer.
        List<CChallengeQuizListing> t_lstOpen = lstListings(CMenuScreen.Instance.OpenChallengesGrid);
        Assert.Single(t_lstOpen);
        Assert.Equal("Trailblazer Laptop X2", t_lstOpen[0].DescriptionLabel.text);
        List<CChallengeQuizListing> t_lstAll = lstListings(CMenuScreen.Instance.ChallengesTable);
        string[] t_astrProducts = { "Trailblazer Laptop X2", "Nebula Office Suite", "Echo Wave Headset" };
        for (int i = 0; i < 3; i++)
        {
            // Row names begin with their index and a space ("0 ", "1 ", "2 "), so this also checks
            // the order of the three rows.
            Assert.StartsWith(i + " ", t_lstAll[i].name);
            Assert.Equal(t_astrProducts[i], t_lstAll[i].DescriptionLabel.text);
            Assert.Equal("theo.brandt", t_lstAll[i].NameLabel.text);
        }
        // The third row is a finished challenge mara.quill won, so only its win icon shows; the
        // popup below gives its scores, 45 to 30.
        Assert.True(t_lstAll[2].WinIcon.gameObject.activeSelf && !t_lstAll[2].LossIcon.gameObject.activeSelf);

        vRun("click " + strQuoted(t_lstAll[2]));
        CPopupOne t_Popup = popupOpen<CPopupOne>("+ P1: CHALLENGE RESULTS");
        Assert.Equal("The winner is [0972AC]mara.quill[-]!\n\ntheo.brandt - 30\nmara.quill - 45", t_Popup.BodyLabel.text);
        vRun("call " + strQuoted(t_Popup) + " vButton1", "click " + strQuoted(t_lstAll[1]));
        // The second row is a challenge theo.brandt has not played yet, so its body shows ??? for
        // his score.
        t_Popup = popupOpen<CPopupOne>("+ P1: ACTIVE CHALLENGE");
        Assert.Equal("Waiting for [0972AC]theo.brandt[-] to complete their turn.\n\nmara.quill - 38\ntheo.brandt - ???", t_Popup.BodyLabel.text);
    }

    [Fact]
    public void AcceptingPlaysTheChallengeQuizAndSendsItsScore()
    {
        vToChallenges();
        // Button 1 of the challenged popup accepts: the challenge quiz starts with its product as
        // the open quiz.
        vRun("click " + strQuoted(lstListings(CMenuScreen.Instance.OpenChallengesGrid)[0]));
        vRun("call \"+ P3: YOU'VE BEEN CHALLENGED!\" vButton1");
        vWaitUntil(delegate { return fOnScreen<CQuizControl>(); });
        Assert.Equal(EQuizType.Challenge, CGlobals.InterimData.QuizType);
        Assert.Equal("Trailblazer Laptop X2", CGlobals.InterimData.OpenQuiz.strName);
        // mara.quill's score lands in RECS of the challenge from u1002 to u1001; CHS still holds
        // 40 afterwards, so answering leaves the other score untouched.
        vPlayAndWaitSent("u1002", "P1002", "u1001", "RECS");
        Assert.Equal(40, (int)jsonChallenge("u1002", "P1002", "u1001")["CHS"]);
    }

    [Fact]
    public void DecliningFromTheChallengesPanelSendsZeroAndDropsItsListings()
    {
        // The quiz played from its listing first is no answer to the challenge.
        vToMenu();
        vWaitUntil(delegate { return fExists("Trailblaze"); });
        // "Trailblaze" is the menu's listing for the quiz over P1002, the product of the open
        // challenge, played here outside the challenge.
        vRun("call Trailblaze vBeginPressed");
        vPlay(EAnswer.Right, CQuestionInfo.EQuestionType.Standard);
        // Waits until the gateway has recorded that play for P1002 (QC of 2) before leaving the
        // quiz.
        vWaitUntil(delegate { return (int)jsonFind(jsonGateway("r=getquizresults&z=u1001"), "PID", "P1002")["QC"] == 2; });
        vRun("call Quiz vBackPressed");
        vOpenChallenges();
        // Row 0 of the table is the open challenge, the same one the grid shows.
        vRun("click " + strQuoted(lstListings(CMenuScreen.Instance.ChallengesTable)[0]));
        vRun("call \"+ P3: YOU'VE BEEN CHALLENGED!\" vButton2");
        // Button 2 declines, which the gateway records as a RECS of 0.
        vWaitUntil(delegate { return (int)jsonChallenge("u1002", "P1002", "u1001")["RECS"] == 0; });
        // The short wait lets the menu catch up before the lists are counted: none left open and
        // two of the three rows remaining.
        vRun("wait 0.1");
        Assert.Empty(lstListings(CMenuScreen.Instance.OpenChallengesGrid));
        Assert.Equal(2, lstListings(CMenuScreen.Instance.ChallengesTable).Count);
    }

    [Fact]
    public void NewChallengeDeclinesAndChallengesTheChallengerBack()
    {
        vToChallenges();
        vRun("click " + strQuoted(lstListings(CMenuScreen.Instance.OpenChallengesGrid)[0]));
        // Button 3 declines and opens the quiz picker for a challenge back at theo.brandt.
        vRun("call \"+ P3: YOU'VE BEEN CHALLENGED!\" vButton3");
        vSelect("SELECT A QUIZ", "Trailblazer Laptop X2", "Echo Wave Headset", "Nebula Office Suite", "Trailblazer Laptop X2");
        // Checked without waiting: by the time a quiz is picked, the decline already shows as RECS
        // 0 at the gateway.
        Assert.Equal(0, (int)jsonChallenge("u1002", "P1002", "u1001")["RECS"]);
        vWaitUntil(delegate { return fOnScreen<CQuizControl>(); });
        // fOutgoing marks the quiz as mara.quill's own challenge, so its score goes into CHS of a
        // new challenge from u1001 to u1002.
        Assert.True(CGlobals.InterimData.OpenChallenge.fOutgoing);
        vPlayAndWaitSent("u1001", "P1002", "u1002", "CHS");
        // The new challenge's RECS is -1, like the newly created one in the next test.
        Assert.Equal(-1, (int)jsonChallenge("u1001", "P1002", "u1002")["RECS"]);
    }

    [Fact]
    public void CreatingOneGoesTeammateCommonQuizQuizAndSendsIt()
    {
        vToMenu();
        vRun("call Menu vCreateChallenge");
        // The target list offers only theo.brandt; the quiz list then offers the three products.
        vSelect("SELECT YOUR TARGET", "theo.brandt", "theo.brandt");
        vSelect("SELECT A QUIZ", "Nebula Office Suite", "Echo Wave Headset", "Nebula Office Suite", "Trailblazer Laptop X2");
        vWaitUntil(delegate { return fOnScreen<CQuizControl>(); });
        Assert.Equal("Nebula Office Suite", CGlobals.InterimData.OpenQuiz.strName);
        vPlayAndWaitSent("u1001", "P1001", "u1002", "CHS");
        // A new one opened beside the one that waits on the same quiz.
        JsonArray t_Theirs = jsonGateway("r=getchallenges&z=u1002");
        // Four entries for theo.brandt, one more than the three the menu lists at the start; index
        // 1 has RECS still at -1.
        Assert.Equal(4, t_Theirs.Count);
        Assert.Equal(-1, (int)t_Theirs[1]["RECS"]);
    }

    [Fact]
    public void NoCommonQuizAndNoTeammatePopups()
    {
        vToMenu("sam.reyes", "reyes-921");
        vRun("call Menu vCreateChallenge");
        // sam.reyes and ivy.okafor share no quiz, so picking ivy.okafor brings up NO QUIZZES in
        // place of the quiz list.
        vSelect("SELECT YOUR TARGET", "ivy.okafor", "ivy.okafor");
        CPopupOne t_Popup = popupOpen<CPopupOne>("+ P1: NO QUIZZES");
        vRun("call " + strQuoted(t_Popup) + " vButton1");
        vRun("call Menu vLogoutPressed");
        // omar.haddad has no teammates, so vCreateChallenge shows NO TEAMMATES; the last assert
        // checks, right after that popup appears, that the target list never opened.
        vToMenu("omar.haddad", "haddad-612");
        vRun("call Menu vCreateChallenge");
        popupOpen<CPopupOne>("+ P1: NO TEAMMATES");
        Assert.False(fExists("+ PL: SELECT YOUR TARGET"));
    }
}
