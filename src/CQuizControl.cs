/*
 * Runs one quiz as a chain of questions. vNextQuestion finds the next supported entry in
 * CGlobals.InterimData.OpenQuiz, copies the matching template, loads it and starts it through
 * coAsk. The public timer, score and animation methods are called from outside this file while
 * m_Question runs. When the list runs out, vFinishQuiz shows the results screen and saves. The
 * question index, results and open quiz live in CGlobals.InterimData and are shared with the rest
 * of the app. Instance and ResultsScreen are set in Awake, so they are ready before any Start
 * runs.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class CQuizControl : CBaseComponent {
  public static CQuizControl Instance { get; private set; }
  public static float Timer { get; private set; }
  public static CResultsScreen ResultsScreen { get; private set; }

  public CStandardQuestion StandardPrefab;
  public CMultipleQuestion MultiplePrefab;
  public CSortQuestion SortPrefab;
  public CImageQuestion ImagePrefab;
  public CResultsScreen Results;

  public UITexture BackgroundTexture;
  public UILabel QuestionLabel;
  public UILabel TimerLabel;
  public UILabel QuestionScoreLabel;
  public UILabel PointsLabel;
  // indexed by EQuizWrapperAnim
  public TweenPosition[] AnimTweens = new TweenPosition[3];

  private CBaseQuestion m_Question;
  private bool m_fTransitioning = false;


  void Awake() {
    Instance = this;
    ResultsScreen = Results;
  }

  void Start() {
    // Timer is static and outlives the scene, so each quiz resets it.
    Timer = 0;
    PointsLabel.text = "0";
    BackgroundTexture.mainTexture = CGlobals.InterimData.OpenRegistry.BackgroundImage;
    ResultsScreen.gameObject.SetActive(false);

    vNextQuestion();
  }


  //
  // QUESTIONS
  //

  public void vNextQuestion() {
    if (m_Question != null) {
      // The previous question's object goes before the next is added.
      Destroy(m_Question._gameobject);
    }

    List<CQuestionInfo> questions = CGlobals.InterimData.OpenQuiz.lstQuestions;
    CBaseQuestion prefab = null;
    // Unsupported types are skipped by advancing the index. Once the index reaches the count,
    // prefab stays null and the quiz finishes.
    while (prefab == null && CGlobals.InterimData.QuestionIndex < questions.Count) {
      switch (questions[CGlobals.InterimData.QuestionIndex].eType) {
        case EQuestionType.Standard:
          prefab = StandardPrefab;
          break;
        case EQuestionType.Multiple:
          prefab = MultiplePrefab;
          break;
        case EQuestionType.Sort:
          prefab = SortPrefab;
          break;
        case EQuestionType.Recognize:
          prefab = ImagePrefab;
          break;
        default:
          ++CGlobals.InterimData.QuestionIndex;
          break;
      }
    }
    if (prefab == null) {
      vFinishQuiz();
      return;
    }

    GameObject newQuestion = NGUITools.AddChild(gameObject, prefab._gameobject);
    newQuestion.SetActive(true);
    m_Question = newQuestion.GetComponent<CBaseQuestion>();
    m_Question.fLoadData(questions[CGlobals.InterimData.QuestionIndex], CGlobals.InterimData.QuestionIndex);
    // The index advances after loading. fLoadData gets this question's zero-based position, and
    // the index then points at the next one.
    ++CGlobals.InterimData.QuestionIndex;
    StartCoroutine(coAsk(m_Question));
  }

  IEnumerator coAsk(CBaseQuestion p_Question) {
    // its own Start runs first and sets it Inactive
    yield return null;
    p_Question.vChangeState(CBaseQuestion.EQuestionState.Preparing);
    // Both states are entered in the same frame, Preparing first.
    p_Question.vChangeState(CBaseQuestion.EQuestionState.Asking);
  }


  //
  // TIMERS AND SCORE
  //

  public void vSetAskingTimer(string p_strQuestion, uint p_unTime) {
    QuestionLabel.text = p_strQuestion;
    TimerLabel.text = p_unTime.ToString();
  }

  public void vStartAskingTimer(string p_strQuestion, uint p_unTime) {
    // Counts the uint seconds down as a float by each frame's delta and shows the ceiling, so 2.5
    // s left shows 3.
    StartCoroutine(coAskingTimer(m_Question, p_unTime));
  }

  IEnumerator coAskingTimer(CBaseQuestion p_Question, float p_rTime) {
    while (p_rTime > 0) {
      TimerLabel.text = Mathf.CeilToInt(p_rTime).ToString();
      yield return null;
      p_rTime -= Time.deltaTime;
    }
    p_Question.vTimeout();
  }

  public void vSetAnsweringTimer(uint p_unTime) {
    Timer = p_unTime;
    TimerLabel.text = p_unTime.ToString();
  }

  public void vStartAnsweringTimer(uint p_unTime) {
    StartCoroutine(coAnsweringTimer(m_Question));
  }

  IEnumerator coAnsweringTimer(CBaseQuestion p_Question) {
    // Ends quietly once the state leaves Answering. Time is only taken off while still answering,
    // so the frame that ended the answer costs nothing.
    while (p_Question.State == CBaseQuestion.EQuestionState.Answering) {
      if (Timer <= 0) {
        Timer = 0;
        p_Question.vTimeout();
        yield break;
      }
      TimerLabel.text = Mathf.CeilToInt(Timer).ToString();
      yield return null;
      if (p_Question.State == CBaseQuestion.EQuestionState.Answering) {
        Timer -= Time.deltaTime;
      }
    }
  }

  public void vSetQuestionScore(float p_rScore) {
    QuestionScoreLabel.text = Mathf.RoundToInt(p_rScore).ToString();
  }

  public void vAddPoints(float p_rScore) {
    // Answer time is rAnswerTime minus the time left, so 20 allowed with 12.5 left records 7.5.
    CGlobals.InterimData.QuizResults.vAddQuestionResult(p_rScore, m_Question.rAnswerTime - Timer);
    PointsLabel.text = Mathf.RoundToInt(CGlobals.InterimData.QuizResults.rTotalScore).ToString();
  }

  public void vPlayAnim(EQuizWrapperAnim p_eAnim) {
    // The enum value indexes the array directly, so AnimTweens must follow EQuizWrapperAnim's
    // order.
    TweenPosition tween = AnimTweens[(int)p_eAnim];
    tween.tweenFactor = 0;
    tween.PlayForward();
  }


  //
  // RESULTS
  //

  void vFinishQuiz() {
    CQuizResults results = CGlobals.InterimData.QuizResults;
    results.UID = CNetworkManager.UserInfo.UID;
    results.PID = CGlobals.InterimData.OpenRegistry.DocID;

    ResultsScreen.gameObject.SetActive(true);
    ResultsScreen.vShowTotals(results);

    // nothing is called back when no attempts are left
    CNetworkManager.vSaveQuizResult(results, delegate {
      // Only challenges need a second save. The rounded score, e.g. 87.6 to 88, goes to the
      // challenger side when outgoing, otherwise to the recipient side.
      if (CGlobals.InterimData.QuizType != EQuizType.Challenge) {
        return;
      }
      CChallengeEntry challenge = CGlobals.InterimData.OpenChallenge;
      if (challenge.fOutgoing) {
        challenge.nChallengerScore = Mathf.RoundToInt(results.rTotalScore);
      }
      else {
        challenge.nRecipientScore = Mathf.RoundToInt(results.rTotalScore);
      }
      CNetworkManager.vSaveChallenge(challenge, null, vSaveFailed);
    }, vSaveFailed);
  }

  void vSaveFailed(string p_strHeader, string p_strError) {
    CPopupOne.vOpen(p_strHeader, p_strError, string.Empty, null, false);
  }

  public void vBackPressed() {
    // Repeated back presses load the menu only once.
    if (m_fTransitioning) {
      return;
    }

    m_fTransitioning = true;
    CTools.vLoadScene("scn_Menu");
  }
}
