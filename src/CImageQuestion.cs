/*
 * Runs a question of type Recognize: an image plus a grid of tile sprites built under BlurHolder,
 * with up to four answers, one correct and the rest distinct incorrect texts, in a reordered
 * layout. fLoadData fills labels, marks which slot is correct and builds the tiles; while
 * Answering, Update removes tile opacity as CQuizControl.Timer falls relative to the answer time.
 * The first toggle switched on ends answering at once and moves to Checking, where the base class
 * checks, scores through the timer tiers of rCalcScore and sends the chosen text to the results
 * screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CImageQuestion : CBaseQuestion {
    //references
    public UITexture ImageTexture;
    public UISprite BlurTexture;
    public UIWidget BlurHolder;

    //tweakables
    public int BlurColumns = 10;
    public int BlurRows = 10;
    public bool RandomizeAlpha = true;
    public bool RandomizeFlip  = true;

    //storage
    private bool[] m_aCorrect = new bool[4];
    private List<UISprite> m_lstBlurs = new List<UISprite>();
    private bool  m_fAnswered;
    private int   m_nAnswer;
    /// <summary>
    /// Sum of all tile alphas at creation, and how much of it is still left; vUpdateBlur compares
    /// the two with the time fraction.
    /// </summary>
    private float m_rTotalBlur;
    private float m_rCurrentBlur;

    //Unity Callbacks
    protected override void Update() {
        base.Update();
        switch(State) {
        case EQuestionState.Answering:
            // The fraction is clamped to 0..1, so a timer at or past the answer time removes
            // nothing and 0 hides tiles outright.
            vUpdateBlur(Mathf.Clamp01(CQuizControl.Timer / m_Question.unAnswerTime));
            break;
        }

    }

    public override bool fLoadData(CQuestionInfo p_Question, int p_nIndex) {
        if(!base.fLoadData(p_Question, p_nIndex))
            return false;
        // Any type other than Recognize is refused with false, after the base has already stored
        // the question.
        if(p_Question.eType != EQuestionType.Recognize)
            return false;

        //pick how many answers we need to show
        m_nSlotsNeeded = Mathf.Min(1 + new HashSet<string>(p_Question.lstIncorrectAnswers).Count, 4);
        //pick the correct answer
        string strAnswer = m_Question.lstCorrectAnswers[0];
        //pick the incorrect answers
        List<string> answers = new List<string>(m_nSlotsNeeded - 1);
        // m_nSlotsNeeded is 1 plus the count of distinct incorrect texts, capped at 4 (incorrect
        // a, b, b gives 3), so these random draws, which skip repeats, can always find enough
        // distinct answers for the remaining slots.
        while(answers.Count != m_nSlotsNeeded - 1) {
            var answer = CRandomizer.GetRandom<string>(m_Question.lstIncorrectAnswers);
            if(answers.Contains(answer))
                continue;
            answers.Add(answer);
        }

        //show/hide answers depending on how many we really need
        for(int i = 0; i < AnswerButtons.Count; ++i)
            AnswerButtons[i].gameObject.SetActive(i < m_nSlotsNeeded);

        //populated answers table
        List<string> populated = new List<string>(answers);
        // Only the first correct answer is used, appended after the incorrect ones.
        populated.Add(strAnswer);
        CTools.vUnsort<string>(ref populated, 50u);

        //set the answers
        m_aCorrect = new bool[m_nSlotsNeeded];
        // Labels and flags are read from the reordered list, so m_aCorrect marks whichever slot
        // ended up holding strAnswer; Set, not Add, replaces any handler left from an earlier
        // load.
        for(int i = 0; i < m_nSlotsNeeded; ++i) {
            AnswerLabels[i].text = populated[i];
            m_aCorrect[i] = populated[i] == strAnswer;
            EventDelegate.Set(AnswerButtons[i].onChange, vAnswerClicked);
        }

        //create blurring
        vCreateBlur();
        //create image
        ImageTexture.mainTexture = m_Question.RecogImage;

        return true;
    }

    //State Functions
    public override void vChangeState(EQuestionState p_eState) {
        // The base switch runs first; only collider state changes here, so answers can be clicked
        // only during Answering.
        base.vChangeState(p_eState);

        switch(State) {
        case EQuestionState.Inactive:
            for(int i = 0; i < m_nSlotsNeeded; ++i)
                AnswerButtons[i].collider.enabled = false;
            break;
        case EQuestionState.Asking:
            break;
        case EQuestionState.Entering:
            break;
        case EQuestionState.Answering:
            for(int i = 0; i < m_nSlotsNeeded; ++i)
                AnswerButtons[i].collider.enabled = true;
            break;
        case EQuestionState.Checking:
            for(int i = 0; i < m_nSlotsNeeded; ++i)
                AnswerButtons[i].collider.enabled = false;
            break;
        case EQuestionState.Exiting:
            break;
        }
    }

    //Blur functions
    private void vCreateBlur() {
        // Builds BlurRows by BlurColumns copies of the BlurTexture template under BlurHolder; a
        // 400 by 300 holder with 10 by 10 tiles gives 40 by 30 tiles at (j*40, i*30).
        m_lstBlurs = new List<UISprite>(BlurColumns * BlurRows);
        m_rTotalBlur = 0;
        float w = BlurHolder.width / (float)BlurColumns;
        float h = BlurHolder.height / (float)BlurRows;
        for(int i = 0; i < BlurRows; ++i) {
            var y = i * h;
            for(int j = 0; j < BlurColumns; ++j) {
                var x = j * w;
                var obj = NGUITools.AddChild(BlurHolder.gameObject, BlurTexture.gameObject);
                var sprite = obj.GetComponent<UISprite>();
                sprite.transform.localPosition = new Vector3(x, y, 0);
                sprite.width = Mathf.RoundToInt(w);
                sprite.height = Mathf.RoundToInt(h);
                // Random opacity between 0.75 and 1 per tile; the sum of these becomes the full
                // blur budget.
                if(RandomizeAlpha)
                    sprite.alpha = CRandomizer.rRandomInRange(0.75f, 1f);
                if(RandomizeFlip)
                    sprite.SetFlip((UISprite.Flip)CRandomizer.nRandomInRange(0, 3));
                m_lstBlurs.Add(sprite);
                m_rTotalBlur += sprite.alpha;
            }
        }
        // Blur starts at full strength.
        m_rCurrentBlur = m_rTotalBlur;
    }
    private void vUpdateBlur(float p_rPercent) {
        if(m_rCurrentBlur <= 0)
            return;
        // Closes half the gap between the remaining alpha and the target total*percent on each
        // call; total 90, remaining 90 and percent 0.8 give 9 to remove, while a rising percent
        // gives a value at or below 0 that removes nothing.
        float desired = (m_rCurrentBlur - (m_rTotalBlur * p_rPercent)) * 0.5f;
        // At most one random pick per tile per call; picks that land on cleared tiles are skipped
        // but still count, so a call may remove less than desired.
        for(int i = BlurColumns * BlurRows; desired > 0 && i > 0; --i) {
            var blur = CRandomizer.GetRandom<UISprite>(m_lstBlurs);
            if(blur.alpha <= 0)
                continue;
            // At percent 0 the picked tiles are hidden outright; desired is not reduced, so the
            // loop uses all its picks.
            if(p_rPercent <= 0) {
                blur.enabled = false;
                continue;
            }
            // Takes a random part of what is still desired, never more than the tile's own alpha,
            // so alpha stays at 0 or above.
            float f = Mathf.Min(CRandomizer.rRandomInRange(0, desired), blur.alpha);
            blur.alpha -= f;
            desired -= f;
            m_rCurrentBlur -= f;
        }
    }

    protected override bool fCheckCorrect() {
        // No answer counts as wrong.
        return m_fAnswered && m_aCorrect[m_nAnswer];
    }
    protected override void vHighlightCorrect() {
        // Disables the toggle components and colours only the chosen answer's check.
        for(int i = 0; i < m_nSlotsNeeded; ++i)
            AnswerButtons[i].enabled = false;
        if(m_fAnswered) {
            AnswerChecks[m_nAnswer].alpha = 1;
            AnswerChecks[m_nAnswer].color = m_aCorrect[m_nAnswer] ? new Color32(94, 196, 12, 255) : new Color32(221, 44, 0, 255);
        }
    }
    protected override float rCalcScore(bool p_fCorrect) {
        // The multiplier steps by CQuizControl.Timer against fractions of unAnswerTime: with 20
        // the bounds are 10, 6.6 and 3.3, so Timer 12 gives 1, 8 gives 0.75, 5 gives 0.5 and 2
        // gives 0.25.
        if(p_fCorrect) {
            float mult = 1;
            float rHalfTime = m_Question.unAnswerTime * 0.5f;
            float rThreeQuarterTime = rHalfTime * 0.66f;
            float rQuarterTime = rHalfTime * 0.33f;
            if(CQuizControl.Timer > rHalfTime)
                mult = 1.0f;
            else if(CQuizControl.Timer > rThreeQuarterTime)
                mult = 0.75f;
            else if(CQuizControl.Timer > rQuarterTime)
                mult = 0.5f;
            else
                mult = 0.25f;

            // Same weight share as rMaxScore, but neither rounded nor clamped; an incorrect answer
            // scores 0.
            float score = m_Question.rPointWeight / CGlobals.InterimData.OpenQuiz.rTotalWeight;
            score = score * CGlobals.InterimData.OpenQuiz.unMaxScore;
            return score * mult;
        }
        return 0;
    }
    protected override void vSendResult() {
        bool bCorrect = fCheckCorrect();
        // The response is empty when nothing was chosen.
        string strPlayerResponse = m_fAnswered ? AnswerLabels[m_nAnswer].text : string.Empty;
        CQuizControl.ResultsScreen.vCreateImage(m_Question, m_nIndex, strPlayerResponse, bCorrect);
    }
    public void vAnswerClicked() {
        // onChange also fires when a toggle turns off; only switching on counts.
        if(!UIToggle.current.value)
            return;

        // Only the first selection is taken; later clicks are ignored.
        if(m_fAnswered)
            return;
        m_fAnswered = true;
        m_nAnswer = AnswerButtons.IndexOf(UIToggle.current);
        // Goes straight to Checking without waiting for a timeout.
        vChangeState(EQuestionState.Checking);
    }


    public override void vTimeout() {
        // Only the base transitions apply; the switch changes nothing.
        base.vTimeout();

        switch(State) {
        case EQuestionState.Answering:
            break;
        case EQuestionState.Checking:
            break;
        }
    }
}
