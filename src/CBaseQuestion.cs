/*
 * Drives one quiz question through a fixed sequence of states, and leaves answer layout, checking,
 * scoring and reporting to subclasses through four abstract methods. vChangeState is the one place
 * where each state's side effects run: it calls the matching CQuizControl methods for timers,
 * animations and score, plays the entry or exit tween, and shows the object only while not
 * Inactive. Transitions chain through vTimeout (Asking to Entering, Answering to Checking,
 * Checking to Exiting), the entry tween's finish (Entering to Answering) and the exit tween's
 * finish (back to Inactive, then vNextQuestion). Update refreshes the live score while answering
 * and counts down the result display while checking.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class CBaseQuestion : CBaseComponent {
    //types
    public enum EQuestionState {
        Inactive,
        Preparing,
        Asking,
        Entering,
        Answering,
        Checking,
        Exiting
    }

    //references
    public AudioClip CorrectSound;
    public AudioClip IncorrectSound;
    public UILabel  HeaderLabel;
    public UIPlayTween EntryTween;
    public UIPlayTween ExitTween;

    //properties
    //state
    public EQuestionState State { get; protected set; }
    //[duration]
    public float rAskTime {
        get { return m_Question.unQuestionTime; }
    }
    public float rAnswerTime {
        get { return m_Question.unAnswerTime; }
    }

    public CQuestionInfo Question {
        get { return m_Question; }
    }
    public int nIndex {
        get { return m_nIndex; }
    }

    //tweakables
    public  float AnswerDisplayTime = 2;
    //lookups
    public  List<UIToggle> AnswerButtons = new List<UIToggle>();
    public  List<UILabel>  AnswerLabels  = new List<UILabel>();
    public  List<UISprite> AnswerChecks  = new List<UISprite>();

    //storage
    protected CQuestionInfo m_Question;
    protected int  m_nIndex;

    /// <summary>
    /// Number of answer slots in use; subclasses recompute it in fLoadData and loop over this many
    /// buttons, labels and checks.
    /// </summary>
    protected int   m_nSlotsNeeded = 4;
    /// <summary>
    /// Seconds left to show the checked result; set to AnswerDisplayTime on entering Checking and
    /// counted down in Update.
    /// </summary>
    protected float m_rTimer;

    protected abstract bool  fCheckCorrect();
    protected abstract void  vHighlightCorrect();
    protected abstract float rCalcScore(bool p_fCorrect);
    protected abstract void  vSendResult();

    //Unity Callbacks
    protected virtual void Start() {
        // Registered once, so the tween finishes move Entering to Answering and Exiting to
        // Inactive; starting Inactive hides the object until a question is started.
        EventDelegate.Add(EntryTween.onFinished, vEntryFinished);
        EventDelegate.Add(ExitTween.onFinished, vExitFinished);
        vChangeState(EQuestionState.Inactive);
    }
    protected virtual void Update() {
        switch(State) {
        // While answering, the shared score display shows what a correct answer would earn at this
        // moment, which drops as the subclass rCalcScore tiers step down.
        case EQuestionState.Answering:
            CQuizControl.Instance.vSetQuestionScore(rCalcScore(true));
            break;
        case EQuestionState.Checking:
            // Only Checking is timed here; reaching 0 calls vTimeout, which moves to Exiting, so
            // with AnswerDisplayTime 2 the result stays up about two seconds.
            if(m_rTimer > 0) {
                m_rTimer -= Time.smoothDeltaTime;
                if(m_rTimer <= 0)
                    vTimeout();
            }
            break;
        }
    }


    //Setup
    public virtual bool fLoadData(CQuestionInfo p_Question, int p_nIndex) {
        if(p_Question == null)
            throw new MissingReferenceException("p_Question is NULL");

        m_Question  = p_Question;
        m_nIndex    = p_nIndex;
        // Index plus at most five characters of the question text; the Min keeps Substring in
        // range for short text, so index 3 with "Name a" gives "3 Name ".
        _gameobject.name = (m_nIndex + " " + m_Question.strQuestion.Substring(0, Mathf.Min(5, m_Question.strQuestion.Length)));
        return true;
    }

    //State Functions
    public virtual void vChangeState(EQuestionState p_eState) {
        // Subclass overrides call this first and then switch on State, so it must be set before
        // anything else.
        State = p_eState;

        switch(State) {
        case EQuestionState.Inactive:
            break;
        case EQuestionState.Preparing:
            CQuizControl.Instance.vSetAskingTimer(m_Question.strQuestion, m_Question.unQuestionTime);
            // The first question (index 0) skips the show animation.
            if(m_nIndex > 0)
                CQuizControl.Instance.vPlayAnim(EQuizWrapperAnim.ShowQuestion);
            break;
        case EQuestionState.Asking:
            CQuizControl.Instance.vStartAskingTimer(m_Question.strQuestion, m_Question.unQuestionTime);
            break;
        case EQuestionState.Entering:
            EntryTween.PlayForward();
            CQuizControl.Instance.vPlayAnim(EQuizWrapperAnim.ToAnswer);
            CQuizControl.Instance.vSetAnsweringTimer(m_Question.unAnswerTime);
            // Before answering starts, the display previews the rounded full score.
            CQuizControl.Instance.vSetQuestionScore(rMaxScore());
            break;
        case EQuestionState.Answering:
            CQuizControl.Instance.vStartAnsweringTimer(m_Question.unAnswerTime);
            break;
        case EQuestionState.Checking:
            // Correctness is decided once and reused; points are added only when correct, and
            // vSendResult runs last, after highlighting.
            bool bCorrect = fCheckCorrect();
            float rScore = rCalcScore(bCorrect);
            vHighlightCorrect();
            HeaderLabel.text = bCorrect ? "Correct!" : "Wrong!";
            HeaderLabel.color = bCorrect ? new Color32(94, 196, 12, 255) : new Color32(221, 44, 0, 255);
            m_rTimer = AnswerDisplayTime;
            AudioSource.PlayClipAtPoint(bCorrect ? CorrectSound : IncorrectSound, _transform.position, CGlobals.SFXVolume);
            CQuizControl.Instance.vSetQuestionScore(rScore);
            if(bCorrect)
                CQuizControl.Instance.vAddPoints(rScore);
            vSendResult();
            break;
        case EQuestionState.Exiting:
            CQuizControl.Instance.vPlayAnim(EQuizWrapperAnim.HideQuestion);
            ExitTween.PlayForward();
            break;
        }
        // Runs after the switch for every state, so only Inactive hides the object.
        _gameobject.SetActive(State != EQuestionState.Inactive);
    }

    protected virtual float rMaxScore() {
        // Share of the quiz weight times the quiz maximum, clamped at 0 and rounded; weight 2 of
        // total 10 with maximum 1000 gives 200.
        float score = m_Question.rPointWeight / CGlobals.InterimData.OpenQuiz.rTotalWeight;
        score = score * CGlobals.InterimData.OpenQuiz.unMaxScore;
        return Mathf.Round(Mathf.Clamp(score, 0, float.MaxValue));
    }

    /// <summary>
    /// A timeout in any other state is ignored.
    /// </summary>
    public virtual void vTimeout() {
        switch(State) {
        case EQuestionState.Asking:
            vChangeState(EQuestionState.Entering);
            break;
        case EQuestionState.Answering:
            vChangeState(EQuestionState.Checking);
            break;
        case EQuestionState.Checking:
            vChangeState(EQuestionState.Exiting);
            break;
        }
    }

    public virtual void vEntryFinished() {
        vChangeState(EQuestionState.Answering);
    }
    /// <summary>
    /// Deactivates first, then asks the quiz controller for the next question.
    /// </summary>
    public virtual void vExitFinished() {
        vChangeState(EQuestionState.Inactive);
        CQuizControl.Instance.vNextQuestion();
    }

}
