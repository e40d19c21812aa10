/*
 * Runs an ordering question: up to four distinct items are drawn from dictSortAnswers together
 * with their order values and shown on the answer toggles in reordered positions. The player's
 * order is read from the child order of SortTable when the answer is checked, not from toggle
 * events. fCheckCorrect, vHighlightCorrect and vSendResult each rebuild the same table-order label
 * list and apply the same neighbour test, in which every item must sit strictly between its
 * neighbours' values, so the three must be changed together. Submit moves to Checking, and scoring
 * uses the same timer tiers as the other question types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CSortQuestion : CBaseQuestion {
    //references
    public UIButton SubmitButton;
    public UILabel FooterLabel;

    //tweakables
    public UITable SortTable;

    //storage
    protected Dictionary<string, int> m_dictSortOrder = new Dictionary<string, int>(4);

    //Setup
    public override bool fLoadData(CQuestionInfo p_Question, int p_nIndex) {
        if(!base.fLoadData(p_Question, p_nIndex))
            return false;
        if(p_Question.eType != EQuestionType.Sort)
            return false;

        //pick how many answers we need to show
        m_nSlotsNeeded = Mathf.Min(p_Question.dictSortAnswers.Count, 4);
        // Cleared so keys from an earlier load do not count toward the slot total; there are up to
        // four items, fewer when the source has fewer.
        m_dictSortOrder.Clear();
        // Random keys with repeats skipped; the slot count never exceeds the key count, so the
        // loop can finish.
        while(m_dictSortOrder.Count != m_nSlotsNeeded){
            var answer = CRandomizer.GetRandomKey<string>(p_Question.dictSortAnswers);
            if(m_dictSortOrder.ContainsKey(answer))
                continue;
            m_dictSortOrder.Add(answer, p_Question.dictSortAnswers[answer]);
        }
        //show/hide answers depending on how many we really need
        for(int i = 0; i < AnswerButtons.Count; ++i)
            AnswerButtons[i].gameObject.SetActive(i < m_nSlotsNeeded);

        //populated answers table
        List<string> populated = new List<string>(m_dictSortOrder.Keys);
        // Labels take the reordered keys, while the order values stay in m_dictSortOrder and are
        // looked up by label text when checking.
        CTools.vUnsort<string>(ref populated, 50u);

        //set the answers
        for(int i = 0; i < m_nSlotsNeeded; ++i) {
            AnswerLabels[i].text = populated[i];
        }

        //setup labels
        if(!string.IsNullOrEmpty(m_Question.strSmallLabel))
            HeaderLabel.text = m_Question.strSmallLabel;
        // Like the header above, the footer keeps its existing text unless the question gives a
        // non-empty label.
        if(!string.IsNullOrEmpty(m_Question.strLargeLabel))
            FooterLabel.text = m_Question.strLargeLabel;

        //setup buttons
        EventDelegate.Set(SubmitButton.onClick, vSubmitClicked);
        return true;
    }

    //State Functions
    public override void vChangeState(EQuestionState p_eState) {
        // Base side effects run first; the footer is hidden while the result shows, and toggles
        // are clickable only during Answering.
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
            FooterLabel.enabled = false;
            for(int i = 0; i < m_nSlotsNeeded; ++i)
                AnswerButtons[i].collider.enabled = false;
            break;
        case EQuestionState.Exiting:
            break;
        }
    }

    protected override bool fCheckCorrect() {
        // The first m_nSlotsNeeded children of SortTable, in table order, must each carry one of
        // AnswerButtons' toggles, whose index there selects the matching label.
        var children = SortTable.children;
        int[] aIndexes = new int[m_nSlotsNeeded];
        for(int i = 0; i < m_nSlotsNeeded; ++i) {
            UIToggle toggle = children[i].GetComponent<UIToggle>();
            aIndexes[i] = AnswerButtons.IndexOf(toggle);
        }
        UILabel[] aLabels = new UILabel[m_nSlotsNeeded];
        for(int i = 0; i < m_nSlotsNeeded; ++i) {
            aLabels[i] = AnswerLabels[aIndexes[i]];
        }
        // Each item is compared with its neighbours by strict less-than: the first only with the
        // next, the last only with the previous, the others with both. Values 1, 3, 2 in table
        // order fail at the second item because 3 is not below 2, and equal values fail too.
        for(int i = 0; i < m_nSlotsNeeded; ++i) {
            string prev = i == 0 ? string.Empty : aLabels[i - 1].text;
            string curr = aLabels[i].text;
            string next = i >= m_nSlotsNeeded - 1 ? string.Empty : aLabels[i + 1].text;
            bool bCurr = false;
            if(string.IsNullOrEmpty(prev)) {
                if(m_dictSortOrder[curr] < m_dictSortOrder[next])
                    bCurr = true;
            } else if(string.IsNullOrEmpty(next)) {
                if(m_dictSortOrder[prev] < m_dictSortOrder[curr])
                    bCurr = true;
            } else if(m_dictSortOrder[prev] < m_dictSortOrder[curr] && m_dictSortOrder[curr] < m_dictSortOrder[next])
                bCurr = true;
            // Any item out of place makes the whole answer wrong.
            if(!bCurr)
                return false;
        }
        return true;
    }
    protected override void vHighlightCorrect() {
        for(int i = 0; i < m_nSlotsNeeded; ++i)
            AnswerButtons[i].collider.enabled = false;
        // Same table-order mapping and neighbour test as fCheckCorrect, but every item is coloured
        // instead of stopping at the first miss.
        var children = SortTable.children;
        int[] aIndexes = new int[m_nSlotsNeeded];
        for(int i = 0; i < m_nSlotsNeeded; ++i) {
            UIToggle toggle = children[i].GetComponent<UIToggle>();
            aIndexes[i] = AnswerButtons.IndexOf(toggle);
        }
        UILabel[] aLabels = new UILabel[m_nSlotsNeeded];
        for(int i = 0; i < m_nSlotsNeeded; ++i) {
            aLabels[i] = AnswerLabels[aIndexes[i]];
        }
        for(int i = 0; i < m_nSlotsNeeded; ++i) {
            string prev = i == 0 ? string.Empty : aLabels[i - 1].text;
            string curr = aLabels[i].text;
            string next = i >= m_nSlotsNeeded - 1 ? string.Empty : aLabels[i + 1].text;
            bool bCurr = false;
            if(string.IsNullOrEmpty(prev)) {
                if(m_dictSortOrder[curr] < m_dictSortOrder[next])
                    bCurr = true;
            } else if(string.IsNullOrEmpty(next)) {
                if(m_dictSortOrder[prev] < m_dictSortOrder[curr])
                    bCurr = true;
            } else if(m_dictSortOrder[prev] < m_dictSortOrder[curr] && m_dictSortOrder[curr] < m_dictSortOrder[next])
                bCurr = true;

            // The check at position i is coloured by table position, not by which button sits
            // there.
            AnswerChecks[i].color = bCurr ? new Color32(94, 196, 12, 255) : new Color32(221, 44, 0, 255);
        }
    }
    /// <summary>
    /// Same timer tiers and weight share as the other question types; an incorrect order scores 0.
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
    /// <summary>
    /// Reports each item in table order with its own neighbour result, using the same test as
    /// fCheckCorrect.
    /// </summary>
    protected override void vSendResult() {
        var list = new List<KeyValuePair<string, bool>>(m_nSlotsNeeded);
        var children = SortTable.children;
        int[] aIndexes = new int[m_nSlotsNeeded];
        for(int i = 0; i < m_nSlotsNeeded; ++i) {
            UIToggle toggle = children[i].GetComponent<UIToggle>();
            aIndexes[i] = AnswerButtons.IndexOf(toggle);
        }
        UILabel[] aLabels = new UILabel[m_nSlotsNeeded];
        for(int i = 0; i < m_nSlotsNeeded; ++i) {
            aLabels[i] = AnswerLabels[aIndexes[i]];
        }
        for(int i = 0; i < m_nSlotsNeeded; ++i) {
            string prev = i == 0 ? string.Empty : aLabels[i - 1].text;
            string curr = aLabels[i].text;
            string next = i >= m_nSlotsNeeded - 1 ? string.Empty : aLabels[i + 1].text;
            bool bCurr = false;
            if(string.IsNullOrEmpty(prev)) {
                if(m_dictSortOrder[curr] < m_dictSortOrder[next])
                    bCurr = true;
            } else if(string.IsNullOrEmpty(next)) {
                if(m_dictSortOrder[prev] < m_dictSortOrder[curr])
                    bCurr = true;
            } else if(m_dictSortOrder[prev] < m_dictSortOrder[curr] && m_dictSortOrder[curr] < m_dictSortOrder[next])
                bCurr = true;

            list.Add(new KeyValuePair<string, bool>(curr, bCurr));
        }
        CQuizControl.ResultsScreen.vCreateSort(m_Question, m_nIndex, list);
    }
    public void vSubmitClicked() {
        // Disabling the button keeps this from entering Checking again.
        SubmitButton.isEnabled = false;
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
