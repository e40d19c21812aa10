/*
 * Keeps one result card per reported question and shows one card at a time. Each vCreate* copies
 * its template into CardTable, initializes it and redraws. The left and right callbacks move
 * m_nCard within the list. vShowTotals fills the summary labels from a CQuizResults, apart from
 * the cards.
 */
using System.Collections.Generic;

using UnityEngine;

public class CResultsScreen : CBaseComponent {
  public CStandardResult StandardPrefab;
  public CMultipleResult MultiplePrefab;
  public CSortResult SortPrefab;
  public CImageResult ImagePrefab;
  public UITable CardTable;

  public UILabel ScoreLabel;
  public UILabel CorrectLabel;
  public UILabel TimeLabel;

  private List<CBaseResult> m_lstCards = new List<CBaseResult>();
  private int m_nCard = 0;


  public void vCreateStandard(CQuestionInfo p_Question, int p_nIndex, string p_strAnswer, bool p_fCorrect) {
    AddCard(StandardPrefab).vInitialize(p_Question, p_nIndex, p_strAnswer, p_fCorrect);
    vShowCard();
  }

  public void vCreateMultiple(CQuestionInfo p_Question, int p_nIndex, List<KeyValuePair<string, bool>> p_lstAnswers) {
    AddCard(MultiplePrefab).vInitialize(p_Question, p_nIndex, p_lstAnswers);
    vShowCard();
  }

  public void vCreateSort(CQuestionInfo p_Question, int p_nIndex, List<KeyValuePair<string, bool>> p_lstAnswers) {
    AddCard(SortPrefab).vInitialize(p_Question, p_nIndex, p_lstAnswers);
    vShowCard();
  }

  public void vCreateImage(CQuestionInfo p_Question, int p_nIndex, string p_strAnswer, bool p_fCorrect) {
    AddCard(ImagePrefab).vInitialize(p_Question, p_nIndex, p_strAnswer, p_fCorrect);
    vShowCard();
  }

  public void vShowTotals(CQuizResults p_Results) {
    // Shows e.g. "87/100" from rounded totals.
    ScoreLabel.text = Mathf.RoundToInt(p_Results.rTotalScore) + "/" + Mathf.RoundToInt(p_Results.rMaxScore);
    CorrectLabel.text = p_Results.unTotalCorrect + "/" + p_Results.unTotalQuestions;
    // One decimal, e.g. "42.3s".
    TimeLabel.text = p_Results.rTotalTime.ToString("0.0") + "s";
  }

  T AddCard<T>(T p_Prefab) where T : CBaseResult {
    GameObject newCard = NGUITools.AddChild(CardTable.gameObject, p_Prefab._gameobject);
    T card = newCard.GetComponent<T>();
    // The back-reference is set before the card is initialized.
    card.ResultsScreen = this;
    m_lstCards.Add(card);
    return card;
  }

  void vShowCard() {
    for (int i = 0; i < m_lstCards.Count; ++i) {
      // Only the card at m_nCard is active, so with m_nCard at 0 the first card created is the one
      // shown.
      m_lstCards[i].gameObject.SetActive(i == m_nCard);
    }
    // Repositions after the active flags change so the table lays out the current set.
    CardTable.Reposition();
  }


  //
  // CALLBACKS
  //

  public void vLeftPressed() {
    m_nCard = Mathf.Max(m_nCard - 1, 0);
    vShowCard();
  }

  public void vRightPressed() {
    m_nCard = Mathf.Min(m_nCard + 1, m_lstCards.Count - 1);
    vShowCard();
  }
}
