/*
 * Runs a multiple-select question: one to four correct answers are mixed with distinct incorrect
 * ones, up to four slots in all, and the player may switch on any subset. Each toggle change is
 * copied into m_aAnswers, Clear resets every visible toggle, and Submit moves to Checking. The
 * answer counts only if the selection matches m_aCorrect slot for slot, after which the selected
 * texts, each with its correctness, go to the results screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CMultipleQuestion : CBaseQuestion {
    //references
    public UIButton ClearButton;
    public UIButton SubmitButton;

    //storage
    private bool[] m_aCorrect = new bool[4];
    private bool[] m_aAnswers = new bool[4];

    //Setup
    public override bool fLoadData(CQuestionInfo p_Question, int p_nIndex) {
        if(!base.fLoadData(p_Question, p_nIndex))
            return false;
        if(p_Question.eType != EQuestionType.Multiple)
            return false;

        //pick how many answers we need to show
        int nCorrect = CRandomizer.nRandomInRange(1, Mathf.Min(new HashSet<string>(p_Question.lstCorrectAnswers).Count, 4));
        m_nSlotsNeeded = Mathf.Min(nCorrect + new HashSet<string>(p_Question.lstIncorrectAnswers).Count, 4);
        //pick the correct answers
        List<string> correct = new List<string>(nCorrect);
        // Random draws that skip repeats; nCorrect never exceeds the distinct correct count, so
        // the draws can fill it.
        while(correct.Count != nCorrect) {
            var answer = CRandomizer.GetRandom<string>(m_Question.lstCorrectAnswers);
            if(correct.Contains(answer))
                continue;
            correct.Add(answer);
        }
        //pick the incorrect answers
        List<string> incorrect = new List<string>(m_nSlotsNeeded - nCorrect);
        // Needs m_nSlotsNeeded - nCorrect distinct incorrect texts, which the slot cap keeps
        // within what exists.
        while(incorrect.Count != m_nSlotsNeeded - nCorrect) {
            var answer = CRandomizer.GetRandom<string>(m_Question.lstIncorrectAnswers);
            if(incorrect.Contains(answer))
                continue;
            incorrect.Add(answer);
        }
        //show/hide answers depending on how many we really need
        for(int i = 0; i < AnswerButtons.Count; ++i)
            AnswerButtons[i].gameObject.SetActive(i < m_nSlotsNeeded);

        //populated answers table
        List<string> populated = new List<string>(correct);
        populated.AddRange(incorrect);
        CTools.vUnsort<string>(ref populated, 50u);

        //set the answers
        m_aCorrect = new bool[m_nSlotsNeeded];
        for(int i = 0; i < m_nSlotsNeeded; ++i) {
            AnswerLabels[i].text = populated[i];
            // Correctness comes from membership in the picked correct list, so it follows the
            // order left by vUnsort.
            m_aCorrect[i] = correct.Contains(populated[i]);
            EventDelegate.Set(AnswerButtons[i].onChange, vAnswerClicked);
        }

        //setup buttons
        EventDelegate.Set(ClearButton.onClick, vClearClicked);
        EventDelegate.Set(SubmitButton.onClick, vSubmitClicked);
        return true;
    }

    //State Functions
    public override void vChangeState(EQuestionState p_eState) {
        // Base side effects run first; toggles are clickable only during Answering.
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

    /// <summary>
    /// Every visible slot must match, so missing one correct answer or selecting one incorrect
    /// answer fails; correct T,F,T,F with selection T,F,F,F is wrong.
    /// </summary>
    protected override bool fCheckCorrect() {
        for(int i = 0; i < m_nSlotsNeeded; ++i)
            if(m_aAnswers[i] != m_aCorrect[i])
                return false;
        return true;
    }
    /// <summary>
    /// Only selected slots get a check, coloured by whether that slot was correct; unselected
    /// correct answers stay unmarked.
    /// </summary>
    protected override void vHighlightCorrect() {
        for(int i = 0; i < m_nSlotsNeeded; ++i)
            AnswerButtons[i].enabled = false;
        for(int i = 0; i < m_nSlotsNeeded; ++i) {
            if(m_aAnswers[i]) {
                AnswerChecks[i].alpha = 1;
                AnswerChecks[i].color = m_aCorrect[i] ? new Color32(94, 196, 12, 255) : new Color32(221, 44, 0, 255);
            }
        }
    }
    /// <summary>
    /// Same timer tiers and weight share as the image question; an incorrect answer scores 0.
    /// </summary>
    protected override float rCalcScore(bool p_fCorrect) {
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

            float score = m_Question.rPointWeight / CGlobals.InterimData.OpenQuiz.rTotalWeight;
            score = score * CGlobals.InterimData.OpenQuiz.unMaxScore;
            return score * mult;
        }
        return 0;
    }
    protected override void vSendResult() {
        // Reports only the selected answers, each with its correctness.
        var list = new List<KeyValuePair<string, bool>>(m_nSlotsNeeded);
        for(int i = 0; i < m_nSlotsNeeded; ++i) {
            if(m_aAnswers[i])
                list.Add(new KeyValuePair<string, bool>(AnswerLabels[i].text, m_aCorrect[i]));
        }
        CQuizControl.ResultsScreen.vCreateMultiple(m_Question, m_nIndex, list);
    }
    public void vAnswerClicked() {
        // Records switching off as well as on, so m_aAnswers mirrors each toggle.
        int nAnswer = AnswerButtons.IndexOf(UIToggle.current);
        m_aAnswers[nAnswer] = UIToggle.current.value;
    }
    public void vClearClicked() {
        // Clears only the visible slots.
        for(int i = 0; i < m_nSlotsNeeded; ++i) {
            AnswerButtons[i].value = false;
            m_aAnswers[i] = false;
        }
    }
    public void vSubmitClicked() {
        // The button is disabled, so Checking is entered from it only once.
        SubmitButton.isEnabled = false;
        vChangeState(EQuestionState.Checking);
    }

    public override void vTimeout() {
        base.vTimeout();

        switch(State) {
        case EQuestionState.Answering:
            break;
        case EQuestionState.Checking:
            break;
        }
    }
}
