/*
 * Plays quizzes end to end through the running app. CQuizPlay acts as the player: questionNext
 * polls the engine for the question now taking answers, vAnswer taps answers chosen against that
 * question's correct list, and jsonGateway with jsonFind read results straight from the gateway
 * over HTTP. CQuizTests opens quizzes from the menu and walks them question by question until
 * questionNext returns null at the results screen. Along the way it adds up the expected score
 * from each question's point weight, then checks the totals, the result cards and the gateway's QC
 * and HS fields. The tests share static state in CQuizControl, CGlobals.InterimData and
 * CNetworkManager.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// Plays quizzes as the player would: waits for each question to take answers and taps them.
public abstract class CQuizPlay : CAppTest
{
    /// <summary>
    /// None leaves every question unanswered until it ends by itself.
    /// </summary>
    protected enum EAnswer
    {
        Right,
        Wrong,
        None
    }

    // A list the gateway stand-in answers over HTTP ("r=getquizresults&z=u1001").
    protected static JsonArray jsonGateway(string p_strQuery)
    {
        using (HttpClient t_Client = new HttpClient())
        {
            // Blocks on the request through Result. The reply must be JSON whose "root" member is
            // an array.
            return JsonNode.Parse(t_Client.GetStringAsync(CHost.Gateway.Url + "?" + p_strQuery).Result)["root"].AsArray();
        }
    }

    protected static JsonObject jsonFind(JsonArray p_List, string p_strKey, string p_strValue)
    {
        // Returns the first entry whose p_strKey equals p_strValue as a string, or null when none
        // does; the tournament test polls for that null to go away.
        foreach (JsonNode t_Entry in p_List)
        {
            if ((string)t_Entry[p_strKey] == p_strValue)
            {
                return t_Entry.AsObject();
            }
        }
        return null;
    }

    // The question that takes answers now, or null once the results show.
    protected static CBaseQuestion questionNext()
    {
        CBaseQuestion t_Question = null;
        vWaitUntil(delegate
        {
            // While the quiz screen is absent or a transition is running, keep polling, so a
            // question is never taken mid-fade.
            if (!fOnScreen<CQuizControl>() || fOnScreen<SMTransition>())
            {
                return false;
            }
            foreach (GameObject t_Object in Engine.Objects)
            {
                // Skips null and inactive objects; only active ones are checked for a question
                // component.
                CBaseQuestion t_Found = (t_Object != null && t_Object.activeInHierarchy) ? t_Object.GetComponent<CBaseQuestion>() : null;
                if (t_Found != null && t_Found.State == CBaseQuestion.EQuestionState.Answering)
                {
                    t_Question = t_Found;
                    return true;
                }
            }
            // No question is answering: stop only once the results screen is active, which leaves
            // t_Question null. Otherwise keep polling, since the quiz is between questions.
            return CQuizControl.ResultsScreen.gameObject.activeSelf;
        });
        return t_Question;
    }

    static void vClick(Component p_Target)
    {
        vRun("click \"" + CHost.strPath(p_Target.gameObject) + "\"");
    }

    // Taps a right or a wrong answer (Sort: right only) on every question of p_eType, leaves the others unanswered.
    protected static void vPlay(EAnswer p_eAnswer, params CQuestionInfo.EQuestionType[] p_aTypes)
    {
        for (CBaseQuestion t_Question = questionNext(); t_Question != null; t_Question = questionNext())
        {
            // A question that is not to be answered is waited out until it leaves Answering, so
            // the next questionNext cannot return it again.
            if (System.Array.IndexOf(p_aTypes, t_Question.Question.eType) < 0 || p_eAnswer == EAnswer.None)
            {
                vWaitUntil(delegate { return t_Question.State != CBaseQuestion.EQuestionState.Answering; });
                continue;
            }
            vAnswer(t_Question, p_eAnswer == EAnswer.Right);
        }
    }

    protected static void vAnswer(CBaseQuestion p_Question, bool p_fRight)
    {
        List<string> t_lstRight = p_Question.Question.lstCorrectAnswers;
        switch (p_Question.Question.eType)
        {
            // Sort ignores p_fRight. Each answer's button, found by its label text, is dragged to
            // the target index stored in dictSortAnswers, then the question is submitted.
            case CQuestionInfo.EQuestionType.Sort:
                CSortQuestion t_Sort = (CSortQuestion)p_Question;
                foreach (KeyValuePair<string, int> t_Pair in t_Sort.Question.dictSortAnswers)
                {
                    int t_nLabel = t_Sort.AnswerLabels.FindIndex(delegate(UILabel p_Label) { return p_Label.text == t_Pair.Key; });
                    vRun("drag \"" + CHost.strPath(t_Sort.AnswerButtons[t_nLabel].gameObject) + "\" " + t_Pair.Value);
                }
                vClick(t_Sort.SubmitButton);
                break;
            case CQuestionInfo.EQuestionType.Multiple:
                // Taps every visible button whose label's correctness matches p_fRight, then
                // submits. For example, with correct {a} and a, b, c shown, right taps a while
                // wrong taps b and c.
                for (int i = 0; i < p_Question.AnswerButtons.Count; i++)
                {
                    if (p_Question.AnswerButtons[i].gameObject.activeSelf && t_lstRight.Contains(p_Question.AnswerLabels[i].text) == p_fRight)
                    {
                        vClick(p_Question.AnswerButtons[i]);
                    }
                }
                vClick(((CMultipleQuestion)p_Question).SubmitButton);
                break;
            default:
                // Taps the first non-empty label whose correctness matches p_fRight.
                int t_nAnswer = p_Question.AnswerLabels.FindIndex(delegate(UILabel p_Label) { return p_Label.text != string.Empty && t_lstRight.Contains(p_Label.text) == p_fRight; });
                vClick(p_Question.AnswerButtons[t_nAnswer]);
                break;
        }
        // Any tap or submit must move the question into Checking at once.
        Assert.Equal(CBaseQuestion.EQuestionState.Checking, p_Question.State);
    }

    protected static string strActiveCard()
    {
        string t_strCard = null;
        // CardTable.children may hold at most one card, even though the transform holds one per
        // card.
        foreach (Transform t_Card in CQuizControl.ResultsScreen.CardTable.children)
        {
            Assert.Null(t_strCard);
            t_strCard = t_Card.name;
        }
        return t_strCard;
    }
}

public class CQuizTests : CQuizPlay
{
    // Logs in and opens the Nebula Office Suite quiz from its listing.
    void vBeginNebula()
    {
        // "Nebula Off" is the name of the quiz's listing object; its vBeginPressed starts the
        // quiz.
        vToMenu();
        vWaitUntil(delegate { return fExists("Nebula Off"); });
        vRun("call \"Nebula Off\" vBeginPressed");
        vWaitUntil(delegate { return fOnScreen<CQuizControl>() && !fOnScreen<SMTransition>(); });
    }

    [Fact]
    public void QuizOfEveryTypeShowsCardsAndTotalsAndLogsItsResults()
    {
        vBeginNebula();
        // The quiz background is the software background.
        Assert.Equal("bg_software.png", CQuizControl.Instance.BackgroundTexture.mainTexture.name);
        // Supplies rTotalWeight and unMaxScore for the expected points.
        CQuizEntry t_Quiz = CGlobals.InterimData.OpenQuiz;

        // Standard and Sort right, Multiple wrong, Recognize unanswered, Listen skipped.
        float t_rExpected = 0;
        var t_lstTypes = new List<CQuestionInfo.EQuestionType>();
        for (CBaseQuestion t_Question = questionNext(); t_Question != null; t_Question = questionNext())
        {
            CQuestionInfo.EQuestionType t_eType = t_Question.Question.eType;
            t_lstTypes.Add(t_eType);
            // The timer label starts at the question's full answer time.
            Assert.Equal(t_Question.rAnswerTime, float.Parse(strText("UIRoot/Quiz/TimerLabel")));
            if (t_eType == CQuestionInfo.EQuestionType.Recognize)
            {
                // The untouched Recognize question must time out into Checking within 5 s, marked
                // wrong and adding no points.
                vWaitUntil(delegate { return t_Question.State == CBaseQuestion.EQuestionState.Checking; }, 5f);
                Assert.Equal("Wrong!", t_Question.HeaderLabel.text);
                continue;
            }
            // Multiple is the one type answered wrong.
            bool t_fRight = t_eType != CQuestionInfo.EQuestionType.Multiple;
            vAnswer(t_Question, t_fRight);
            Assert.Equal(t_fRight ? "Correct!" : "Wrong!", t_Question.HeaderLabel.text);
            // answered at once: the full share of the maximum score
            t_rExpected += t_fRight ? t_Question.Question.rPointWeight / t_Quiz.rTotalWeight * t_Quiz.unMaxScore : 0;
            Assert.Equal(Mathf.RoundToInt(t_rExpected).ToString(), strText("UIRoot/Quiz/PointsLabel"));
        }
        // Four questions reached Answering, yet the correct count below is out of five, because
        // the skipped question never took answers and questionNext never returned it.
        Assert.Equal(4, t_lstTypes.Count);
        Assert.True(t_rExpected > 0);

        // Totals; one card a time, swiped through and stopping at the ends.
        Assert.Equal(Mathf.RoundToInt(t_rExpected) + "/50", strText("ScoreLabel"));
        Assert.Equal("2/5", strText("CorrectLabel"));
        Assert.Equal(4, CQuizControl.ResultsScreen.CardTable.transform.childCount);
        string t_strFirst = strActiveCard();
        var t_lstSeen = new List<string>() { t_strFirst };
        // A swipe to the right on the first card leaves it in place.
        vRun("swipe \"" + t_strFirst + "\" 300");
        Assert.Equal(t_strFirst, strActiveCard());
        // Four swipes to the left walk through the cards, collecting each new name; the extra
        // swipe at the end must stay on the last card.
        for (int i = 0; i < 4; i++)
        {
            vRun("swipe \"" + strActiveCard() + "\" -300");
            if (!t_lstSeen.Contains(strActiveCard()))
            {
                t_lstSeen.Add(strActiveCard());
            }
        }
        Assert.Equal(4, t_lstSeen.Count);
        vRun("swipe \"" + strActiveCard() + "\" 100");
        Assert.Equal(t_lstSeen[3], strActiveCard());

        // Completed today.
        CQuizResults t_Results = CGlobals.InterimData.QuizResults;
        // The completion date is stored as separate year, month and day parts.
        Assert.Equal(System.DateTime.Now.Date, new System.DateTime((int)t_Results.unCompletionYear, (int)t_Results.unCompletionMonth, (int)t_Results.unCompletionDay));

        // Logged: a second attempt at Nebula, with the new best score.
        vWaitUntil(delegate { return (int)jsonFind(jsonGateway("r=getquizresults&z=u1001"), "PID", "P1001")["QC"] == 2; });
        vRun("call Quiz vBackPressed");
        vWaitUntil(delegate { return fOnScreen<CMenuScreen>() && !fOnScreen<SMTransition>(); });
    }

    [Fact]
    public void RepeatedSingleTextOrNoIncorrectAnswersShowEachDistinctAnswerOnce()
    {
        vBeginNebula();
        CQuizControl t_Quiz = CQuizControl.Instance;
        // Each case pairs an incorrect-answer field with the sorted texts that must show. A
        // repeated array, a single string and an empty array give "a b", "a b" and "a", while the
        // correct list repeats "a".
        string[,] t_astrCases = { { "[\"b\",\"b\"]", "a b" }, { "\"b\"", "a b" }, { "[]", "a" } };
        foreach (CBaseQuestion t_Prefab in new CBaseQuestion[] { t_Quiz.StandardPrefab, t_Quiz.ImagePrefab, t_Quiz.MultiplePrefab })
        {
            // The image prefab is loaded as a Recognize question.
            string t_strType = (t_Prefab == t_Quiz.StandardPrefab) ? "Standard" : (t_Prefab == t_Quiz.ImagePrefab) ? "Recognize" : "Multiple";
            for (int i = 0; i < t_astrCases.GetLength(0); i++)
            {
                // For example: {"T":"Standard","Q":"q","CA":["a","a"],"IA":["b","b"]}.
                CQuestionInfo t_Info = new CQuestionInfo("{\"T\":\"" + t_strType + "\",\"Q\":\"q\",\"CA\":[\"a\",\"a\"],\"IA\":" + t_astrCases[i, 0] + "}");
                CBaseQuestion t_Question = NGUITools.AddChild(t_Quiz.gameObject, t_Prefab._gameobject).GetComponent<CBaseQuestion>();
                // fLoadData runs on a task with a 5 s limit, so a load that never returns fails
                // with the message instead of blocking the run.
                Assert.True(Task.Run(delegate { return t_Question.fLoadData(t_Info, 0); }).Wait(5000), t_strType + " " + t_astrCases[i, 0] + " hangs");
                var t_lstShown = new List<string>();
                for (int j = 0; j < t_Question.AnswerButtons.Count; j++)
                {
                    if (t_Question.AnswerButtons[j].gameObject.activeSelf)
                    {
                        t_lstShown.Add(t_Question.AnswerLabels[j].text);
                    }
                }
                // Sorted so the comparison ignores button order.
                t_lstShown.Sort();
                Assert.Equal(t_astrCases[i, 1], string.Join(" ", t_lstShown));
            }
        }
        // A sort question keeps the first of a repeated text.
        CQuestionInfo t_Sort = new CQuestionInfo("{\"T\":\"Sort\",\"Q\":\"q\",\"SA\":[{\"I\":0,\"A\":\"x\"},{\"I\":1,\"A\":\"x\"},{\"I\":2,\"A\":\"y\"}]}");
        // dictSortAnswers maps text to index; the second "x", at index 1, is dropped.
        Assert.Equal("[x, 0] [y, 2]", string.Join(" ", t_Sort.dictSortAnswers));
    }

    [Fact]
    public void UsedUpQuizScoresLateAnswersLowAndIsNotLogged()
    {
        vToMenu();
        vWaitUntil(delegate { return fExists("Classic De"); });
        vRun("call \"Classic De\" vBeginPressed");
        // For example, a question weighing 1 out of a total of 2 adds 0.25 × 0.5 × 50 = 6.25.
        float t_rExpected = 0;
        for (CBaseQuestion t_Question = questionNext(); t_Question != null; t_Question = questionNext())
        {
            // below a third of half the time left: a quarter of the question's share
            vWaitUntil(delegate { return CQuizControl.Timer < t_Question.rAnswerTime * 0.5f * 0.33f; });
            vAnswer(t_Question, true);
            // The maximum of 50 is written out here rather than read from the quiz.
            t_rExpected += 0.25f * t_Question.Question.rPointWeight / CGlobals.InterimData.OpenQuiz.rTotalWeight * 50;
        }
        Assert.Equal(Mathf.RoundToInt(t_rExpected) + "/50", strText("ScoreLabel"));
        Assert.Equal("2/2", strText("CorrectLabel"));
        vRun("call Quiz vBackPressed");
        vWaitUntil(delegate { return fOnScreen<CMenuScreen>() && !fOnScreen<SMTransition>() && fExists("Classic De"); });
        // QC stays 2 and HS stays 35, the values the network test reads for this product, so the
        // extra attempt leaves no record.
        Assert.Equal(2, (int)jsonFind(jsonGateway("r=getquizresults&z=u1001"), "PID", "P1006")["QC"]);
        Assert.Equal(35.0, (double)jsonFind(jsonGateway("r=getquizresults&z=u1001"), "PID", "P1006")["HS"]);
    }

    [Fact]
    public void TournamentPanelShowsTheCupAndPlaysItsQuizOrHidesWhenOver()
    {
        vToMenu();
        CMenuScreen t_Menu = CMenuScreen.Instance;
        vWaitUntil(delegate { return t_Menu.TournamentImage.mainTexture != null; });
        Assert.Equal("ico_winter_cup.png", t_Menu.TournamentImage.mainTexture.name);
        Assert.Equal("Winter Know-It-All Cup", t_Menu.TournamentNameLabel.text);
        Assert.Equal("Gift card worth 50 points", t_Menu.TournamentPrizeLabel.text);
        Assert.StartsWith("11.", t_Menu.TournamentTimeLabel.text);

        // Its window closes while the menu is open: panel and button go, the button does nothing.
        JSONObject t_jsonCup = CNetworkManager.Tournament.ToJSON();
        uint t_unYear = t_jsonCup.Get("RDY", 0u);
        t_jsonCup.SetField("RDY", 2000);
        // The 1.1 s wait lets the menu react before the press, and the press must then start no
        // transition.
        vRun("wait 1.1", "call Menu vTournamentPressed", "wait 1");
        Assert.False(t_Menu.TournamentWidget.gameObject.activeSelf || t_Menu.TournamentButton.gameObject.activeSelf);
        Assert.True(fOnScreen<CMenuScreen>() && !fOnScreen<SMTransition>());

        // With RDY restored, the same press opens the tournament quiz.
        t_jsonCup.SetField("RDY", t_unYear);
        vRun("call Menu vTournamentPressed");
        vWaitUntil(delegate { return fOnScreen<CQuizControl>() && !fOnScreen<SMTransition>(); });
        Assert.Equal(EQuizType.Tournament, CGlobals.InterimData.QuizType);
        Assert.Equal("bg_tournament.png", CQuizControl.Instance.BackgroundTexture.mainTexture.name);
        vPlay(EAnswer.None);
        // The tournament has four questions, none of them answered.
        Assert.EndsWith("/4", strText("CorrectLabel"));
        // Polls until the gateway holds a result for T2001.
        vWaitUntil(delegate { return jsonFind(jsonGateway("r=getquizresults&z=u1001"), "PID", "T2001") != null; });
    }
}
