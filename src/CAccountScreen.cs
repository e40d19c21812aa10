/*
 * Button handlers that load the menu scene or the completed-results scene. A shared
 * m_fTransitioning latch is set on the first press and is never cleared here, so later presses are
 * ignored while the scene loads.
 */
using UnityEngine;
//File Version: v0.0.0

public class CAccountScreen : CBaseComponent
{
    public UILabel UsernameLabel;
    public UILabel TotalScoreLabel;
    public UILabel RankingLabel;
    public UILabel CompletedQuizzesLabel;
    public UILabel RightWrongRatioLabel;
    public UILabel ScoreRatioLabel;

    private bool m_fTransitioning = false;

    void Start()
    {
    }

    public void vBack()
    {
        if (m_fTransitioning)
            return;

        m_fTransitioning = true;

        CTools.vLoadScene("scn_Menu");
    }

    public void vResults()
    {
        if (m_fTransitioning)
            return;

        m_fTransitioning = true;

        CTools.vLoadScene("scn_Completed");
    }
}
